/*
 * Shows a modal window with a given message, setting the text before the window appears.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.ModalWindows
{
    public class InformationModalWindowView : ModalWindowView
    {
        public Text text;
        public InformationModalWindowView()
        {
        }

        public void Show(string message)
        {
            text.text = message;
            base.Show();
        }
    }
}
