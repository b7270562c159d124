/*
 * Contract to send mail with title, body, recipients and a Texture2D, and to show or hide a
 * preloader.
 */
using UnityEngine;

public interface IFeedbackProvider
{
    void SendMail(string title, string body, string recipients, Texture2D texture);
    void ShowPreloader();
    void HidePreloader();
}
