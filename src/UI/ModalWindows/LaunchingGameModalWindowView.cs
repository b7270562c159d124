/*
 * Modal window shown while a game launches. Show and ShowWithoutAdds do the same thing: both show
 * it through the base class.
 */
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.UI;

namespace UI.ModalWindows
{
    public class LaunchingGameModalWindowView : ModalWindowView
    {
        public LaunchingGameModalWindowView()
        {
        }

        public override void Show()
        {
            base.Show();
        }

        public void ShowWithoutAdds()
        {
            base.Show();
        }
    }
}
