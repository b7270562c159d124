/*
 * Builds the two scenes' object trees in code. Register hands BuildMenu and BuildGame to
 * Engine.RegisterScene under Scenes.MENU and Scenes.GAME; each builder makes its roots with new
 * GameObject and nests children with Child. Components that need values go through Add, whose
 * callback Engine.AddComponent uses to fill their fields. Panel and Window wrap Add to set the
 * panel or window type and then hide the container, so every panel and window starts closed.
 * Parts, Hidden, Art and PickerButtons make numbered children and named assets, and the static
 * Addons, Places and TileParts tables feed the addon manager and the tile art. Order matters
 * throughout: fields are read back right after Add returns, and BuildServices must run before
 * BuildBoard looks up its GameConfiguration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.Panels_components.Challenges;
using Assets.Scripts.Timers;
using Assets.Scripts.UI.Panels_components.Friends;
using GameBoard.Logic;
using GameBoard.Logic.Decks;
using GameBoard.Logic.Decks.Tile;
using Network;
using UI.ModalWindows;
using UI.ModalWindows.Actions;
using UI.ModalWindows.Campaign;
using UI.ModalWindows.CloseArea;
using UI.ModalWindows.LoginRegister;
using UI._Managers;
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
        /// <summary>
        /// The avatars and the background the game ships with: the players' own, the campaign's and
        /// the AI's avatars, and the default background. The seat picker offers the players' own as
        /// "avatar_00N"; the network and the missions name them "avatar_N".
        /// </summary>
        private static readonly string[] Addons =
        {
            "background_0",
            "avatar_001", "avatar_002", "avatar_003", "avatar_004", "avatar_5", "avatar_6", "avatar_7",
            "avatar_1", "avatar_2", "avatar_3", "avatar_4", "avatar_8",
            "AIAvatar_001", "AIAvatar_002", "AIAvatar_003", "AIAvatar_004", "AIAvatar_005", "AIAvatar_006", "AIAvatar_007", "AIAvatar_008", "AIAvatar_009"
        };

        /// <summary>
        /// Only the builders are registered here; nothing is built until a scene is loaded. Each
        /// later load runs its builder again, which is why BuildMenu checks for an existing network
        /// object.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene(Scenes.MENU, BuildMenu);
            Engine.RegisterScene(Scenes.GAME, BuildGame);
        }

        /// <summary>
        /// Builds Menu from top to bottom: services and the kept network object, the workflow and
        /// addon managers, the backdrop and a test runner object, then the UI with its panels and
        /// windows. Views that point at one another are built so that each target exists first: the
        /// menu panel before the store, and EditProfile before LoggingIn.
        /// </summary>
        private static void BuildMenu()
        {
            BuildServices();
            // The network object lives on through the game (its challenge polling and board refresh
            // run in scene Game too), so a menu loaded again keeps the one it has.
            if (UnityEngine.Object.FindObjectOfType<GOTNetworkManager>() == null)
            {
                // One object carries all three components, so the check above guards
                // NotificationManager and GameServiceManager as well, and none of them is added a
                // second time.
                UnityEngine.Object.DontDestroyOnLoad(new GameObject("Network", typeof(GOTNetworkManager), typeof(NotificationManager), typeof(GameServiceManager)));
            }
            // GameWorkflow, unlike Network, is built fresh on every load of either scene.
            new GameObject("GameWorkflow", typeof(GameWorkflow));
            BuildAddons();
            BuildMenuBackdrop();
            new GameObject("UUnit", typeof(PlayFab.UUnit.UnityIncrementalTestRunner));
            var ui = BuildUi(typeof(UIMenuManager));
            // The version's Text component is switched off, so Show leaves its string out.
            Child(ui, "GameVersion", typeof(Text), typeof(GameVersionView)).GetComponent<Text>().enabled = false;
            Child(ui, "Rulebook", typeof(Button), typeof(Assets.Scripts.UI.Tools.RulebooksHandler));

            var panels = Child(ui, "Panels");
            var menu = Panel(panels, "MainMenu", PanelType.MainMenu, typeof(GameModeSelectPanelView), p =>
            {
                var mainMenu = (GameModeSelectPanelView)p;
                p.ContainerGameObject = Child(p.gameObject, "ContainerGameObject");
                mainMenu.panelsManager = ui.GetComponent<PanelsManager>();
                // Four of each are matched by index: mode icon sprites Sprite0 to Sprite3, images
                // ModeImage0 to ModeImage3 and buttons Mode0 to Mode3.
                mainMenu.ModesIcons = Art<Sprite>(4);
                mainMenu.ModesImages = Parts<Image>(p.gameObject, "ModeImage", 4).ToArray();
                // One button a mode, its first child the icon that is locked or unlocked.
                var modes = Parts<Button>(Child(p.ContainerGameObject, "grdButtons"), "Mode", 4);
                // Mode0's parent is the grdButtons object made just above, so the view gets the
                // grid itself.
                mainMenu.grdButtons = (RectTransform)modes[0].transform.parent;
                // Each mode button gets an Icon child with an Image, and the view takes those
                // images in button order.
                mainMenu.ModesButtonsImages = modes.Select(b => Child(b.gameObject, "Icon", typeof(Image)).GetComponent<Image>()).ToArray();
            });
            // Dragging over the menu turns to the next or previous mode.
            var drag = new EventTrigger.Entry { eventID = EventTriggerType.Drag };
            // The event data is ignored. Program.Finger raises Drag when a finger move names this
            // panel, as in finger move 300 200 UI/Panels/MainMenu, which is how a command script
            // turns the modes.
            drag.callback.AddListener(data => ((GameModeSelectPanelView)menu).OnDrag());
            menu.gameObject.AddComponent<EventTrigger>().triggers.Add(drag);
            // A button whose confirmation window the scene describes on the button itself.
            Add(Child(menu.ContainerGameObject, "ComingSoon", typeof(Button), typeof(UIButtonManager)), typeof(ConfirmationInfo), c =>
            {
                var info = (ConfirmationInfo)c;
                // The confirmation object is the whole UI root, and the title and description get
                // the same text.
                info.confirmationObject = ui;
                info.titleText = info.descriptionText = "Coming soon";
                info.buttonText = "Close";
            });
            BuildPlayerSelect(panels);
            Panel(panels, "Campaign", PanelType.Campaign);
            Panel(panels, "CustomGame", PanelType.CustomGame);
            Panel(panels, "NetworkGame", PanelType.NetworkGame);
            Panel(panels, "NetworkGameWithFriends", PanelType.NetworkGameWithFriends, typeof(ChallengesPanelView), p =>
                ((ChallengesPanelView)p).ChallengeRowPrefab = (RectTransform)Engine.Prefab("ChallengeRow", typeof(ChallengeRowView)).transform);
            Panel(panels, "MatchmakingGame", PanelType.MatchmakingGame);
            // Friends here and FriendPicker below both take their row from FriendRow.
            Panel(panels, "Friends", PanelType.Friends, typeof(FriendsListView), p => ((FriendsListView)p).FriendItemPrefab = FriendRow());
            var store = (StorePanelView)Panel(panels, "Store", PanelType.Store, typeof(StorePanelView), p =>
            {
                // A shop element shows, after its frame, the item's image, name and price.
                var view = (StorePanelView)p;
                view.shopElementPrefab = Engine.Prefab("ShopElement", typeof(RectTransform));
                Child(view.shopElementPrefab, "Frame");
                Child(view.shopElementPrefab, "Image", typeof(Image));
                Child(view.shopElementPrefab, "Name", typeof(Text));
                Child(view.shopElementPrefab, "Price", typeof(Text));
                // mainMenuPanel points back at the menu panel, which is why Store is built after
                // it.
                view.mainMenuPanel = menu;
                view.btnStore = Child(p.gameObject, "btnStore", typeof(Button));
                view.btnManager = ui.GetComponent<UIButtonManager>();
            });
            // These are hidden after Panel returns, because btnStore is only assigned inside the
            // callback; contentsGrid is never assigned in this table.
            Hide(store.btnStore, store.contentsGrid);
            // The badge counting the challenges where it is the player's turn.
            Add(Child(menu.ContainerGameObject, "PendingEvents"), typeof(RefreshNetNotificationCounterTimer), c =>
            {
                var badge = (RefreshNetNotificationCounterTimer)c;
                // Interval is set to 5; CanvasGroup takes the Badge object, and CounterText takes
                // the Text of the Count child inside it.
                badge.Interval = 5;
                badge.CanvasGroup = Child(c.gameObject, "Badge");
                badge.CounterText = Child(badge.CanvasGroup, "Count", typeof(Text)).GetComponent<Text>();
            });
            // The player's galactic credits.
            Add(Child(menu.ContainerGameObject, "Credits"), typeof(PlayerInventoryText), c =>
            {
                ((PlayerInventoryText)c).Prefix = "GC";
                ((PlayerInventoryText)c).Key = "GC";
            });

            // The login button until the player is signed in, and the greeting once they are.
            Child(ui, "LoginButton", typeof(LoginButtonHandler));
            // The player info handler starts with active set to true, and the login button gets no
            // values at all.
            Add(Child(ui, "PlayerInfo"), typeof(PlayerInfoWindowHandler), c => ((PlayerInfoWindowHandler)c).active = true);

            var windows = Child(ui, "Windows");
            // The windows both scenes share come first, then Menu's own windows.
            BuildCommonWindows(windows);
            Window(windows, "ChangeUsername", ModalWindowType.FacebookUsername, typeof(SelectUsernameModalWindowView));
            // ChangeUsername and EditProfile share one view class under different window types.
            // LoggingIn below is handed EditProfile's instance, not ChangeUsername's.
            var editProfile = Window(windows, "EditProfile", ModalWindowType.EditProfile, typeof(SelectUsernameModalWindowView));
            Window(windows, "LoginRegister", ModalWindowType.LoginRegister, typeof(LoginModalWindowView));
            Window(windows, "Register", ModalWindowType.Register, typeof(RegisterModalWindowView));
            Window(windows, "PasswordRecovery", ModalWindowType.PasswordRecovery, typeof(PasswordRecoveryModalWiodowView));
            Window(windows, "LoggingIn", ModalWindowType.LoggingIn, typeof(LoggingInModalWindowView), w => ((LoggingInModalWindowView)w).selectUsernameView = editProfile);
            // The avatar window holds an AvatarPicker child with six buttons, each laid out
            // Button/Frame/Image, and all of them start hidden.
            Window(windows, "AvatarPicker", ModalWindowType.ModalAvatarIconPicker, typeof(AvatarPickerModalWindowView), w =>
                ((AvatarPickerModalWindowView)w).AvatarPicker = (AvatarPicker)Add(Child(w.gameObject, "AvatarPicker"), typeof(AvatarPicker), p =>
                    ((AvatarPicker)p).myButtons = PickerButtons(p.gameObject, 6, b => Child(Child(b, "Frame"), "Image", typeof(Image)))));
            Window(windows, "ColorPicker", ModalWindowType.ModalColorPicker, typeof(ColorModalWindowView));
            Window(windows, "Backgrounds", ModalWindowType.Backgrounds, typeof(BackgroundModalWindowView), w =>
            {
                // Each slot is a button holding the background's image and, second, its lock.
                ((BackgroundModalWindowView)w).imgBackgrounds = Parts<Button>(w.gameObject, "Slot", 4)
                    .Select(slot => Child(slot.gameObject, "Image", typeof(Image)).GetComponent<Image>())
                    .ToArray();
                foreach (var image in ((BackgroundModalWindowView)w).imgBackgrounds)
                {
                    // Each Lock is made after its slot's Image, so it is the slot's second child,
                    // and it starts hidden.
                    Hide(Child(image.transform.parent.gameObject, "Lock"));
                }
            });
            Window(windows, "VisualTheme", ModalWindowType.VisualTheme, typeof(VisualThemeModalWindowView));
            Window(windows, "SaveAvailable", ModalWindowType.SaveAvailable, typeof(SaveAvailableModalWindowView));
            Window(windows, "CampaignSaveAvailable", ModalWindowType.CampaignSaveAvailable, typeof(SaveCampaignAvailableModalWindowView));
            Window(windows, "ModeNotAvailable", ModalWindowType.ModeNotAvailable, typeof(ModeNotAvailableModalWindow));
            Window(windows, "FriendsList", ModalWindowType.FriendsList, typeof(FriendsModalWindowView));
            Window(windows, "AddFriend", ModalWindowType.AddFriend, typeof(AddFriendModalWindowView));
            Window(windows, "FriendPicker", ModalWindowType.FriendPicker, typeof(FriendForChallengePickerModalWindowView), w =>
                ((FriendForChallengePickerModalWindowView)w).FriendButtonItemPrefab = FriendRow());
            Window(windows, "CreateChallenge", ModalWindowType.CreateChallenge, typeof(CreateChallengeModalWindowView));
            Window(windows, "CreateRandomChallenge", ModalWindowType.CreateRandomChallenge, typeof(MatchmakingPanelView));
            Window(windows, "Waiting", ModalWindowType.Waiting, typeof(WaitingModalWindowView));
            Window(windows, "PurchaseDialog", ModalWindowType.PurchaseDialog, typeof(GetFullVersionModalWindow));
            var settings = (MenuForMenuSceneModalWindowView)Window(windows, "Settings", ModalWindowType.CustomGameMenu, typeof(MenuForMenuSceneModalWindowView));
            // ddResolutions is not assigned in this table. The listener sends every value change
            // of that dropdown, including one made through a call command, to
            // OnSelectedResolutionChanged.
            settings.ddResolutions.onValueChanged.AddListener(settings.OnSelectedResolutionChanged);
        }

        /// <summary>
        /// A row of a friend list, as its prefab holds it.
        /// </summary>
        private static RectTransform FriendRow()
        {
            // Each call asks Engine.Prefab for a FriendRow prefab holding FriendRowView and
            // returns its transform.
            return (RectTransform)Engine.Prefab("FriendRow", typeof(FriendRowView)).transform;
        }

        /// <summary>
        /// The menu's moving backdrop: a turning nebula and ring, a moon round its planet, a
        /// pulsing star, an animated sheet, all tilting with the device.
        /// </summary>
        private static void BuildMenuBackdrop()
        {
            // ParallaxAccelerometer sits on the backdrop's root, and each part is a direct child
            // with its own motion component. Only the nebula's speed, the ring's time and the
            // moon's centre are set here.
            var backdrop = new GameObject("Backdrop", typeof(ParallaxAccelerometer));
            Add(Child(backdrop, "Nebula"), typeof(MainMenuNebulaAnim), c => ((MainMenuNebulaAnim)c).speed = 2);
            Add(Child(backdrop, "Ring"), typeof(Rotate360), c => ((Rotate360)c).time = 8);
            var planet = Child(backdrop, "Planet");
            // Planet is made before Moon so that the moon's point can be the planet's transform;
            // Planet itself has no component.
            Add(Child(backdrop, "Moon"), typeof(RotateAround), c => ((RotateAround)c).point = planet.transform);
            Child(backdrop, "Star", typeof(SpriteRenderer), typeof(RotateEveryLoop), typeof(SortingLayerOrderRandomizer), typeof(ScaleSwitcher), typeof(SlightMove), typeof(AlphaAnimation));
            Child(backdrop, "Sheet", typeof(SpriteRenderer), typeof(AnimationSpriteSheet));
        }

        /// <summary>
        /// The setup of a local game: four seats, of which the first two are taken and the third
        /// offers a new player, and the DLC tickboxes.
        /// </summary>
        private static void BuildPlayerSelect(GameObject panels)
        {
            // No view type is given, so the panel gets a plain PanelView, and PlayerSelectView is
            // added as a second component below. ContainerGameObject is set in the callback,
            // before Panel hides it.
            var panel = Panel(panels, "PlayersSelect", PanelType.PlayersSelect, null, p => p.ContainerGameObject = Child(p.gameObject, "ContainerGameObject"));
            var grid = Child(panel.ContainerGameObject, "Seats", typeof(CanvasGroup));
            // Ids run from 1 to 4. Seats 1 and 2 show Player and hide New; seat 3 hides Player and
            // shows New; seat 4 is hidden whole. ToList builds the four seats once, here; a lazy
            // query would build new seats each time it was read, as by Take below.
            var seats = Enumerable.Range(1, 4).Select(id =>
            {
                var seat = Child(grid, "Seat" + id);
                var player = Child(seat, "Player");
                player.SetActive(id <= 2);
                Child(seat, "New", typeof(Button)).SetActive(id == 3);
                seat.SetActive(id <= 3);
                // The seat's name, avatar, colour and control sit on the player part it hides.
                return (PlayerSelectItemView)Add(seat, typeof(PlayerSelectItemView), c =>
                {
                    var view = (PlayerSelectItemView)c;
                    // ID matches the number in the seat's name, Seat1 to Seat4.
                    view.ID = id;
                    view.txtName = Child(player, "Name", typeof(Text)).GetComponent<Text>();
                    view.RaceIconImage = Child(player, "Avatar", typeof(Image)).GetComponent<Image>();
                    view.RaceColorImage = Child(player, "Colour", typeof(Image)).GetComponent<Image>();
                    view.PlayerControllImage = Child(player, "Control", typeof(Image)).GetComponent<Image>();
                });
            }).ToList();
            var selectView = (PlayerSelectView)Add(panel.gameObject, typeof(PlayerSelectView), c =>
            {
                var view = (PlayerSelectView)c;
                view.PlayerGridContainer = grid.transform;
                // Only the two seats showing a player go into the list; seats 3 and 4 stay under
                // the grid but outside it.
                view.PlayerSelectItemViewList = seats.Take(2).ToList();
                // Dlc0 and Dlc1, each with a Tick image child, pair with the two tickbox sprites.
                view.dlcImages = Parts<Image>(panel.ContainerGameObject, "Dlc", 2).ToArray();
                foreach (var image in view.dlcImages)
                {
                    Child(image.gameObject, "Tick", typeof(Image));
                }
                view.tickboxSprites = Art<Sprite>(2);
                view.backgroundMinature = Child(panel.ContainerGameObject, "BackgroundMiniature");
                // Image0 to Image2 under the miniature are made but kept in no field.
                Parts<Image>(view.backgroundMinature, "Image", 3);
                // The avatar picker has six buttons laid out Button/Frame/Image. The colour picker
                // below has four, with Image directly under each button.
                view.avPicker = (AvatarPicker)Add(Child(panel.ContainerGameObject, "avPicker"), typeof(AvatarPicker), p =>
                    ((AvatarPicker)p).myButtons = PickerButtons(p.gameObject, 6, b => Child(Child(b, "Frame"), "Image", typeof(Image))));
                view.colPicker = (ColorPicker)Add(Child(panel.ContainerGameObject, "colPicker"), typeof(ColorPicker), p =>
                    ((ColorPicker)p).myButtons = PickerButtons(p.gameObject, 4, b => Child(b, "Image", typeof(Image))));
                view.popup = Child(panel.ContainerGameObject, "popup");
            });
            // These are hidden only after Add returns, since their fields are filled inside its
            // callback.
            Hide(selectView.avPicker.gameObject, selectView.colPicker.gameObject, selectView.popup, selectView.backgroundMinature);
        }

        /// <summary>
        /// Builds Game in dependency order: BuildServices makes the GameConfiguration that
        /// BuildBoard looks up, and the GamePlay HUD exists before the windows and views placed on
        /// it. Game gets its own EventSystem, which Menu does not, and it builds no network object.
        /// </summary>
        private static void BuildGame()
        {
            BuildServices();
            new GameObject("EventSystem", typeof(EventSystem));
            var camera = new GameObject("Main Camera", typeof(Camera), typeof(CameraMove));
            // The MainCamera tag is what Camera.main looks for.
            camera.tag = "MainCamera";
            new GameObject("GameWorkflow", typeof(GameWorkflow));
            BuildAddons();
            BuildBoard();
            // Game's backdrop is a single Nebula child with NebulaRotation, unlike Menu's.
            Child(new GameObject("Backdrop"), "Nebula", typeof(NebulaRotation));
            new GameObject("Feedback", typeof(SendFeedback));
            var ui = BuildUi(typeof(UIGameManager));
            var panels = Child(ui, "Panels");
            // hud is the GamePlay container, already hidden by Panel, so everything placed on it
            // stays out of sight until that container is shown.
            var hud = Panel(panels, "GamePlay", PanelType.GamePlay).ContainerGameObject;
            var turnStage = Child(hud, "TurnStage");

            var windows = Child(ui, "Windows");
            BuildCommonWindows(windows);
            var actions = Window(windows, "Actions", ModalWindowType.Actions, typeof(ModalWindowView));
            // Choosing an action hides the window's container and shows the cancel button beside it.
            var actionsPanel = actions.ContainerGameObject;
            var cancel = Child(actions.gameObject, "CancelButton", typeof(Button));
            cancel.SetActive(false);
            // The loop sets this to the PutEmissary view, the only one of the five built as
            // EmissaryActionOperationView, and it is handed to the tile stack further down.
            EmissaryActionOperationView emissaryAction = null;
            foreach (var action in new[] { ActionType.PutEmissary, ActionType.UpgradeEmissaryToResearchStation, ActionType.UpgradeResearchStationToSpaceStatcion, ActionType.Teleport, ActionType.Research })
            {
                var type = action;
                // Each button is named after its action, e.g. PutEmissary, and all five share the
                // actions container and the cancel button.
                var view = (ActionOperationView)Add(Child(actionsPanel, action.ToString(), typeof(Button)), type == ActionType.PutEmissary ? typeof(EmissaryActionOperationView) : typeof(ActionOperationView), c =>
                {
                    ((ActionOperationView)c).ActionType = type;
                    ((ActionOperationView)c).ActionsPanel = actionsPanel;
                    ((ActionOperationView)c).CancelButton = cancel;
                });
                emissaryAction = view as EmissaryActionOperationView ?? emissaryAction;
            }
            var tradeOutpost = Window(windows, "TradeOutpost", ModalWindowType.TradeOutpost, typeof(ModalWindowView));
            // The trade outpost's one button performs UpgradeEmissaryToResearchStation. Its
            // MainCanvasGroup is a CanvasGroup added to the window's container in this same
            // callback.
            Add(Child(tradeOutpost.ContainerGameObject, "Upgrade", typeof(Button)), typeof(TradeOutpostActionOperationView), c =>
            {
                ((ActionOperationView)c).ActionType = ActionType.UpgradeEmissaryToResearchStation;
                ((TradeOutpostActionOperationView)c).MainCanvasGroup = tradeOutpost.ContainerGameObject.AddComponent<CanvasGroup>();
            });
            // The fight window and the turn stage view point at each other.
            var fight = (CloseAreaFightView)Window(windows, "CloseArea", ModalWindowType.CloseArea, typeof(CloseAreaFightView), w =>
            {
                var view = (CloseAreaFightView)w;
                // Player1 to Player4 are built, each with PlayerId equal to its number.
                view.Players = Enumerable.Range(1, 4).Select(id => (CloseAreaPlayerView)Add(Child(w.gameObject, "Player" + id), typeof(CloseAreaPlayerView), c => ((CloseAreaPlayerView)c).PlayerId = id)).ToList();
                // The turn stage view goes on the HUD's TurnStage object and is given this fight
                // view in the same step, so both references are in place before Window returns.
                view.turnStageWindow = (TurnStageView)Add(turnStage, typeof(TurnStageView), c => ((TurnStageView)c).fightViewWindow = view);
                // goContinueButton is not assigned here; it is hidden as soon as the turn stage
                // view exists.
                view.turnStageWindow.goContinueButton.SetActive(false);
            });
            // The Animator is added after the view, with no values.
            fight.gameObject.AddComponent<Animator>();
            // The fight's sub-views, containers and buttons are not assigned in this table; all of
            // them, the four players included, start hidden.
            Hide(new[] { fight.PlanetaryView.gameObject, fight.NebulaView.gameObject, fight.OuterSpaceView.gameObject, fight.Container, fight.ButtonForceHideWindow, fight.ButtonContinueGameObject }
                .Concat(fight.Players.Select(p => p.gameObject)).ToArray());
            var minerals = (CollectedMineralsModalWindow)Window(windows, "CollectingMinerals", ModalWindowType.CollectingMinerals, typeof(CollectedMineralsModalWindow));
            var mineralButton = Engine.Prefab("MineralButton", typeof(Image), typeof(Button));
            // The mineral button's Button tints its own Image, and this one prefab is the
            // CollectBigMinerals template.
            mineralButton.GetComponent<Button>().targetGraphic = mineralButton.GetComponent<Image>();
            Window(windows, "CollectBigMinerals", ModalWindowType.CollectBigMinerals, typeof(CollectBigMineralsModalWindowView), w =>
                ((CollectBigMineralsModalWindowView)w).buttonPrefab = mineralButton.GetComponent<RectTransform>());
            Window(windows, "IngameMenu", ModalWindowType.IngameMenu, typeof(IngameMenuModalWindowView));
            Window(windows, "GameOver", ModalWindowType.EndgameDialog, typeof(GameOverModalWindowView));
            Window(windows, "MissionEnd", ModalWindowType.MissionEnd, typeof(MissionEndModalWindowView));
            Window(windows, "CampaignEnd", ModalWindowType.CampaignEnd, typeof(ModalWindowView));
            // The scoreboard opens from the players' strip and closes from its own button.
            var scoreboard = Window(windows, "Scoreboard", ModalWindowType.Scoreboard, typeof(ModalWindowView));
            Child(scoreboard.ContainerGameObject, "Close", typeof(Button)).GetComponent<Button>().onClick.AddListener(scoreboard.Hide);
            // The mission's checklist: a row an objective, its tick second and its name third.
            var objectives = Add(Child(hud, "Objectives"), typeof(ModalWindowTutorialUI), c =>
            {
                var row = Engine.Prefab("ObjectiveRow");
                Child(row, "Frame", typeof(Image));
                // The tick's Image is disabled rather than its object hidden, so all of the row's
                // objects stay active while the tick is not drawn.
                Child(row, "Tick", typeof(Image)).GetComponent<Image>().enabled = false;
                Child(row, "Name", typeof(Text));
                ((ModalWindowTutorialUI)c).buttonPrefab = row;
            });
            Window(windows, "TapAndHold", ModalWindowType.TapAndHold, typeof(TapAndHoldModalWindow));
            Window(windows, "PlayerDisconnect", ModalWindowType.PlayerDisconnect, typeof(PlayerDisconnectedModalWindowView));
            Window(windows, "RevertMoves", ModalWindowType.RevertMoves, typeof(RevertMovesModalWindowView), w =>
            {
                // One button for each number of rounds to take back.
                ((RevertMovesModalWindowView)w).RevertRoundButtons = Parts<Button>(w.gameObject, "Revert", 3).ToArray();
                ((RevertMovesModalWindowView)w).RevertRoundCounts = new[] { 1, 2, 3 };
            });
            // The rewind manager's button is its own child, RewindButton.
            Add(Child(hud, "Rewind"), typeof(ButtonRewindManager), c => ((ButtonRewindManager)c).RewindButton = Child(c.gameObject, "RewindButton", typeof(Button)));

            var tileStack = (TileStackView)Add(Child(hud, "TileStack"), typeof(TileStackView), c =>
            {
                var view = (TileStackView)c;
                view.Container = Child(c.gameObject, "Container", typeof(CanvasGroup));
                // The Front and Back previews get full tile art with no side, so TileArt sets none
                // of their feature flags.
                view.tileEditorControllerFront = TileArt(Child(view.Container, "Front"), null).gameObject;
                view.tileEditorControllerBack = TileArt(Child(view.Container, "Back"), null).gameObject;
                // This is already set, since the actions loop ran above.
                view.emissaryActionOperationView = emissaryAction;
            });
            // Debug helpers: context-menu rewinds, key C copying the front preview's art to the back,
            // a collider that names itself when clicked.
            Add(new GameObject("Debug", typeof(Debugs.DebugCommands), typeof(BoxCollider2D), typeof(TestColliderClick)), typeof(CloneTester), c =>
            {
                ((CloneTester)c).tileBase = tileStack.tileEditorControllerFront.GetComponent<TileEditorController>();
                ((CloneTester)c).tileDuplicate = tileStack.tileEditorControllerBack.GetComponent<TileEditorController>();
            });
            // (int)side indexes this array, so FIRST and SECOUND must convert to 0 and 1 in this
            // order. Each preview knows both stacks' RectTransforms and the shared tile stack
            // view.
            var stacks = new[] { Child(hud, "StackFIRST", typeof(Button)), Child(hud, "StackSECOUND", typeof(Button)) };
            foreach (var side in new[] { TileStackSide.FIRST, TileStackSide.SECOUND })
            {
                var stackSide = side;
                Add(stacks[(int)side], typeof(StackPreviewView), c =>
                {
                    var view = (StackPreviewView)c;
                    view.tileEditorController = TileArt(Child(c.gameObject, "TileArt"), null);
                    view.SideStack = stackSide;
                    view.TileStackView = tileStack;
                    view.FirstStackRectTransform = stacks[0].GetComponent<RectTransform>();
                    view.SecondStackRectTransform = stacks[1].GetComponent<RectTransform>();
                    view.DebugStackCount = Child(c.gameObject, "DebugStackCount", typeof(Text));
                    // The debug count text exists but starts hidden.
                    view.DebugStackCount.SetActive(false);
                });
            }
            var turnViews = new List<PlayerTurnView>();
            var playerTurns = Child(hud, "PlayerTurns", typeof(Button));
            // The strip's click calls the scoreboard's Show directly, just as the Close button
            // calls Hide.
            playerTurns.GetComponent<Button>().onClick.AddListener(scoreboard.Show);
            for (var playerId = 1; playerId <= 4; playerId++)
            {
                // A for variable is shared by all iterations, so each callback captures its own
                // copy of the id, from 1 to 4.
                var id = playerId;
                // A player's chat bubble holds its phrase in its third part.
                var turnView = (PlayerTurnView)Add(Child(playerTurns, "Player" + playerId), typeof(PlayerTurnView), c =>
                {
                    ((PlayerTurnView)c).PlayerId = id;
                    ((PlayerTurnView)c).chatObj = Child(c.gameObject, "Chat");
                    Child(((PlayerTurnView)c).chatObj, "Bubble", typeof(Image));
                    Child(((PlayerTurnView)c).chatObj, "Tail", typeof(Image));
                    Child(((PlayerTurnView)c).chatObj, "Phrase", typeof(Text));
                });
                // SelectiveObject and HumanPlayerObject are not set here; they and the chat object
                // start hidden.
                Hide(turnView.SelectiveObject, turnView.HumanPlayerObject, turnView.chatObj);
                turnViews.Add(turnView);
            }
            // The quick chat of a challenge game.
            Add(Child(hud, "QuickChat"), typeof(ChatView), c => ((ChatView)c).turnViews = turnViews.ToArray());
            foreach (var resource in new[] { ResourcesType.Emissary, ResourcesType.ResearchStation, ResourcesType.SpaceStation })
            {
                var type = resource;
                // Each view is named from its resource, e.g. ResourcesEmissary, and told its type.
                Add(Child(hud, "Resources" + resource), typeof(ResourcesView), c => ((ResourcesView)c).type = type);
            }
            Child(hud, "Minerals", typeof(MineralCountView));
            Child(hud, "TurnStatus", typeof(TurnStatusView));
            Add(Child(hud, "History"), typeof(ActionsHistoryView), c =>
            {
                ((ActionsHistoryView)c).mineralsWindow = minerals;
                ((ActionsHistoryView)c).buttonPrefab = Engine.Prefab("HistoryButton", typeof(EventTrigger));
                // The minerals window reaches both the history view and its button prefab, which
                // carries an EventTrigger and ActionHistoryButton.
                Add(((ActionsHistoryView)c).buttonPrefab, typeof(ActionHistoryButton), b => ((ActionHistoryButton)b).mineralsWindow = minerals);
            });
            // The guided first mission points at the stacks, the players, the turn stage and the
            // checklist.
            Add(Child(hud, "Tutorial"), typeof(UI.Campaign.TutorialViewControllerMission0), c =>
            {
                var tutorial = (UI.Campaign.TutorialViewControllerMission0)c;
                tutorial.StackToSelect = stacks[0];
                tutorial.TheOtherStack = stacks[1];
                tutorial.PlayerTurns = playerTurns;
                tutorial.TurnStagePanel = turnStage;
                tutorial.TutorialObjectives = ((ModalWindowTutorialUI)objectives).menuContainer;
                // Its prompts, pictures and the "tap to continue" button over the screen, each
                // under its element id.
                foreach (var id in new[] { 0, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 25, 26, 27, 28 })
                {
                    TutorialItem(c.gameObject, id, typeof(Text)).GetComponent<Text>().text = Translate.GetTranslate("TUTORIAL_0_" + id);
                }
                // Thirteen image items are made, ids 10001 to 10013.
                for (var id = 10001; id <= 10013; id++)
                {
                    TutorialItem(c.gameObject, id, typeof(Image));
                }
                // The button's click calls the tutorial's Tapped.
                TutorialItem(c.gameObject, 1000000, typeof(Button)).GetComponent<Button>().onClick.AddListener(tutorial.Tapped);
            });
            var confirmation = Child(hud, "ResourcePlacementConfirmation");
            // The confirmation view's Container is a child of the same object.
            Add(confirmation, typeof(ResourcePlacementConfirmationView), c => ((ResourcePlacementConfirmationView)c).Container = Child(confirmation, "Container"));
            // The scoreboard sits on the game-over panel itself, so it listens from the start; its
            // first child is the panel's container, which it shows at the end of the game.
            var gameOver = Panel(panels, "GameOver", PanelType.GameOver, null, p => p.ContainerGameObject = Child(p.gameObject, "ContainerGameObject"));
            Add(gameOver.gameObject, typeof(FinalScoreView), c =>
            {
                var view = (FinalScoreView)c;
                // The row template comes from BuildFinalScoreRow, and the grid is a
                // VerticalLayoutGroup inside the container.
                view.PrefabItemTransform = BuildFinalScoreRow().transform;
                view.WindowContainerTransform = gameOver.ContainerGameObject;
                view.Grid = Child(gameOver.ContainerGameObject, "Grid", typeof(VerticalLayoutGroup)).GetComponent<VerticalLayoutGroup>();
                view.GridTransform = view.Grid.transform;
                view.restartBtn = Child(gameOver.ContainerGameObject, "Restart", typeof(Button));
            });
        }

        /// <summary>
        /// A row of the final scoreboard, as its prefab holds it: child 0 is the frame whose first
        /// child is the highlighted background.
        /// </summary>
        private static GameObject BuildFinalScoreRow()
        {
            // The row root holds a CanvasGroup, and the Frame child and Background grandchild are
            // built before the item view.
            var row = Engine.Prefab("FinalScoreRow", typeof(CanvasGroup));
            Child(Child(row, "Frame"), "Background", typeof(Image));
            // FinalScorePlayerItemView is added with plain AddComponent, so this table gives it no
            // values.
            row.AddComponent<FinalScorePlayerItemView>();
            return row;
        }

        /// <summary>
        /// The board: its view with the cell prefab, the drag manager, and a view for each side of
        /// every tile of the decks.
        /// </summary>
        private static void BuildBoard()
        {
            var board = new GameObject("Board");
            Add(board, typeof(BoardView), c =>
            {
                var view = (BoardView)c;
                // There are two grid templates: one at (0.5, 0, 0), the other at (0.5, 0.45, 0)
                // turned 180 degrees about z.
                view.GridCellTemplate = new List<GridTemplate>
                {
                    new GridTemplate { Position = new Vector3(0.5f, 0f, 0f) },
                    new GridTemplate { Position = new Vector3(0.5f, 0.45f, 0f), Rotation = new Vector3(0f, 0f, 180f) }
                };
                // The cell prefab is built around the ExmitterAnimation prefab, which each cell
                // view then refers to.
                view.CellPrefab = BuildCell(Engine.Prefab("ExmitterAnimation")).transform;
                view.TeleportAnim = Engine.Prefab("TeleportAnimation").transform;
                view.CloseAreaPlayerSymbol = Engine.Prefab("CloseAreaPlayerSymbol").AddComponent<ResourceBackgroundShapeView>();
            });
            // BoardDragManager goes on the board object after BoardView, with no values.
            board.AddComponent<BoardDragManager>();
            var tiles = Child(board, "Tiles");
            // This needs the GameConfiguration made by BuildServices; if called before it,
            // FindObjectOfType finds none and this line throws.
            foreach (var config in UnityEngine.Object.FindObjectOfType<GameConfiguration>().DecksConfiguration)
            {
                // Each deck is read from its configuration's CvsFile and Key, and every side of
                // every tile gets its own view, so ten tiles of two sides each give twenty views.
                foreach (var side in new Deck(config.CvsFile, config.Key, null).Tiles.SelectMany(t => t.Sides))
                {
                    BuildTileView(tiles, side);
                }
            }
        }

        /// <summary>
        /// A cell of the board grid, as its prefab holds it: the slots an emissary can stand on
        /// (each slot's grandparent holds the slots' view), the mineral markers, and the canvas
        /// with the rotate button and the score texts. What a cell shows only on demand starts
        /// hidden.
        /// </summary>
        private static GameObject BuildCell(GameObject exmitterAnimation)
        {
            // The cell root carries a SpriteRenderer and GridCellView; the canvas, previews and
            // markers are its children.
            var cell = Engine.Prefab("Cell", typeof(SpriteRenderer));
            Add(cell, typeof(GridCellView), c =>
            {
                var view = (GridCellView)c;
                view.Canvas = Child(cell, "Canvas");
                view.RotateButton = Child(view.Canvas, "Rotate Button", typeof(Button));
                view.DebugText = Child(view.Canvas, "DebugText", typeof(Text)).GetComponent<Text>();
                // Eight score texts are made, Score0 to Score7.
                view.ScoresTextList = Parts<Text>(view.Canvas, "Score", 8);
                view.TileSlotPreview = Child(cell, "TileSlotPreview");
                view.exmitterAnimation = exmitterAnimation;
                view.MineralPreview = (MineralPreviewView)Add(Child(cell, "MineralPreview"), typeof(MineralPreviewView), m =>
                {
                    var minerals = (MineralPreviewView)m;
                    minerals.GridCellView = view;
                    // Three groups of four mineral markers are made, e.g. TopMineral0 to
                    // TopMineral3, all starting hidden.
                    minerals.TopMinerals = Hidden(m.gameObject, "TopMineral", 4);
                    minerals.RightMinerals = Hidden(m.gameObject, "RightMineral", 4);
                    minerals.LeftMinerals = Hidden(m.gameObject, "LeftMineral", 4);
                });
                view.PreviewResources = (ResourcePreviewView)Add(Child(cell, "PreviewResources"), typeof(ResourcePreviewView), r =>
                {
                    var resources = (ResourcePreviewView)r;
                    var slots = Child(r.gameObject, "Slots");
                    resources.GridCellView = view;
                    // Three resource sprites are made, ResourceSprite0 to ResourceSprite2.
                    resources.ResourcesSprite = Parts<SpriteRenderer>(r.gameObject, "ResourceSprite", 3);
                    // Seven slots are made in this order, each named after its type, e.g.
                    // SlotTopLeft, and told its type and the preview it belongs to.
                    resources.SlotsTile = new[] { TileSlotType.TopLeft, TileSlotType.TopRight, TileSlotType.Bottom, TileSlotType.Center, TileSlotType.Top, TileSlotType.Left, TileSlotType.Right }
                        .Select(slot => (ResourceSlotView)Add(Child(slots, "Slot" + slot), typeof(ResourceSlotView), s =>
                        {
                            ((ResourceSlotView)s).TileSlotType = slot;
                            ((ResourceSlotView)s).ResourcePreviewView = resources;
                        })).ToList();
                    foreach (var slot in resources.SlotsTile)
                    {
                        // Neither object is assigned in this table; both start hidden in every
                        // slot.
                        slot.BackgroundShapeManager.gameObject.SetActive(false);
                        slot.PoitnerView.gameObject.SetActive(false);
                    }
                });
            });
            var cellView = cell.GetComponent<GridCellView>();
            // These are hidden after Add returns, because the fields are only filled inside its
            // callback; all eight score texts start hidden too.
            Hide(new[] { cellView.Canvas, cellView.RotateButton, cellView.TileSlotPreview }.Concat(cellView.ScoresTextList.Select(t => t.gameObject)).ToArray());
            return cell;
        }

        /// <summary>
        /// One element of the guided mission, hidden until its id is shown.
        /// </summary>
        private static GameObject TutorialItem(GameObject parent, int id, Type part)
        {
            // The item is named Item plus its id, e.g. Item10001. Its Container is not set here,
            // and the part component is added to that container.
            var item = (UI.Campaign.TutorialInfoItem)Add(Child(parent, "Item" + id), typeof(UI.Campaign.TutorialInfoItem), c => ((UI.Campaign.TutorialInfoItem)c).ElementId = id);
            item.Container.AddComponent(part);
            item.Container.SetActive(false);
            // The container, not the item, is returned, so callers fetch the Text, Image or Button
            // straight from it.
            return item.Container;
        }

        /// <summary>
        /// Objects that a view shows only on demand start hidden.
        /// </summary>
        private static void Hide(params GameObject[] objects)
        {
            foreach (var hidden in objects)
            {
                hidden.SetActive(false);
            }
        }

        /// <summary>
        /// Numbered children of one object that start hidden.
        /// </summary>
        private static List<GameObject> Hidden(GameObject parent, string name, int count)
        {
            // Hidden(m, "TopMineral", 4) gives TopMineral0 to TopMineral3, deactivated and in
            // order.
            var parts = Parts<Transform>(parent, name, count).Select(t => t.gameObject).ToList();
            Hide(parts.ToArray());
            return parts;
        }

        /// <summary>
        /// The view of one tile side: child 0 takes taps, child 1 is its placeholder art, named by
        /// the side's key, and child 2 holds the tile's art elements.
        /// </summary>
        private static void BuildTileView(GameObject parent, TileSide side)
        {
            // The tile is named by the side's key, so Find reaches it as Board/Tiles/ followed by
            // that key.
            var tile = Child(parent, side.Key);
            var collider = Child(tile, "Collider", typeof(BoxCollider2D));
            var art = Child(tile, "Art", typeof(SpriteRenderer));
            // The art's sprite is a new Sprite named by the key.
            art.GetComponent<SpriteRenderer>().sprite = new Sprite { name = side.Key };
            // This is full tile art with this side, so TileArt sets the feature flags from it.
            TileArt(Child(tile, "TileEditor"), side);
            Add(tile, typeof(TileView), c =>
            {
                var view = (TileView)c;
                view.key = side.Key;
                // A tile goes back to the deck it was dealt from.
                view.DeckParent = parent.transform;
                view.SlotCollider2D = collider.GetComponent<BoxCollider2D>();
                view.SpriteRenderer = art.GetComponent<SpriteRenderer>();
                view.currSide = side.Side;
                view.BorderBlink = (TileBorderBlinkView)Add(Child(tile, "BorderBlink"), typeof(TileBorderBlinkView), b =>
                {
                    var blink = (TileBorderBlinkView)b;
                    blink.ParticleEffects = Parts<ParticleSystem>(b.gameObject, "Particle", 3);
                    // The three border sides of the triangle, each swept from corner to corner.
                    var top = new Vector3(0, 0.5f, 0);
                    var left = new Vector3(-0.5f, -0.3f, 0);
                    var right = new Vector3(0.5f, -0.3f, 0);
                    blink.Ranges = new List<BorderBlinkRange>
                    {
                        new BorderBlinkRange { FromVector = left, ToVector = top },
                        new BorderBlinkRange { FromVector = top, ToVector = right },
                        new BorderBlinkRange { FromVector = right, ToVector = left }
                    };
                    // RandomTimeRange spans 5 to 10.
                    blink.RandomTimeRange = new Vector2(5f, 10f);
                });
            });
            // TileDragItem is added last, with no values.
            tile.AddComponent<TileDragItem>();
        }

        /// <summary>
        /// The places of a tile where its buildings may stand.
        /// </summary>
        private static readonly TileElementAreaType[] Places =
        {
            TileElementAreaType.CENTER, TileElementAreaType.BOTTOM, TileElementAreaType.TOP_LEFT, TileElementAreaType.TOP_RIGHT,
            TileElementAreaType.TOP, TileElementAreaType.LEFT, TileElementAreaType.RIGHT
        };

        /// <summary>
        /// The parts of a tile's art that its editor switches, each kind in each of its places.
        /// </summary>
        private static readonly (TileElementType, TileElementAreaType[])[] TileParts =
        {
            (TileElementType.NEBULA, new[] { TileElementAreaType.CENTER, TileElementAreaType.LEFT, TileElementAreaType.RIGHT, TileElementAreaType.TOP }),
            (TileElementType.NEBULA_DETAILS, new[] { TileElementAreaType.TOP_LEFT, TileElementAreaType.TOP_RIGHT, TileElementAreaType.BOTTOM, TileElementAreaType.TOP, TileElementAreaType.LEFT, TileElementAreaType.RIGHT }),
            (TileElementType.GAS, new[] { TileElementAreaType.LEFT, TileElementAreaType.RIGHT, TileElementAreaType.TOP }),
            (TileElementType.CONNECTION, new[] { TileElementAreaType.TOP_RIGHT, TileElementAreaType.TOP_LEFT, TileElementAreaType.BOTTOM }),
            (TileElementType.CONNECTION_PLANET, new[] { TileElementAreaType.LEFT, TileElementAreaType.RIGHT, TileElementAreaType.TOP }),
            (TileElementType.PLANET, new[] { TileElementAreaType.CENTER }),
            (TileElementType.PLANET_MINI, new[] { TileElementAreaType.LEFT, TileElementAreaType.RIGHT, TileElementAreaType.TOP }),
            (TileElementType.EXMITTER, Places),
            (TileElementType.TRADE_OUTPOST, Places),
            (TileElementType.TELEPORT, Places),
            (TileElementType.EXTRACTOR, Places),
            (TileElementType.WORMHOLE, Places),
            (TileElementType.SUN, new[] { TileElementAreaType.CENTER }),
            (TileElementType.CRYSTAL, new[] { TileElementAreaType.LEFT, TileElementAreaType.RIGHT, TileElementAreaType.TOP, TileElementAreaType.CENTER })
        };

        /// <summary>
        /// A tile's art: its editor with every part, hidden, and the editor controller whose flags
        /// the tile side's features set, as the art of each tile is drawn; a preview has no side.
        /// </summary>
        private static TileEditorController TileArt(GameObject editor, TileSide side)
        {
            // The editor object gets TileEditor, ShufflerDifferential and finally
            // TileEditorController, plus one TileElement child per kind and place. That is
            // 4+6+3+3+3+1+3 for the first seven kinds, 5×7 for the five kinds using Places, then
            // 1+4 for SUN and CRYSTAL: 63 in all.
            editor.AddComponent<TileEditor>();
            var looks = editor.AddComponent<ShufflerDifferential>();
            foreach (var part in TileParts)
            {
                foreach (var area in part.Item2)
                {
                    // Children are named kind then place, e.g. NEBULA CENTER, and each has a
                    // Container and an Animation child, both hidden.
                    Add(Child(editor, part.Item1 + " " + area), typeof(TileElement), c =>
                    {
                        var element = (TileElement)c;
                        element.Type = part.Item1;
                        element.Area = area;
                        element.Container = Child(c.gameObject, "Container");
                        if (part.Item1 == TileElementType.CRYSTAL)
                        {
                            // A crystal's art is recoloured with the mineral it yields.
                            Child(element.Container, "Art", typeof(SpriteRenderer));
                        }
                        if (part.Item1 == TileElementType.PLANET_MINI)
                        {
                            // Each small planet shows one of three looks, none the same as another's.
                            Add(element.Container, typeof(Shuffler), s => ((Shuffler)s).inTileDiversityCheck = true);
                            // Look0 to Look2 sit under the mini planet's container.
                            Parts<Transform>(element.Container, "Look", 3);
                        }
                        element.AnimationContainer = Child(c.gameObject, "Animation");
                        Hide(element.Container, element.AnimationContainer);
                    });
                }
            }
            // true includes inactive children. Every container was just hidden, so without it the
            // three mini-planet Shufflers would be missed.
            looks.shufflersList = editor.GetComponentsInChildren<Shuffler>(true).ToList();
            return (TileEditorController)Add(editor, typeof(TileEditorController), c =>
            {
                var art = (TileEditorController)c;
                art.tileEditor = editor.GetComponent<TileEditor>();
                // Previews pass no side and keep every flag at its default; only tileEditor is
                // set.
                if (side == null)
                {
                    return;
                }
                // Exactly one planet flag means one big centre planet; zero, two or three flags
                // use small planets instead. FirstPlanet alone sets planetCenter only, while
                // FirstPlanet with ThirdPlanet sets miniPlanetTop and miniPlanetLeft.
                var oneBigPlanet = new[] { side.FirstPlanet, side.SecoundPlanet, side.ThirdPlanet }.Count(p => p) == 1;
                art.planetCenter = oneBigPlanet;
                art.miniPlanetTop = side.FirstPlanet && !oneBigPlanet;
                art.miniPlanetRight = side.SecoundPlanet && !oneBigPlanet;
                art.miniPlanetLeft = side.ThirdPlanet && !oneBigPlanet;
                art.planetConnectionTop = side.TopConnection;
                art.planetConnectionLeft = side.LeftConnection;
                art.planetConnectionRight = side.RightConnection;
                // The bottom connection comes from ConnectionLeftRight.
                art.connectionBottom = side.ConnectionLeftRight;
                art.connectionTopLeft = side.ConnectionTopleft;
                art.connectionTopRight = side.ConnectionTopRight;
                art.nebulaCenter = side.NebulaCentral;
                art.nebulaTop = side.TopNebula;
                art.nebulaLeft = side.LeftNebula;
                art.nebulaRight = side.RightNebula;
                art.gasTop = side.TopGas;
                art.gasLeft = side.LeftGas;
                art.gasRight = side.RightGas;
                art.teleportCenter = side.Teleport;
                art.exmitterCenter = side.Exmiter;
                art.tradeOutpostCenter = side.TradeOutpost;
                art.extractorCenter = side.TrianExtractor;
                art.wormholeCenter = side.Wormhole;
                art.sunCenter = side.Sun;
                art.crystalCenter = side.Crystal;
            });
        }

        /// <summary>
        /// The addon manager with its placeholder emissary art, indexed by player id and level.
        /// </summary>
        private static void BuildAddons()
        {
            // Both scenes build the addon manager, each time with 21 new sprites and 22 items.
            Add(new GameObject("AddonManager"), typeof(AddonManager), c =>
            {
                var addons = (AddonManager)c;
                // Seven sprites each are made for the emissary background, foreground and icon,
                // named Sprite0 to Sprite6.
                addons.emissaryBackground = Art<Sprite>(7);
                addons.emissaryForeground = Art<Sprite>(7);
                addons.emissaryIcon = Art<Sprite>(7);
                // Every id in Addons becomes a default item with an icon sprite of the same name.
                // An id containing background makes a Background item, so of the 22 ids one is a
                // background and 21 are avatars.
                addons.Items = Addons.Select(id => new AddonItem { Id = id, Type = id.Contains("background") ? AddonType.Background : AddonType.Avatar, IconSprite = new Sprite { name = id }, IsDefault = true }).ToList();
            });
        }

        /// <summary>
        /// The objects every scene holds: settings, sound and the coroutine runner.
        /// </summary>
        private static void BuildServices()
        {
            // GameConfiguration comes first; BuildBoard later finds it by type.
            new GameObject("GameConfiguration", typeof(GameConfiguration));
            Add(new GameObject("SoundManager"), typeof(SoundManager), c =>
                ((SoundManager)c).Sounds = Art<AudioClip>(Enum.GetValues(typeof(SoundType)).Length).ToList());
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
            // This is kept so the mission brief window can be given it as launchView.
            var launching = (LaunchingGameModalWindowView)Window(windows, "LaunchingGame", ModalWindowType.LaunchingGame, typeof(LaunchingGameModalWindowView));
            Window(windows, "RefreshingBoard", ModalWindowType.RefreshingBoard, typeof(ModalWindowView));
            // Briefs cover missions 0 to 9. Mission 3, for instance, gets the title key
            // MISSION_3_TITLE and a single page with key MISSION_3_BRIEF_1 and sprite Brief3_1.
            Window(windows, "MissionBrief", ModalWindowType.MissionBrief, typeof(TutorialMissionBriefModalWindowView), w =>
            {
                // Each mission's brief: its title and pages, by translation key; the first mission
                // has two pages.
                ((TutorialMissionBriefModalWindowView)w).launchView = launching;
                ((TutorialMissionBriefModalWindowView)w).MissionsBriefsList = Enumerable.Range(0, 10).Select(mission => new TutorialMissionBriefCollection
                {
                    MissionTitle = "MISSION_" + mission + "_TITLE",
                    MissionBriefItems = Enumerable.Range(1, mission == 0 ? 2 : 1)
                        .Select(page => new TutorialMissionBriefItem { BriefItemDescription = "MISSION_" + mission + "_BRIEF_" + page, BriefItemSprite = new Sprite { name = "Brief" + mission + "_" + page } })
                        .ToArray()
                }).ToArray();
            });
            Window(windows, "SoundSettings", ModalWindowType.SoundSettings, typeof(SoundSettingsMenuModalWindowView));
        }

        /// <summary>
        /// The canvas with the scene's UI manager, its panel and window managers, and the fade.
        /// </summary>
        private static GameObject BuildUi(Type uiManager)
        {
            // All managers share the one UI root, with the scene's own manager type first:
            // UIMenuManager for Menu, UIGameManager for Game.
            var ui = new GameObject("UI", uiManager, typeof(PanelsManager), typeof(ModalWindowsManager), typeof(UIManagersHolder), typeof(MainWindowView), typeof(PlaySound), typeof(UIButtonManager));
            var fade = Child(ui, "Fade", typeof(Image));
            // The fade is found by its FadeUI tag. Its Image starts disabled, so it is not drawn
            // and Show lists no image for it.
            fade.tag = "FadeUI";
            fade.GetComponent<Image>().enabled = false;
            return ui;
        }

        private static PanelView Panel(GameObject parent, string name, PanelType type, Type view = null, Action<PanelView> inspector = null)
        {
            // view defaults to PanelView. PanelType is set before the inspector callback, so the
            // callback can rely on it. The container is hidden after Add returns, so
            // ContainerGameObject must be filled by then.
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
            // This works as Panel does, except that a view type is required and the type goes to
            // WindowType.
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
            // Callers read fields the callback assigns right after this returns, as
            // Hide(store.btnStore) does, so the callback must have run by then.
            return Engine.AddComponent(target, type, inspector);
        }

        private static T[] Art<T>(int count) where T : UnityEngine.Object, new()
        {
            // Art<Sprite>(4) gives four new sprites named Sprite0 to Sprite3; a count of 0 gives
            // an empty array.
            var art = new T[count];
            for (var i = 0; i < count; i++)
            {
                art[i] = new T { name = typeof(T).Name + i };
            }
            return art;
        }

        /// <summary>
        /// The buttons of a picker, each with the image the picker fills.
        /// </summary>
        private static List<Button> PickerButtons(GameObject picker, int count, Action<GameObject> image)
        {
            var buttons = Parts<Button>(picker, "Button", count);
            // Each button's image is built by the callback before all the buttons are hidden.
            buttons.ForEach(b => image(b.gameObject));
            // The picker shows the buttons it fills.
            Hide(buttons.Select(b => b.gameObject).ToArray());
            return buttons;
        }

        /// <summary>
        /// Numbered children of one object, each holding the given component.
        /// </summary>
        private static List<T> Parts<T>(GameObject parent, string name, int count) where T : Component
        {
            // Numbering starts at 0: Parts<Button>(grid, "Mode", 4) makes Mode0 to Mode3, each
            // with T added, and returns them in order.
            return Enumerable.Range(0, count).Select(i => Child(parent, name + i, typeof(T)).GetComponent<T>()).ToList();
        }

        private static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var child = new GameObject(name);
            // false keeps the child's local position, rotation and scale as they are, instead of
            // adjusting them to hold its world placement.
            child.transform.SetParent(parent.transform, false);
            foreach (var type in components)
            {
                // Components are added in the order given.
                child.AddComponent(type);
            }
            return child;
        }
    }
}
