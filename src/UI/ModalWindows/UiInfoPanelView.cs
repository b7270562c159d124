/*
 * Turns its listed info elements on or off together through SetInfoVisibility, and makes its first
 * child active when it starts.
 */
namespace UI.ModalWindows
{
    using UnityEngine;

    public class UiInfoPanelView : MonoBehaviour
    {
        #region Fields
        public GameObject[] goInfoElements;
        private bool visible = false;
        #endregion


        #region MonoBehaviour

        private void Start()
        {
            // Needs a child at index 0; Start throws if the object has no children.
            this.transform.GetChild(0).gameObject.SetActive(true);
        }
        
        #endregion


        #region Public

        public void SetInfoVisibility(bool val)
        {
            visible = val;
            foreach (GameObject go in goInfoElements)
            {
                go.SetActive(visible);
            }

        }
        #endregion

    }
}
