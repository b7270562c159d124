/*
 * A tooltip that follows the mouse. Show sets the text, grows the background for longer strings
 * and activates the container. While it is visible, FixedUpdate places the container at the mouse
 * position mapped into the canvas, with an offset that flips near the right and bottom edges.
 * Start sets a static instance for other code to reach it.
 */
namespace UI.ModalWindows
{
    using UnityEngine;
    using UnityEngine.UI;
    using Prime31.MessageKit;


    public class ModalWindowTooltip : MonoBehaviour
    {
        public Text myTxt;
        public RectTransform background;
        public RectTransform myCanvas;
        public RectTransform container;
        public static ModalWindowTooltip instance;

        Vector3 mouseOffset;
        bool isVisible;

        float mouseXPercentage, mouseYPercentage;


        void Start()
        {
            mouseOffset = new Vector3(100,-20,0);
            isVisible = false;
            instance = this;
        }

        

        public void Show(string t)
        {
            isVisible = true;
             
            // Integer division truncates before CeilToInt, so each full 15 characters adds 18
            // units of height. For example, 40 characters give 2 extra rows.
            int times =  Mathf.CeilToInt(t.Length/15);

            background.sizeDelta = new Vector2(167.2f, 27.5f) + new Vector2(0, 18*times);

            myTxt.text = t;
            container.gameObject.SetActive(true);
        }

        public void Hide()
        {
           
            isVisible = false;
            container.gameObject.SetActive(false);
        }

        void FixedUpdate()
        {
            if (isVisible)
            {
                mouseXPercentage = Input.mousePosition.x / Screen.width;
                mouseYPercentage = Input.mousePosition.y / Screen.height;
                
                if (mouseXPercentage > 0.8)
                {
                    mouseOffset = new Vector3(-100, 20, 0);
                }
                else
                {
                    mouseOffset = new Vector3(100,20,0);
                }

                if (mouseYPercentage < 0.05f)
                {
                    mouseOffset = new Vector3(mouseOffset.x, 20, 0);
                }
                else
                {
                    mouseOffset = new Vector3(mouseOffset.x, -20, 0);
                }

                // Converts the screen fraction to a position relative to the canvas centre. At an
                // x fraction of 0.5 the container sits at 0 plus the offset.
                container.localPosition = new Vector3(-myCanvas.sizeDelta.x * 0.5f + myCanvas.sizeDelta.x * mouseXPercentage, -myCanvas.sizeDelta.y * 0.5f + myCanvas.sizeDelta.y * mouseYPercentage, 0) + mouseOffset;
            }
        }
    }
}
