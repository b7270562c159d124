using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Timers;
using Assets.Scripts.UI.Panels_components.Challenges;
using Assets.Scripts.UI.Panels_components.Friends;
using Example;
using Extensions;
using GameBoard.Logic;
using Prime31.MessageKit;
using UI.ModalWindows;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Tests.Host;

namespace Tests
{
    /// <summary>
    /// Two players on one game server stand-in, Vega and Rigel, taking turns at one device:
    /// friends, challenges, matchmaking, the challenge list, playing a challenge and its chat.
    /// </summary>
    public class ChallengeTests
    {
        /// <summary>
        /// Paths of the panels the commands act on; a row inside them is reached as the panel path
        /// plus "/ParentGrid/..." or "/GamesContainerGrid/...".
        /// </summary>
        private const string Friends = "UI/Panels/Friends";
        private const string Challenges = "UI/Panels/NetworkGameWithFriends";
        private const string MainMenu = "UI/Panels/MainMenu";

        /// <summary>
        /// xUnit runs this before each test, so every test begins on a new server with both players
        /// already registered.
        /// </summary>
        public ChallengeTests()
        {
            UseNewServer();
            Program.Start();
            Register("Vega", "vega@example.com");
            Register("Rigel", "rigel@example.com");
        }

        private static string Information
        {
            // The cast reaches the text field of the information window, where the outcome of a
            // friend or challenge request is shown.
            get { return ((InformationModalWindowView)UIManager.Instance._GetModalWindow(ModalWindowType.Information)).text.text; }
        }

        private static void Confirm()
        {
            // Two seconds let the confirmed request reach the server and its answer come back
            // before the caller asserts.
            Do("call UI/Windows/Confirmation ConfirmationModalWindowView.PlayerConfirm", "wait 2");
        }

        /// <summary>Opens the online games, which fetches the challenges.</summary>
        private static List<ChallengeRowView> ChallengeRows()
        {
            // Leaves for the main menu, picks game mode 2 and continues into the online games
            // panel, then waits for the fetched challenges to fill the grid.
            Do("call UI MainWindowView.SwitchToMainMenu", "wait 1", "call " + MainMenu + " GameModeSelectPanelView.SelectGameMode 2",
                "call " + MainMenu + " GameModeSelectPanelView.Continue", "wait 2");
            // The rows are copied into a list at this moment; later changes to the grid are not
            // reflected in it.
            return Program.Find(Challenges + "/GamesContainerGrid").GetComponentsInChildren<ChallengeRowView>().ToList();
        }

        /// <summary>Vega befriends Rigel and challenges Rigel from the friend list.</summary>
        private static void VegaChallengesRigel()
        {
            LogIn("Vega", "Secret12");
            // Rigel is added by email here; the friend row is then found under its instantiated
            // name FriendRow(Clone) and its Challenge button pressed.
            Do("call UI UIButtonManager._SwitchPanelTo " + Friends, "wait 1", "call " + Friends + " FriendsListView.Invite",
                "call UI/Windows/AddFriend/InputText Text.set_text rigel@example.com", "call UI/Windows/AddFriend AddFriendModalWindowView.InviteFriend", "wait 2",
                "call " + Friends + "/ParentGrid/FriendRow(Clone) FriendRowView.Challenge");
            Confirm();
        }

        /// <summary>Rigel accepts the challenge with the second avatar.</summary>
        private static void RigelAccepts()
        {
            LogIn("Rigel", "Secret12");
            // Only the second PlayChallenge, made after the list is opened, is followed by a
            // confirmation.
            Do("call " + Challenges + "/GamesContainerGrid/ChallengeRow(Clone) ChallengeRowView.PlayChallenge");
            ChallengeRows();
            Do("call " + Challenges + "/GamesContainerGrid/ChallengeRow(Clone) ChallengeRowView.PlayChallenge");
            Confirm();
            // Button1 gives the avatar the test later reads as avatar_002, while Button2 gives
            // AvatarId 3, so ButtonN picks avatar N+1.
            Do("click UI/Windows/AvatarPicker/AvatarPicker/Button1", "wait 2");
        }

        [Fact]
        public void FriendsAreAddedByNameOrEmailListedWithTheirPresenceAndRemoved()
        {
            LogIn("Rigel", "Secret12");
            // Rigel's last-update time is written now, which is what lets Vega's list show Rigel
            // as online below.
            GOTNetworkManager.PlayerAccount.UpdateLastUpdateDateTime();
            LogIn("Vega", "Secret12");
            Do("call UI UIButtonManager._SwitchPanelTo " + Friends, "wait 1", "call " + Friends + " FriendsListView.Invite",
                "call UI/Windows/AddFriend/InputText Text.set_text Nobody", "call UI/Windows/AddFriend AddFriendModalWindowView.InviteFriend", "wait 1");
            // An unknown name is answered with a message, not with a friend row.
            Assert.Equal("User not found", Information);

            // This time Rigel is added by name, not by email as in VegaChallengesRigel.
            Do("call UI/Windows/AddFriend/InputText Text.set_text Rigel", "call UI/Windows/AddFriend AddFriendModalWindowView.InviteFriend", "wait 2");
            Assert.Equal(Translate.GetTranslate("FRIEND_ADDED_SUCCESSFULY"), Information);
            // Single asserts the grid holds exactly one friend row.
            var row = Program.Find(Friends + "/ParentGrid").GetComponentsInChildren<FriendRowView>().Single();
            Assert.Equal("Rigel", row.UserNameText.text);
            Assert.Equal(Translate.GetTranslate("ONLINE"), row.OnlineText.text);

            Do("call " + Friends + "/ParentGrid/FriendRow(Clone) FriendRowView.Unfriend");
            Confirm();
            Assert.Empty(GOTNetworkManager.PlayerAccount.Friends);
            // The removed friend's row keeps existing, but its container is hidden.
            Assert.False(row.Container.activeSelf);
        }

        [Fact]
        public void AnAvatarFromTheSeatPickerIsFoundByTheFriendListAndTheChallengeWindows()
        {
            const string create = "UI/Windows/CreateChallenge";
            const string matchmaking = "UI/Windows/CreateRandomChallenge";
            LogIn("Rigel", "Secret12");
            // The avatar picker is opened over the create window; Button2 stores AvatarId 3, which
            // the other windows must show as avatar_3.
            Do("call UI UIButtonManager._ShowModalWindow " + create, "call UI UIButtonManager._ShowModalWindow UI/Windows/AvatarPicker",
                "click UI/Windows/AvatarPicker/AvatarPicker/Button2", "wait 1", "call UI UIButtonManager._HideModalWindow " + create);
            Assert.Equal(3, GOTNetworkManager.PlayerAccount.AvatarId);

            LogIn("Vega", "Secret12");
            Do("call UI UIButtonManager._SwitchPanelTo " + Friends, "wait 1", "call " + Friends + " FriendsListView.Invite",
                "call UI/Windows/AddFriend/InputText Text.set_text Rigel", "call UI/Windows/AddFriend AddFriendModalWindowView.InviteFriend", "wait 2",
                "call UI MainWindowView.SwitchToMainMenu", "call UI UIButtonManager._SwitchPanelTo " + Friends, "wait 2");
            Assert.Equal("avatar_3", Program.Find(Friends + "/ParentGrid").GetComponentsInChildren<FriendRowView>().Single().AvatarImage.sprite.name);

            LogIn("Rigel", "Secret12");
            // The wait lets the signed-in account load before the create window reads its avatar.
            Do("wait 1", "call UI UIButtonManager._ShowModalWindow " + create);
            Assert.Equal("avatar_3", Program.Find(create).GetComponent<CreateChallengeModalWindowView>().AvatarImage.sprite.name);
            Do("call UI UIButtonManager._HideModalWindow " + create, "call UI UIButtonManager._ShowModalWindow " + matchmaking);
            Assert.Equal("avatar_3", Program.Find(matchmaking).GetComponent<MatchmakingPanelView>().AvatarImage.sprite.name);
        }

        [Fact]
        public void AChallengeIsStoredAndNotifiedOnceAndASecondIsRefused()
        {
            // Logged returns the log written while the helper runs, so the push line sent to
            // Rigel's id can be searched in it.
            var log = Logged(VegaChallengesRigel);
            Assert.Equal(Translate.GetTranslate("CHALLENGESEND"), Information);
            // Vega is signed in after the helper and has one friend, Rigel, whose id this is.
            var rigel = GOTNetworkManager.PlayerAccount.Friends.Single().FriendPlayFabId;
            Assert.Contains("push to " + rigel, log);

            // The same pair is challenged again: the server refuses it and still one challenge is
            // stored.
            Do("call " + Friends + "/ParentGrid/FriendRow(Clone) FriendRowView.Challenge");
            Confirm();
            Assert.Equal(Translate.GetTranslate("CHALLENGE_ALREADY_EXIST"), Information);
            Assert.Single(GOTNetworkManager.ChallangeManager.Challanges);

            // A player who never chose a display name, as matchmaking may find, is challenged too.
            string deneb = null;
            // Registered straight through the PlayFab client, Deneb never picks a display name;
            // the id arrives in the callback, so the wait below comes before it is used.
            PlayFab.PlayFabClientAPI.RegisterPlayFabUser(new PlayFab.ClientModels.RegisterPlayFabUserRequest { Username = "Deneb", Email = "deneb@example.com", Password = "Secret12" },
                r => deneb = r.PlayFabId, null);
            Do("wait 1");
            // The second argument is passed as null; the test expects a second challenge to be
            // stored, making the count 2.
            GOTNetworkManager.ChallangeManager.CreateChallange(deneb, null);
            Do("wait 2");
            Assert.Equal(2, GOTNetworkManager.ChallangeManager.Challanges.Count);
        }

        [Fact]
        public void MatchmakingFindsAPlayerWhoOptedIn()
        {
            const string window = "UI/Windows/CreateRandomChallenge";
            LogIn("Rigel", "Secret12");
            // Accepting matchmaking must set both the local option and the account's flag, checked
            // below.
            Do("call UI UIButtonManager._ShowModalWindow " + window, "call " + window + " MatchmakingPanelView.MatchmakingAcceptPressed", "wait 1");
            Assert.True(GameOptions.IsMatchmakingEnabled);
            Assert.True(GOTNetworkManager.PlayerAccount.MatchmakingEnabled);
            var rigel = GOTNetworkManager.PlayerAccount.Remote.PlayFabId;

            LogIn("Vega", "Secret12");
            var found = new List<string>();
            // Every id reported as found is collected, so the assert below proves Rigel was
            // reported exactly once.
            MessageKit<string>.addObserver(MessageTypes.OnPlayerFoundInMatchmaking, found.Add);
            Do("call UI UIButtonManager._ShowModalWindow " + window, "call " + window + " MatchmakingPanelView.CreateChallenge", "wait 2");
            Assert.Equal(new[] { rigel }, found);
            Assert.Equal(Translate.GetTranslate("MATCHMAKING_CHALLENGE_FOUND"), Information);
            // The pending challenge Vega sent through matchmaking is marked as such.
            Assert.True(GOTNetworkManager.ChallangeManager.GetChallangeWhereIAmChallanger(ChallangeStatus.Pendding).Single().IsMatchmaking);
        }

        [Fact]
        public void TheListShowsWhoseTurnItIsAndRowsAreAcceptedOrRemoved()
        {
            VegaChallengesRigel();
            RigelAccepts();
            Assert.Equal(Translate.GetTranslate("CHALLENGEANSWER"), Information);
            // Rigel is signed in after accepting, so the one row names Vega, shows it is the
            // opponent's turn and holds Rigel's avatar from Button1.
            var row = Program.Find(Challenges + "/GamesContainerGrid").GetComponentsInChildren<ChallengeRowView>().Single();
            Assert.Equal("Vega", row.UserNameText.text);
            Assert.Equal(Assets.Scripts.Enums.NetworkGameStatus.OpponentsTurn, row.GameStatus);
            Assert.Equal("avatar_002", row.ChallangeRequest.Players.Single(p => !p.IsChallanger).AvatarId);

            // The challenger moves first: the menu's badge counts it for Vega.
            LogIn("Vega", "Secret12");
            Assert.Equal(Assets.Scripts.Enums.NetworkGameStatus.PlayersTurn, ChallengeRows().Single().GameStatus);
            // Six seconds give the main menu time to count the games waiting on Vega; the badge
            // reads 1 for the one challenge.
            Do("call UI MainWindowView.SwitchToMainMenu", "wait 6");
            Assert.Equal("1", Program.Find(MainMenu + "/ContainerGameObject/PendingEvents/Badge/Count").GetComponent<Text>().text);

            ChallengeRows();
            // Removing a row and confirming must empty both the challenge manager and the grid.
            Do("call " + Challenges + "/GamesContainerGrid/ChallengeRow(Clone) ChallengeRowView.RemoveChallenge");
            Confirm();
            Assert.Empty(GOTNetworkManager.ChallangeManager.Challanges);
            Assert.Empty(Program.Find(Challenges + "/GamesContainerGrid").GetComponentsInChildren<ChallengeRowView>());
        }

        [Fact]
        public void AnAvatarChosenAcceptsOnlyTheChallengeThatAskedForIt()
        {
            VegaChallengesRigel();
            var rigel = GOTNetworkManager.PlayerAccount.Friends.Single().FriendPlayFabId;
            Register("Deneb", "deneb@example.com");
            LogIn("Deneb", "Secret12");
            // Deneb also challenges Rigel, so Rigel's list holds two rows with the same name; "#2"
            // in the command below picks the second of them.
            GOTNetworkManager.ChallangeManager.CreateChallange(rigel, null);
            Do("wait 2");

            // Rigel begins to accept one challenge, closes the avatar picker, and accepts the other.
            // Opened after the friends panel, the list is opened twice, as RigelAccepts does.
            LogIn("Rigel", "Secret12");
            ChallengeRows();
            ChallengeRows();
            const string row = Challenges + "/GamesContainerGrid/ChallengeRow(Clone)";
            Do("call " + row + " ChallengeRowView.PlayChallenge");
            Confirm();
            // Hiding the avatar picker drops the first acceptance, so only the second row, with
            // the avatar chosen below, is accepted.
            Do("call UI UIButtonManager._HideModalWindow UI/Windows/AvatarPicker", "call " + row + "#2 ChallengeRowView.PlayChallenge");
            Confirm();
            Do("click UI/Windows/AvatarPicker/AvatarPicker/Button1", "wait 2");
            // Single shows that closing the picker did not accept the first challenge as well.
            Assert.Single(GOTNetworkManager.ChallangeManager.GetChallangeWhereIWasChallanged(ChallangeStatus.Accepted));
        }

        [Fact]
        public void AChallengeIsPlayedTurnByTurnWithItsChatAndEndsAsALocalGameAgain()
        {
            VegaChallengesRigel();
            RigelAccepts();
            LogIn("Vega", "Secret12");
            ChallengeRows();
            Do("call " + Challenges + "/GamesContainerGrid/ChallengeRow(Clone) ChallengeRowView.PlayChallenge");
            Confirm();
            // Playing the accepted challenge opens the game scene, where the player at index 1 is
            // the network opponent.
            Assert.Equal(Scenes.GAME, SceneManager.GetActiveScene().name);
            Assert.True(GameWorkflow.Instance.Players[1].IsNetworkPlayer);

            // Vega greets and plays a tile; the turn goes to the server.
            Do("call UI/Panels/GamePlay/ContainerGameObject/QuickChat ChatView.SendChatMessage 2",
                "call UI/Panels/GamePlay/ContainerGameObject/StackFIRST StackPreviewView.ShowDetalil", "wait 1",
                "call \"Board/CellParent/Cell [15,9]\" GridCellView.PlaceMainPreviewedTileOnCell", "wait 1",
                "call UI/Windows/Actions/ContainerGameObject/Research ActionOperationView.Action", "wait 6");
            // The key of the one tile on the board is kept to check that Rigel loads the same
            // tile.
            var tile = Board.OnBoardTiles.Single().Cell.CurrentTileSide.Key;

            // Rigel loads the board as Vega left it, with Vega's greeting.
            Do("call UI/Windows/IngameMenu IngameMenuModalWindowView.GoToMainMenu", "wait 3");
            // Leaving the game for the main menu clears the current challenge.
            Assert.Null(GOTNetworkManager.ChallangeManager.CurrentChallange);
            LogIn("Rigel", "Secret12");
            Assert.Equal(Assets.Scripts.Enums.NetworkGameStatus.PlayersTurn, ChallengeRows().Single().GameStatus);
            Do("call " + Challenges + "/GamesContainerGrid/ChallengeRow(Clone) ChallengeRowView.PlayChallenge");
            Confirm();
            Assert.Equal(tile, Board.OnBoardTiles.Single().Cell.CurrentTileSide.Key);
            // After Vega's move the turn is player 2's, Rigel's, and player 1's chat phrase shows
            // Vega's greeting.
            Assert.Equal(2, GameWorkflow.Instance.CurrentPlayerTurn.PlayerId);
            Assert.Equal("Hello", Program.Find("UI/Panels/GamePlay/ContainerGameObject/PlayerTurns/Player1/Chat/Phrase").GetComponent<Text>().text);

            // A matchmaking challenge won counts on the server, the leaderboard and an achievement.
            GOTNetworkManager.ChallangeManager.CurrentChallange.IsMatchmaking = true;
            // The challenge is marked as matchmaking before it is finished with this device's
            // player as winner, so the win counts for leaderboard and achievement.
            GOTNetworkManager.ChallangeManager.FinishChallenge(GameWorkflow.Instance.MyPlayer);
            Do("wait 0.5");
            // The statistics are fetched again after the finish is sent, so WinCount reads the
            // server's value of 1.
            GOTNetworkManager.PlayerAccount.RefreshAllUserStatistics();
            Do("wait 0.5");
            Assert.Equal(1, GOTNetworkManager.PlayerAccount.WinCount);
            Assert.Equal(1, SA_Singleton<UM_GameServiceManager>.Instance.GetScore(LeaderboardType.BestChallenger1.ToString()));
            Assert.True(SA_Singleton<UM_GameServiceManager>.Instance.IsAchievementUnlocked(AchievementType.Challenger.GetStringAchievementId()));
        }
    }
}
