/*
 * Android implementation of IFeedbackProvider. Each method passes its call straight to
 * UM_ShareUtility.SendMail or to MNP's preloader calls, and the preloader uses a fixed title and
 * message.
 */
using UnityEngine;

public class AndroidFeedbackProvider : IFeedbackProvider
{
    #region Implementation of IFeedbackProvider

    public void SendMail(string title, string body, string recipients, Texture2D texture)
    {
        UM_ShareUtility.SendMail(title, body, recipients, texture);
    }

    public void ShowPreloader()
    {
        MNP.ShowPreloader("Feedback Mail","Please wait");
    }

    public void HidePreloader()
    {
        MNP.HidePreloader();
    }
    #endregion
}
