using System;
using UnityEngine;
using UnityEngine.Standin;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// What the game's scene files would hold: each scene's root objects, their components, the
    /// inspector values the scripts cannot run without, and what the scene wires to its buttons.
    /// Other inspector data comes from the stand-in's rules for a complete scene.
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
            var ui = BuildUi(typeof(UIMenuManager));

            var mainMenu = Panel(ui, "MainMenu", PanelType.MainMenu);
            var menu = mainMenu.ContainerGameObject.AddComponent<MainWindowView>();
            Button(mainMenu.ContainerGameObject, "Campaign", menu.SwitchToCampaign);
            Button(mainMenu.ContainerGameObject, "LocalGame", menu.SwitchToPlayerSelect);
            Button(mainMenu.ContainerGameObject, "OnlineGame", menu.SwitchToNetworkGameTypeChose);
        }

        private static void BuildGame()
        {
            BuildServices();
            var ui = BuildUi(typeof(UIGameManager));
            Panel(ui, "GamePlay", PanelType.GamePlay);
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
        /// The canvas with the scene's UI manager, its panel and window managers, and the fade.
        /// </summary>
        private static GameObject BuildUi(Type uiManager)
        {
            var ui = new GameObject("UI", uiManager, typeof(PanelsManager), typeof(ModalWindowsManager), typeof(UIManagersHolder));
            var fade = Child(ui, "Fade", typeof(Image));
            fade.tag = "FadeUI";
            fade.GetComponent<Image>().enabled = false;
            return ui;
        }

        private static PanelView Panel(GameObject parent, string name, PanelType type, Type view = null)
        {
            var panel = (PanelView)Child(parent, name).AddComponent(view ?? typeof(PanelView));
            panel.PanelType = type;
            panel.ContainerGameObject.SetActive(false);
            return panel;
        }

        private static Button Button(GameObject parent, string name, Action onClick)
        {
            var button = Child(parent, name, typeof(Button)).GetComponent<Button>();
            button.onClick.AddListener(() => onClick());
            Child(button.gameObject, "Text", typeof(Text)).GetComponent<Text>().text = name;
            return button;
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
