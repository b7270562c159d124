using System;
using Assets.Scripts.UI.Panels_components.Challenges;
using Assets.Scripts.UI.Panels_components.Friends;
using Network;
using UI.ModalWindows;
using UI.ModalWindows.Actions;
using UI.ModalWindows.Campaign;
using UI.ModalWindows.CloseArea;
using UI.ModalWindows.LoginRegister;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Standin;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// What the game's scene files would hold: each scene's root objects, their components, and
    /// the inspector values the scripts cannot run without (a panel's PanelType, a window's
    /// ModalWindowType, a view's player id or side, sizes of arrays of placeholder art, the FadeUI
    /// tag, and references to objects elsewhere in the scene). The rest of the inspector data
    /// comes from the stand-in's rules for a complete scene.
    /// </summary>
    public static class SceneTable
    {
        public static void Register()
        {
            Engine.RegisterScene(Scenes.MENU, BuildMenu);
            Engine.RegisterScene(Scenes.GAME, BuildGame);
        }

        private static void BuildMenu()
        {
            BuildServices();
            new GameObject("Network", typeof(GOTNetworkManager), typeof(NotificationManager), typeof(GameServiceManager));
            new GameObject("AddonManager", typeof(AddonManager));
            var ui = BuildUi(typeof(UIMenuManager));

            var panels = Child(ui, "Panels");
            Panel(panels, "MainMenu", PanelType.MainMenu, typeof(GameModeSelectPanelView), p =>
            {
                var mainMenu = (GameModeSelectPanelView)p;
                mainMenu.panelsManager = ui.GetComponent<PanelsManager>();
                mainMenu.ModesIcons = Art<Sprite>(4);
                mainMenu.ModesImages = Images(p.gameObject, "ModeImage", 4);
                mainMenu.ModesButtonsImages = Images(p.gameObject, "ModeButton", 4);
            });
            Panel(panels, "PlayersSelect", PanelType.PlayersSelect);
            Panel(panels, "Campaign", PanelType.Campaign);
            Panel(panels, "CustomGame", PanelType.CustomGame);
            Panel(panels, "NetworkGame", PanelType.NetworkGame);
            Panel(panels, "NetworkGameWithFriends", PanelType.NetworkGameWithFriends, typeof(ChallengesPanelView));
            Panel(panels, "MatchmakingGame", PanelType.MatchmakingGame);
            Panel(panels, "Friends", PanelType.Friends, typeof(FriendsListView));
            Panel(panels, "Store", PanelType.Store, typeof(StorePanelView));

            var windows = Child(ui, "Windows");
            BuildCommonWindows(windows);
            var editProfile = Window(windows, "EditProfile", ModalWindowType.EditProfile, typeof(SelectUsernameModalWindowView));
            Window(windows, "LoginRegister", ModalWindowType.LoginRegister, typeof(LoginModalWindowView));
            Window(windows, "Register", ModalWindowType.Register, typeof(RegisterModalWindowView));
            Window(windows, "PasswordRecovery", ModalWindowType.PasswordRecovery, typeof(PasswordRecoveryModalWiodowView));
            Window(windows, "LoggingIn", ModalWindowType.LoggingIn, typeof(LoggingInModalWindowView), w => ((LoggingInModalWindowView)w).selectUsernameView = editProfile);
            Window(windows, "AvatarPicker", ModalWindowType.ModalAvatarIconPicker, typeof(AvatarPickerModalWindowView));
            Window(windows, "ColorPicker", ModalWindowType.ModalColorPicker, typeof(ColorModalWindowView));
            Window(windows, "Backgrounds", ModalWindowType.Backgrounds, typeof(BackgroundModalWindowView));
            Window(windows, "VisualTheme", ModalWindowType.VisualTheme, typeof(VisualThemeModalWindowView));
            Window(windows, "SaveAvailable", ModalWindowType.SaveAvailable, typeof(SaveAvailableModalWindowView));
            Window(windows, "CampaignSaveAvailable", ModalWindowType.CampaignSaveAvailable, typeof(SaveCampaignAvailableModalWindowView));
            Window(windows, "ModeNotAvailable", ModalWindowType.ModeNotAvailable, typeof(ModeNotAvailableModalWindow));
            Window(windows, "FriendsList", ModalWindowType.FriendsList, typeof(FriendsModalWindowView));
            Window(windows, "AddFriend", ModalWindowType.AddFriend, typeof(AddFriendModalWindowView));
            Window(windows, "FriendPicker", ModalWindowType.FriendPicker, typeof(FriendForChallengePickerModalWindowView));
            Window(windows, "CreateChallenge", ModalWindowType.CreateChallenge, typeof(CreateChallengeModalWindowView));
            Window(windows, "CreateRandomChallenge", ModalWindowType.CreateRandomChallenge, typeof(MatchmakingPanelView));
            Window(windows, "Waiting", ModalWindowType.Waiting, typeof(WaitingModalWindowView));
            Window(windows, "PurchaseDialog", ModalWindowType.PurchaseDialog, typeof(GetFullVersionModalWindow));
            Window(windows, "Settings", ModalWindowType.CustomGameMenu, typeof(MenuForMenuSceneModalWindowView));
        }

        private static void BuildGame()
        {
            BuildServices();
            new GameObject("EventSystem", typeof(EventSystem));
            var camera = new GameObject("Main Camera", typeof(Camera), typeof(CameraMove));
            camera.tag = "MainCamera";
            new GameObject("GameWorkflow", typeof(GameWorkflow));
            new GameObject("Board", typeof(BoardView), typeof(BoardDragManager));
            var ui = BuildUi(typeof(UIGameManager));

            var panels = Child(ui, "Panels");
            var hud = Panel(panels, "GamePlay", PanelType.GamePlay).ContainerGameObject;
            var tileStack = Child(hud, "TileStack", typeof(TileStackView)).GetComponent<TileStackView>();
            foreach (var side in new[] { TileStackSide.FIRST, TileStackSide.SECOUND })
            {
                var stackSide = side;
                Add(Child(hud, "Stack" + side), typeof(StackPreviewView), c =>
                {
                    ((StackPreviewView)c).SideStack = stackSide;
                    ((StackPreviewView)c).TileStackView = tileStack;
                });
            }
            for (var playerId = 1; playerId <= 4; playerId++)
            {
                var id = playerId;
                Add(Child(hud, "Player" + playerId), typeof(PlayerTurnView), c => ((PlayerTurnView)c).PlayerId = id);
            }
            Child(hud, "Resources", typeof(ResourcesView));
            var turnStage = Child(hud, "TurnStage");
            Child(hud, "TurnStatus", typeof(TurnStatusView));
            Child(hud, "History", typeof(ActionsHistoryView));
            Panel(panels, "GameOver", PanelType.GameOver).ContainerGameObject.AddComponent<FinalScoreView>();

            var windows = Child(ui, "Windows");
            BuildCommonWindows(windows);
            var actions = Window(windows, "Actions", ModalWindowType.Actions, typeof(ModalWindowView));
            foreach (var action in new[] { ActionType.PutEmissary, ActionType.UpgradeEmissaryToResearchStation, ActionType.UpgradeResearchStationToSpaceStatcion, ActionType.Teleport, ActionType.Research })
            {
                var type = action;
                Add(Child(actions.ContainerGameObject, action.ToString()), typeof(ActionOperationView), c => ((ActionOperationView)c).ActionType = type);
            }
            var tradeOutpost = Window(windows, "TradeOutpost", ModalWindowType.TradeOutpost, typeof(ModalWindowView));
            Add(Child(tradeOutpost.ContainerGameObject, "TradeOutpost"), typeof(TradeOutpostActionOperationView), c => ((ActionOperationView)c).ActionType = ActionType.TradeOutpost);
            // The fight window and the turn stage view point at each other.
            Window(windows, "CloseArea", ModalWindowType.CloseArea, typeof(CloseAreaFightView), w =>
                ((CloseAreaFightView)w).turnStageWindow = (TurnStageView)Add(turnStage, typeof(TurnStageView), c => ((TurnStageView)c).fightViewWindow = (CloseAreaFightView)w));
            Window(windows, "CollectingMinerals", ModalWindowType.CollectingMinerals, typeof(CollectedMineralsModalWindow));
            Window(windows, "CollectBigMinerals", ModalWindowType.CollectBigMinerals, typeof(CollectBigMineralsModalWindowView));
            Window(windows, "IngameMenu", ModalWindowType.IngameMenu, typeof(IngameMenuModalWindowView));
            Window(windows, "GameOver", ModalWindowType.EndgameDialog, typeof(GameOverModalWindowView));
            Window(windows, "MissionEnd", ModalWindowType.MissionEnd, typeof(MissionEndModalWindowView));
            Window(windows, "TapAndHold", ModalWindowType.TapAndHold, typeof(TapAndHoldModalWindow));
            Window(windows, "PlayerDisconnect", ModalWindowType.PlayerDisconnect, typeof(PlayerDisconnectedModalWindowView));
            Window(windows, "RevertMoves", ModalWindowType.RevertMoves, typeof(RevertMovesModalWindowView));
        }

        /// <summary>
        /// The objects every scene holds: settings, sound and the coroutine runner.
        /// </summary>
        private static void BuildServices()
        {
            new GameObject("GameConfiguration", typeof(GameConfiguration));
            new GameObject("SoundManager", typeof(SoundManager));
            new GameObject("Yielder", typeof(Tools.YielderBehaviour));
        }

        /// <summary>
        /// The windows both scenes have.
        /// </summary>
        private static void BuildCommonWindows(GameObject windows)
        {
            Window(windows, "Confirmation", ModalWindowType.Confirmation, typeof(ConfirmationModalWindowView));
            Window(windows, "Information", ModalWindowType.Information, typeof(InformationModalWindowView));
            Window(windows, "Processing", ModalWindowType.Processing, typeof(ModalWindowView));
            var launching = (LaunchingGameModalWindowView)Window(windows, "LaunchingGame", ModalWindowType.LaunchingGame, typeof(LaunchingGameModalWindowView));
            Window(windows, "RefreshingBoard", ModalWindowType.RefreshingBoard, typeof(ModalWindowView));
            Window(windows, "MissionBrief", ModalWindowType.MissionBrief, typeof(TutorialMissionBriefModalWindowView), w => ((TutorialMissionBriefModalWindowView)w).launchView = launching);
            Window(windows, "SoundSettings", ModalWindowType.SoundSettings, typeof(SoundSettingsMenuModalWindowView));
        }

        /// <summary>
        /// The canvas with the scene's UI manager, its panel and window managers, and the fade.
        /// </summary>
        private static GameObject BuildUi(Type uiManager)
        {
            var ui = new GameObject("UI", uiManager, typeof(PanelsManager), typeof(ModalWindowsManager), typeof(UIManagersHolder), typeof(MainWindowView));
            var fade = Child(ui, "Fade", typeof(Image));
            fade.tag = "FadeUI";
            fade.GetComponent<Image>().enabled = false;
            return ui;
        }

        private static PanelView Panel(GameObject parent, string name, PanelType type, Type view = null, Action<PanelView> inspector = null)
        {
            var panel = (PanelView)Add(Child(parent, name), view ?? typeof(PanelView), c =>
            {
                ((PanelView)c).PanelType = type;
                if (inspector != null)
                {
                    inspector((PanelView)c);
                }
            });
            panel.ContainerGameObject.SetActive(false);
            return panel;
        }

        private static ModalWindowView Window(GameObject parent, string name, ModalWindowType type, Type view, Action<ModalWindowView> inspector = null)
        {
            var window = (ModalWindowView)Add(Child(parent, name), view, c =>
            {
                ((ModalWindowView)c).WindowType = type;
                if (inspector != null)
                {
                    inspector((ModalWindowView)c);
                }
            });
            window.ContainerGameObject.SetActive(false);
            return window;
        }

        /// <summary>
        /// A component with the values its scene sets in the inspector.
        /// </summary>
        private static Component Add(GameObject target, Type type, Action<Component> inspector)
        {
            return Engine.AddComponent(target, type, inspector);
        }

        private static T[] Art<T>(int count) where T : UnityEngine.Object, new()
        {
            var art = new T[count];
            for (var i = 0; i < count; i++)
            {
                art[i] = new T { name = typeof(T).Name + i };
            }
            return art;
        }

        private static Image[] Images(GameObject parent, string name, int count)
        {
            var images = new Image[count];
            for (var i = 0; i < count; i++)
            {
                images[i] = Child(parent, name + i, typeof(Image)).GetComponent<Image>();
            }
            return images;
        }

        private static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            foreach (var type in components)
            {
                child.AddComponent(type);
            }
            return child;
        }
    }
}
