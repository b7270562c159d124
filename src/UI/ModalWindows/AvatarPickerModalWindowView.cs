/*
 * A modal window that opens the avatar picker at 0 and closes on the first avatar selection,
 * removing its own observer so later selections don't reach it.
 */
using Prime31.MessageKit;
namespace UI.ModalWindows
{
    public class AvatarPickerModalWindowView : ModalWindowView
    {
        #region Public/Serialized

        public AvatarPicker AvatarPicker;

        #endregion Public/Serialized

        #region public methods

        public override void Show()
        {
            base.Show();
            AvatarPicker.Show(0);
            MessageKit<int, string>.addObserver(MessageTypes.OnAvatarSelected, OnAvatarSelected);
        }

        private void OnAvatarSelected(int arg1, string arg2)
        {
            MessageKit<int, string>.removeObserver(MessageTypes.OnAvatarSelected, OnAvatarSelected);
            Hide();
        }

        #endregion
    }
}
