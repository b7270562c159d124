using UnityEngine;

namespace Assets.Scripts.UI._Managers.UIManagers
{
    using UnityEngine.UI;

    /// <summary>
    /// Container for images and sprites of item in front of Item manager that can`t be bought.
    /// </summary>
    public class UIItemAccessDeniedImageManager
    {
        /// <summary>
        /// Image before the main objectg.
        /// </summary>
        public Image AccessDeniedImage;

        /// <summary>
        /// Game object to diplay.
        /// </summary>
        public GameObject ImageToDisplay;
    }
}


/// <summary>
/// Button manager variant with no extra behaviour.
/// </summary>
public class UIColorButtonManager : UIButtonManager
{
}
