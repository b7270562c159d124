/*
 * Drives the game through the shared host: each test starts the program, runs scripted commands
 * such as calls, waits, key presses and finger gestures through Do or Logged, and then checks
 * scene objects, singletons or the captured log text. Account links, statistics, leaderboards,
 * push registration and cloud functions all go through the fresh server that the constructor asks
 * for. Several tests first reach a game in progress by switching to player select, starting a game
 * and waiting three seconds, because the board, stack and camera checks need the game panel built.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using Extensions;
using GameBoard.Logic;
using PlayFab.ClientModels;
using Prime31.MessageKit;
using Prime31.ZestKit;
using UnityEngine;
using UnityEngine.Standin;
using UnityEngine.UI;
using Xunit;
using static Tests.Host;

namespace Tests
{
    /// <summary>
    /// Game services, push registration, the feedback mail, the menu's moving backdrop and the
    /// small debug tools, in the scenes as the host builds them.
    /// </summary>
    public class ServicesTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own server and no
        /// account, score or push registration carries over from another test.
        /// </summary>
        public ServicesTests()
        {
            UseNewServer();
        }

        [Fact]
        public void GameServicesConnectLinkTheAccountAndHoldAchievementsScoresAndLeaderboards()
        {
            Program.Start();
            // The half-second wait gives the connect call time to finish before IsConnected and
            // the link message are checked.
            var log = Logged("call Network GameServiceManager.ConnectToGameCentre", "wait 0.5");
            Assert.True(UnityEngine.Object.FindObjectOfType<GameServiceManager>().IsConnected);
            Assert.Contains("[GameServiceManager]: Player linked Game Center account", log);

            SocialManager.UnlockAchievement(AchievementType.Challenger);
            SocialManager.SubmitLeaderboardScore(LeaderboardType.BestChallenger1, 7);
            // Unlock and submit are read back from the game-service singleton, with the
            // achievement looked up by its string id and the score by the leaderboard's name.
            Assert.True(SA_Singleton<UM_GameServiceManager>.Instance.IsAchievementUnlocked(AchievementType.Challenger.GetStringAchievementId()));
            Assert.Equal(7, SA_Singleton<UM_GameServiceManager>.Instance.GetScore("BestChallenger1"));

            var board = new List<PlayerLeaderboardEntry>();
            // The observer collects whatever list the leaderboard message carries, and it is added
            // before the request so the reply cannot be missed.
            MessageKit<List<PlayerLeaderboardEntry>>.addObserver(MessageTypes.OnLeaderboardRecieved, board.AddRange);
            // Writing Win as 3 and then fetching the top 10 by Win must return this player's own
            // row with StatValue 3, and the waits let the update land before the read.
            GOTNetworkManager.PlayerAccount.UpdateUserStatistics("Win", 3);
            Do("wait 0.5");
            Network.Leaderboard.GetLeaderboard(10, UserStatisticKeyType.Win);
            Do("wait 0.5");
            Assert.Equal(3, board.Single(e => e.PlayFabId == GOTNetworkManager.PlayerAccount.Remote.PlayFabId).StatValue);
        }

        [Fact]
        public void TheDeviceRegistersForPushAndANotificationFindsIt()
        {
            Program.Start();
            var me = GOTNetworkManager.PlayerAccount.Remote.PlayFabId;
            // Opening the settings window and pressing notification settings is the path that
            // registers the device for push.
            var log = Logged("call UI UIButtonManager._ShowModalWindow UI/Windows/Settings",
                "call UI/Windows/Settings MenuForMenuSceneModalWindowView.OnNotificationSettingsPressed", "wait 0.5");
            Assert.Contains("Successfull Register for Push notification", log);

            // The cloud function is aimed at this player's own id, so the device registered above
            // is the one found, which gives the count of 1 in the log.
            log = Logged(() => GOTNetworkManager.TriggerFunction("sendNotificationToPlayer", new { playfabIdToSend = me, message = "Your turn", challangeGuid = "g" }));
            Assert.Contains("push to " + me + " on 1 device(s): Your turn", log);
        }

        [Fact]
        public void FeedbackMailCarriesTheDeviceAndTheGameAndShowsThePreloader()
        {
            Program.Start();
            Do("call UI MainWindowView.SwitchToPlayerSelect", "call UI/Panels/PlayersSelect PlayerSelectView.StartGame", "wait 3");
            var windows = new List<int>();
            // The two observers append in arrival order, so the final Equal checks that the error
            // window was both shown and hidden, and that showing came first.
            MessageKit.addObserver(MessageTypes.OnSendErrorWindowShowed, () => windows.Add(MessageTypes.OnSendErrorWindowShowed));
            MessageKit.addObserver(MessageTypes.OnSendErrorWindowHided, () => windows.Add(MessageTypes.OnSendErrorWindowHided));

            // The preloader, mail and body lines checked below must all appear in the output of
            // this one send.
            var log = Logged("call Feedback SendFeedback.SendFeedbackByMail", "wait 0.1");
            Assert.Contains("Preloader: Feedback Mail", log);
            Assert.Contains("Preloader hidden", log);
            Assert.Contains("Mail to feedback@studio.example: ", log);
            Assert.Contains("Model: " + SystemInfo.deviceModel, log);
            // The mail body must embed the board's shuffle decks as a quoted JSON field.
            Assert.Contains("\"ShuffleDecks\":\"" + Board.GetShuffleDecksForNetworkHost(false), log);
            Assert.Equal(new[] { MessageTypes.OnSendErrorWindowShowed, MessageTypes.OnSendErrorWindowHided }, windows);
        }

        [Fact]
        public void DecorativeComponentsMoveWhatTheyAreGiven()
        {
            Program.Start();
            // A nonzero tilt is set before the wait so that the backdrop has turned on y after six
            // seconds.
            Input.acceleration = new Vector3(0.2f, 0.1f, 0);
            var backdrop = Program.Find("Backdrop").transform;
            // The moon position and the star colour are kept so that later checks can show they
            // changed.
            var moon = backdrop.Find("Moon").position;
            var star = backdrop.Find("Star").GetComponent<SpriteRenderer>().color;
            Do("wait 6");

            Assert.NotEqual(0f, backdrop.Find("Nebula").localEulerAngles.z);
            Assert.NotEqual(0f, backdrop.Find("Ring").localEulerAngles.z);
            Assert.NotEqual(star, backdrop.Find("Star").GetComponent<SpriteRenderer>().color);
            Assert.NotEqual(Vector2.zero, backdrop.Find("Sheet").GetComponent<Renderer>().material.GetTextureOffset("_DistortTex"));
            Assert.NotEqual(0f, backdrop.localEulerAngles.y);
            // With the tilt back at zero, the moon is pushed one unit right, and after half a
            // second it must no longer sit there.
            Input.acceleration = Vector3.zero;
            backdrop.Find("Moon").position = moon + Vector3.right;
            Do("wait 0.5");
            Assert.NotEqual(moon + Vector3.right, backdrop.Find("Moon").position);
            // Switched off and on, the ring turns once over.
            backdrop.Find("Ring").gameObject.SetActive(false);
            backdrop.Find("Ring").gameObject.SetActive(true);
            // Exactly one tween may target the ring after the toggle, so re-enabling it must not
            // stack a second rotation on the first.
            Assert.Single(ZestKit.instance.allTweensWithTarget(backdrop.Find("Ring")));

            Do("call UI MainWindowView.SwitchToPlayerSelect", "call UI/Panels/PlayersSelect PlayerSelectView.StartGame", "wait 3");
            Assert.NotEqual(0f, Program.Find("Backdrop/Nebula").transform.localEulerAngles.z);
            var border = BoardView.Instance.Tiles[0].BorderBlink;
            // Starting the blink must move the first particle effect off the origin within half a
            // second.
            border.RunBlinkAround();
            Do("wait 0.5");
            Assert.NotEqual(Vector3.zero, border.ParticleEffects[0].transform.localPosition);
            // Pinching by 1.25 divides the size, so 4.5 / 1.25 = 3.6, compared to three decimals.
            Camera.main.orthographicSize = 4.5f;
            Do("finger pinch 1.25");
            Assert.Equal(3.6f, Camera.main.orthographicSize, 3);

            // The tile is tapped onto a cell; with two tiles down, a drag pans the board.
            Do("call UI/Panels/GamePlay/ContainerGameObject/StackFIRST StackPreviewView.ShowDetalil", "wait 1", "finger down 300 300", "finger up 300 300");
            // The first cell whose slot preview is active is taken as free, and its coordinates
            // build the cell path for the call.
            var free = BoardView.Instance.CellsLocation.First(c => c.Value.TileSlotPreview.activeSelf).Key;
            Do("call \"Board/CellParent/Cell [" + free.x + "," + free.y + "]\" GridCellView.PlaceMainPreviewedTileOnCell", "wait 1",
                "call UI/Windows/Actions/ContainerGameObject/Research ActionOperationView.Action", "wait 6");
            var camera = Camera.main.transform.position;
            // Dragging from 300,300 to 400,350 moves the finger right, and the camera must move
            // left, so its x ends below the starting value.
            Do("finger down 300 300", "finger move 400 350");
            Assert.True(Camera.main.transform.position.x < camera.x);
        }

        [Fact]
        public void DebugToolsShowTheVersionRewindCopyArtNameThemselvesAndOpenTheRulebook()
        {
            Program.Start();
            var version = Program.Find("UI/GameVersion").GetComponent<Text>();
            // The version label is switched only by the debug on and off messages, and its text
            // joins a fixed prefix with the configured version number.
            MessageKit.post(MessageTypes.OnDebugInformationOn);
            Assert.True(version.enabled);
            Assert.Equal("Game Version " + GameConfiguration.Instance.GameVersionNumber, version.text);
            MessageKit.post(MessageTypes.OnDebugInformationOff);
            Assert.False(version.enabled);
            Assert.Contains("OpenURL: https://example.com/rules", Logged("call UI/Rulebook RulebooksHandler.ShowRulebook https://example.com/rules"));

            Do("call UI MainWindowView.SwitchToPlayerSelect", "call UI/Panels/PlayersSelect PlayerSelectView.StartGame", "wait 3",
                "call UI/Panels/GamePlay/ContainerGameObject/StackFIRST StackPreviewView.ShowDetalil", "wait 1");
            var front = Program.Find("UI/Panels/GamePlay/ContainerGameObject/TileStack/Container/Front").GetComponentsInChildren<Transform>(true);
            // Both child lists include inactive children, so the C key must copy the exact active
            // state of the front art onto the back, item by item.
            Do("key C");
            var back = Program.Find("UI/Panels/GamePlay/ContainerGameObject/TileStack/Container/Back").GetComponentsInChildren<Transform>(true);
            Assert.Equal(front.Select(t => t.gameObject.activeSelf), back.Select(t => t.gameObject.activeSelf));
            Assert.Contains("Debug", Logged("call Debug TestColliderClick.OnMouseDown"));

            // After one placement and a research action, reverting one turn and waiting four
            // seconds must leave no tile on the board.
            Do("call \"Board/CellParent/Cell [15,9]\" GridCellView.PlaceMainPreviewedTileOnCell", "wait 1",
                "call UI/Windows/Actions/ContainerGameObject/Research ActionOperationView.Action", "wait 6",
                "call Debug DebugCommands.RevertOneTurnInCampaign", "wait 4");
            Assert.Empty(Board.OnBoardTiles);
        }
    }
}
