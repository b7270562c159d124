/*
 * iOS implementation of IFeedbackProvider. Mail goes through IOSSocialManager.Instance, and
 * MNIOSNative shows and hides the preloader without any text.
 */
using UnityEngine;

public class IOSFeedbackProvider : IFeedbackProvider
{
    #region Implementation of IFeedbackProvider

    public void SendMail(string title, string body, string recipients, Texture2D texture)
    {
        IOSSocialManager.Instance.SendMail(title, body, recipients, texture);
    }

    public void ShowPreloader()
    {
        MNIOSNative.ShowPreloader();
    }

    public void HidePreloader()
    {
        MNIOSNative.HidePreloader();
    }
    #endregion
}
