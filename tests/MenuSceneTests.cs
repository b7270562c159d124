using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class MenuSceneTests
    {
        [Fact]
        public void MenuSceneStartsWithTheMainMenuPanelShown()
        {
            Program.Start();

            Assert.Equal(Scenes.MENU, SceneManager.GetActiveScene().name);
            Assert.Equal(PanelType.MainMenu, Object.FindObjectOfType<PanelsManager>().GetCurrentPanelType());
            Assert.Equal(1f, Program.Find("UI/Panels/MainMenu").GetComponent<PanelView>().CanvasGroup.alpha);
            Assert.True(Program.Find("UI/Panels/MainMenu/ContainerGameObject").activeInHierarchy);
        }
    }
}
