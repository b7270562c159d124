namespace UI.ModalWindows
{
    using UnityEngine;

    /// <summary>
    /// Window shows message about not anvailable mode
    /// </summary>
    public class ModeNotAvailableModalWindow : ModalWindowView
    {
        
    }
}
