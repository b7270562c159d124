namespace Tools
{
    /// <summary>
    /// Opens the device's mail composer.
    /// </summary>
    public static class SendMail
    {
        public static void Send(string title, string body, string recipient)
        {
            UM_ShareUtility.SendMail(title, body, recipient, null);
        }
    }
}
