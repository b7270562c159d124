/*
 * Mails feedback with a screenshot, device info and the serialized game as JSON through an
 * IFeedbackProvider. SendFeedbackByMail shows a preloader and, unless a capture is already
 * running, starts a coroutine that captures the screen and builds a body with <Br /> line breaks.
 * The coroutine hands both to the provider, with window-shown and window-hidden messages posted
 * around the whole process.
 */
using System.Collections;

using Prime31.MessageKit;

using UnityEngine;

public class SendFeedback : Singleton<SendFeedback>
{
    private const string FeedbackEmail = "feedback@studio.example";

    private const string MailTitle = "Galaxy of Trian: Feedback";

    private IFeedbackProvider _provider;

    private bool _inProgress;

    private string _mailBody = string.Empty;

    protected override void Start()
    {
        base.Start();
        // The provider is set only in Start, so SendFeedbackByMail must not be called before Start
        // has run.
        _provider = new AndroidFeedbackProvider();
    }

    public void SendFeedbackByMail()
    {
        MessageKit.post(MessageTypes.OnSendErrorWindowShowed);
        _provider.ShowPreloader();
        if (!_inProgress)
        {
            StartCoroutine(GenerateTexture());
        }
    }

    private IEnumerator GenerateTexture()
    {
        _inProgress = true;
        var texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        // ReadPixels copies the current frame, so the capture waits until this frame has finished
        // rendering.
        yield return new WaitForEndOfFrame();
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();
        _provider.HidePreloader();
        BuildBodymMail();
        _provider.SendMail(MailTitle, _mailBody, FeedbackEmail, texture);
        _inProgress = false;

        MessageKit.post(MessageTypes.OnSendErrorWindowHided);
    }

    public void BuildBodymMail()
    {
        // The game state is turned into JSON with JsonUtility and placed after the device lines
        // and three blank breaks.
        var gameData = JsonUtility.ToJson(SerializeMoveData.SerializeGame());
        _mailBody = "Model: " + SystemInfo.deviceModel + "<Br />" +
                                "Device Type: " + SystemInfo.deviceType + "<Br />" +
                                "OS: " + SystemInfo.operatingSystem + "<Br />" +
                                "Memory: " + SystemInfo.systemMemorySize + "<Br />" +
                                "Resolution: " + Screen.width + "x" + Screen.height + "<Br />" +
                                "<Br /><Br /><Br />" +
                                "TechnicalData: " +
                                "<Br /><Br /><Br />"
                                + gameData;
    }
}
