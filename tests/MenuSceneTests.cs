/*
 * Tests of the menu scene that drive it through host command lines passed to Host.Do, then check
 * panels, windows, saved options and the next scene's setup through the scene's own objects. Each
 * test first calls Program.Start, and the small helpers at the top read the current panel, a modal
 * window or a panel's visibility from the live scene. Saves and options go to the one data folder
 * that Host picks for the whole run, so tests that depend on the mute setting first bring it to a
 * known state instead of assuming the starting value.
 */
using System.IO;
using System.Linq;
using Assets.Scripts.Player.Ai;
using Example;
using GameBoard.Logic.LoadAndSave;
using Prime31.MessageKit;
using SaveData;
using UI.ModalWindows;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Standin;
using UnityEngine.UI;
using Xunit;
using static Tests.Host;

namespace Tests
{
    /// <summary>
    /// Scene Menu: its panels and windows, the choice of a mode, the seats of a local game and the
    /// settings, through the handlers the scene wires to the screen.
    /// </summary>
    public class MenuSceneTests
    {
        /// <summary>
        /// Scene paths that the host commands and Program.Find use; Seat has a seat number
        /// appended, so Seat + "2" names the second seat.
        /// </summary>
        private const string MainMenu = "UI/Panels/MainMenu";
        private const string Seats = "UI/Panels/PlayersSelect";
        private const string Seat = Seats + "/ContainerGameObject/Seats/Seat";

        /// <summary>
        /// Null when the panels manager reports no current panel, which is why the asserts compare
        /// against PanelType values through a nullable type.
        /// </summary>
        private static PanelType? CurrentPanel
        {
            get { return Object.FindObjectOfType<PanelsManager>().GetCurrentPanelType(); }
        }

        private static ModalWindowView Window(ModalWindowType type)
        {
            return UIManager.Instance._GetModalWindow(type);
        }

        /// <summary>
        /// A panel counts as shown when its ContainerGameObject is active, not when the panel
        /// object itself is active; hidden panels keep their root object in the scene.
        /// </summary>
        private static bool Shown(string panel)
        {
            return Program.Find(panel).GetComponent<PanelView>().ContainerGameObject.activeSelf;
        }

        /// <summary>The answers a confirmation window hands on.</summary>
        private class Answers : MonoBehaviour, IConfirmation
        {
            /// <summary>
            /// Each callback appends a word and a space, so one confirm followed by one cancel
            /// reads "confirmed canceled ", with the trailing space included.
            /// </summary>
            public string Given = string.Empty;

            public void PlayerConfirmed()
            {
                Given += "confirmed ";
            }

            public void PlayerCanceled()
            {
                Given += "canceled ";
            }
        }

        [Fact]
        public void MenuSceneStartsWithTheMainMenuPanelShown()
        {
            Program.Start();

            Assert.Equal(Scenes.MENU, SceneManager.GetActiveScene().name);
            Assert.Equal(PanelType.MainMenu, CurrentPanel);
            Assert.Equal(1f, Program.Find(MainMenu).GetComponent<PanelView>().CanvasGroup.alpha);
            Assert.True(Program.Find(MainMenu + "/ContainerGameObject").activeInHierarchy);
        }

        [Fact]
        public void BackGoesThroughThePanelsInTheOrderTheyWereOpened()
        {
            // Main menu, then network game, then custom game, so the panel history has two steps
            // for GoBack to undo in reverse order.
            Program.Start();
            Do("call UI MainWindowView.SwitchToNetworkGameTypeChose", "wait 1",
                "call UI UIButtonManager._SwitchPanelTo UI/Panels/CustomGame", "wait 1");
            Assert.False(Shown("UI/Panels/NetworkGame"));

            Do("call UI/Panels/CustomGame PanelView.GoBack", "wait 1");
            Assert.Equal(PanelType.NetworkGame, CurrentPanel);
            Assert.False(Shown("UI/Panels/CustomGame"));
            Do("call UI/Panels/NetworkGame PanelView.GoBack", "wait 1");
            Assert.Equal(PanelType.MainMenu, CurrentPanel);
            Assert.True(Shown(MainMenu));
            Assert.False(Shown("UI/Panels/NetworkGame"));
        }

        [Fact]
        public void ConfirmationWindowHandsEachAnswerToTheObjectItsButtonNames()
        {
            Program.Start();
            // The window is expected to call this component through the GameObject set as
            // confirmationObject, not through the Ask object that opens it.
            var answers = new GameObject("Answers").AddComponent<Answers>();
            // The callback fills in the ConfirmationInfo fields while the component is being
            // added, so they are already set when the window reads them.
            Engine.AddComponent(new GameObject("Ask", typeof(UIButtonManager)), typeof(ConfirmationInfo), c =>
            {
                var info = (ConfirmationInfo)c;
                info.confirmationObject = answers.gameObject;
                info.titleText = "Leave?";
                info.buttonText = "Yes";
                info.secondButtonText = "No";
            });
            // One frame runs so the new objects are set up before the confirmation window is
            // fetched and opened.
            Engine.Frame();
            var window = (ConfirmationModalWindowView)Window(ModalWindowType.Confirmation);

            Do("call Ask UIButtonManager._ShowConfirmationWindow");
            Assert.True(window.IsShowing);
            Assert.Equal(new[] { "Leave?", "Yes", "No" }, new[] { window.TitleText.text, window.FirstButtonText.text, window.SecoundButtonText.text });
            Assert.True(window.SecoundButtonGameObject.activeSelf);
            // The window is opened again between the two answers because confirming closes it, and
            // cancel must be pressed on a showing window.
            Do("call UI/Windows/Confirmation ConfirmationModalWindowView.PlayerConfirm",
                "call Ask UIButtonManager._ShowConfirmationWindow",
                "call UI/Windows/Confirmation ConfirmationModalWindowView.PlayerCancel");
            Assert.Equal("confirmed canceled ", answers.Given);
            Assert.False(window.IsShowing);

            // The menu's own one-button window leaves the second button out.
            Do("call UI MainWindowView.ShowComingSoon");
            // The same window object is reused, so this check shows the second button is switched
            // off again for the one-button case rather than being left on from the earlier call.
            Assert.False(window.SecoundButtonGameObject.activeSelf);
        }

        [Fact]
        public void MessageAndProcessingWindowsOpenOnRequestAndOnTheirMessages()
        {
            Program.Start();
            UIManager.Instance._ShowMessageWindow("Saved");
            Assert.True(Window(ModalWindowType.Information).IsShowing);
            Assert.Equal("Saved", ((InformationModalWindowView)Window(ModalWindowType.Information)).text.text);

            // The processing window reacts to these MessageKit posts alone; nothing else in the
            // test opens or closes it.
            MessageKit.post(MessageTypes.OnProcessingStart);
            Assert.True(Window(ModalWindowType.Processing).IsShowing);
            MessageKit.post(MessageTypes.OnProcessingEnds);
            Assert.False(Window(ModalWindowType.Processing).IsShowing);
        }

        [Fact]
        public void EachModeOpensItsPanelOrWindow()
        {
            Program.Start();
            // The label is read once, and later asserts on mode.text see whatever the carousel has
            // switched it to.
            var mode = Program.Find(MainMenu).GetComponent<GameModeSelectPanelView>().txtGameMode;
            // From the first mode, Previous wraps round to the last one, which is the network
            // games.
            Do("call " + MainMenu + " GameModeSelectPanelView.PreviousGameMode", "wait 1");
            Assert.Equal(Translate.GetTranslate("NETWORK_GAMES"), mode.text);

            // Signed in, the online games open once the challenges are fetched.
            Do("call " + MainMenu + " GameModeSelectPanelView.Continue", "wait 1");
            Assert.True(Shown("UI/Panels/NetworkGameWithFriends"));
            Assert.False(Shown(MainMenu));

            // Back on the menu, which starts at the campaign, a drag to the left turns round to the
            // last mode and one to the right back to the first.
            Do("call UI MainWindowView.SwitchToMainMenu", "wait 1", "finger down 100 100 " + MainMenu, "finger move 50 100 " + MainMenu, "finger up 50 100 " + MainMenu, "wait 1");
            // A drag of 50 pixels to the left ends on the network games, the same mode Previous
            // reached from the campaign.
            Assert.Equal(Translate.GetTranslate("NETWORK_GAMES"), mode.text);
            Do("finger down 100 100 " + MainMenu, "finger move 200 100 " + MainMenu, "finger up 200 100 " + MainMenu, "wait 1");
            Assert.Equal(Translate.GetTranslate("CAMPAIGN"), mode.text);
            // Without an unfinished mission the campaign panel opens.
            SaveDataManager.SaveBoard(SaveType.CampaignGame, new SaveDataTemplate { IsGameFinished = true });
            // The saved campaign board is marked finished, so Continue goes straight to the
            // campaign panel.
            Do("call " + MainMenu + " GameModeSelectPanelView.Continue", "wait 1");
            Assert.Equal(PanelType.Campaign, CurrentPanel);

            // A finished local game is not offered again: the seats come up.
            SaveDataManager.SaveBoard(SaveType.LocalGame, new SaveDataTemplate { IsGameFinished = true });
            Do("call UI MainWindowView.SwitchToMainMenu", "wait 1",
                "call " + MainMenu + " GameModeSelectPanelView.SelectGameMode 1", "call " + MainMenu + " GameModeSelectPanelView.Continue", "wait 1");
            Assert.Equal(PanelType.PlayersSelect, CurrentPanel);
            Assert.False(Window(ModalWindowType.SaveAvailable).IsShowing);
        }

        [Fact]
        public void TheSeatsSetUpOnTheScreenBeginTheGame()
        {
            Program.Start();
            // The colour that seat 1 should end up with after the third colour button is clicked;
            // the asserts below compare against it exactly.
            var blue = new Color(0, 0.5803922f, 1);
            // Seat 1 gets a colour and an avatar, seat 3 is created and switched once to an AI,
            // DLC 1 is ticked and background 0 is chosen, all before the game starts.
            Do("call UI MainWindowView.SwitchToPlayerSelect", "wait 1",
                "call " + Seats + " PlayerSelectView.ShowColorPicker 1", "click " + Seats + "/ContainerGameObject/colPicker/Button3",
                "call " + Seats + " PlayerSelectView.ShowAvatarPicker 1", "click " + Seats + "/ContainerGameObject/avPicker/Button2",
                "call " + Seat + "3 PlayerSelectItemView.OnNewClicked", "call " + Seat + "3 PlayerSelectItemView.SwitchControl",
                "call " + Seats + " PlayerSelectView.OnDlcSelected 1",
                "call UI UIButtonManager._ShowModalWindow UI/Windows/Backgrounds", "call UI/Windows/Backgrounds BackgroundModalWindowView.SelectBackground 0");

            // A colour taken is not offered to another seat.
            Do("call " + Seats + " PlayerSelectView.ShowColorPicker 2");
            var offered = Object.FindObjectOfType<ColorPicker>().myButtons.Where(b => b.gameObject.activeSelf).Select(b => b.transform.GetChild(0).GetComponent<Image>().color);
            // Of the picker's buttons, the active ones are the colours still free; three are
            // offered to seat 2 and none of them is the colour seat 1 took.
            Assert.Equal(3, offered.Count());
            Assert.DoesNotContain(blue, offered);
            Assert.Equal("background_0", Program.Find(Seats + "/ContainerGameObject/BackgroundMiniature/Image2").GetComponent<Image>().sprite.name);

            // The scene change to the game scene needs the wait; without it the active scene would
            // still be the menu.
            Do("call " + Seats + " PlayerSelectView.StartGame", "wait 3");
            Assert.Equal(Scenes.GAME, SceneManager.GetActiveScene().name);
            // Seat 2 keeps its default AI, and seat 3, switched once from human, becomes the
            // medium AI; only seat 1 stays human.
            Assert.Equal(new[] { AiType.None, AiType.ExmitterOverUserSimple, AiType.Medium }, GameWorkflow.Configuration.Players.Select(p => p.AiType));
            Assert.Equal(new[] { false, true, true }, GameWorkflow.Instance.Players.Select(p => p.IsAi));
            Assert.Equal(blue, GameWorkflow.Instance.Players[0].Color);
            Assert.Equal("avatar_003", GameWorkflow.Configuration.Players[0].AvatarId);
            // The DLC chosen by index 1 shows up in the configuration by name.
            Assert.Equal(new[] { "WORMHOLE" }, GameWorkflow.Configuration.DlcAvailable);
        }

        [Fact]
        public void ASeatGoesRoundItsAiTypesBackToAHumanAndADeletedSeatIsLeftOut()
        {
            Program.Start();
            Do("call UI MainWindowView.SwitchToPlayerSelect", "wait 1");
            var seat = Program.Find(Seat + "2").GetComponent<PlayerSelectItemView>();
            // A second seat starts as this AI type before any switching.
            Assert.Equal(AiType.ExmitterOverUserSimple, seat.AiType);
            // Two switches from the default type reach this AI, whose display name and avatar the
            // seat then shows.
            Do("call " + Seat + "2 PlayerSelectItemView.SwitchControl", "call " + Seat + "2 PlayerSelectItemView.SwitchControl");
            Assert.Equal("AI player: " + AiBehaviour.GetDisplayName(AiType.AlwaysCloseScoringArea), seat.txtName.text);
            Assert.Equal(new AI(AiType.AlwaysCloseScoringArea, null).GetAvatarId(), seat.currAvatarID);

            // One more switch takes the seat from that AI back to a human, named after its seat
            // number.
            Do("call " + Seat + "2 PlayerSelectItemView.SwitchControl");
            Assert.False(seat.IsAI);
            Assert.Equal("Player 2", seat.txtName.text);

            // A deleted seat leaves the list that starting a game reads, and its New button comes
            // back in its place.
            Do("call " + Seat + "2 PlayerSelectItemView.Delete");
            Assert.DoesNotContain(seat, PlayerSelectView.Instance.PlayerSelectItemViewList);
            Assert.True(Program.Find(Seat + "2/New").activeSelf);
        }

        [Fact]
        public void SettingsAreSavedToTheOptionsFileAndReadBackAtTheNextStart()
        {
            Program.Start();
            var muted = GameOptions.IsSoundMuted;
            Do("call UI UIButtonManager._ShowModalWindow UI/Windows/Settings", "call UI/Windows/Settings MenuForMenuSceneModalWindowView.OnMuteSoundPressed");
            // The tick in the settings window follows the toggled option at once.
            Assert.Equal(!muted, Program.Find("UI/Windows/Settings").GetComponent<MenuForMenuSceneModalWindowView>().SoundMuteTick.activeSelf);
            GameOptions.SaveStringVariable(OptionKeyType.PFUserAccount, "pilot", true);

            // Once the account value is saved with the last argument true, the plain text "pilot"
            // must not appear in the file, yet decrypting it gives the value back.
            var file = File.ReadAllText(Path.Combine(Application.persistentDataPath, "GameOptions.json"));
            Assert.DoesNotContain("pilot", file);
            // Clearing Options makes Load read the file again instead of keeping the copy in
            // memory.
            GameOptions.Options = null;
            GameOptions.Load();
            Assert.Equal(!muted, GameOptions.IsSoundMuted);
            Assert.Equal("pilot", GameOptions.DecryptStringData(OptionKeyType.PFUserAccount));

            // An unreadable file gives the default options.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "GameOptions.json"), "not json");
            GameOptions.Options = null;
            GameOptions.Load();
            Assert.False(GameOptions.IsSoundMuted);
            Assert.Equal("defaultBackground", GameOptions.GetActviveBackgroundId());
        }

        [Fact]
        public void MutedSoundPlaysNothing()
        {
            Program.Start();
            // The audio source is captured before the settings window opens, so the clip checks
            // look at the manager's own source.
            var source = SoundManager.Instance.Source;
            Do("call UI UIButtonManager._ShowModalWindow UI/Windows/Settings");
            if (GameOptions.IsSoundMuted)
            {
                Do("call UI/Windows/Settings MenuForMenuSceneModalWindowView.OnMuteSoundPressed");
            }
            Do("call UI UIButtonManager._PlaySound");
            Assert.NotNull(source.clip);

            // The clip is cleared first, so a null clip afterwards shows that the muted play call
            // set nothing.
            source.clip = null;
            Do("call UI/Windows/Settings MenuForMenuSceneModalWindowView.OnMuteSoundPressed", "call UI UIButtonManager._PlaySound");
            Assert.Null(source.clip);
        }

        [Fact]
        public void UnmutingTheSoundBringsBackTheVolumeSetWhileMuted()
        {
            Program.Start();
            var window = "UI/Windows/SoundSettings";
            Do("call UI UIButtonManager._ShowModalWindow " + window);
            if (GameOptions.IsSoundMuted)
            {
                Do("call " + window + " SoundSettingsMenuModalWindowView.OnSoundMutePressed");
            }

            // Muting and then moving the volume slider to 0.5 keeps the listener volume at 0,
            // while the value chosen is kept for later.
            Do("call " + window + " SoundSettingsMenuModalWindowView.OnSoundMutePressed", "call " + window + " SoundSettingsMenuModalWindowView.OnVolumeChanged 0.5");
            Assert.Equal(0f, AudioListener.volume);
            // Unmuting applies the 0.5 set while muted instead of the volume from before the mute.
            Do("call " + window + " SoundSettingsMenuModalWindowView.OnSoundMutePressed");
            Assert.Equal(0.5f, AudioListener.volume);
            Assert.False(GameOptions.IsSoundMuted);
        }
    }
}
