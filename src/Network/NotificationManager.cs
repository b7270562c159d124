/*
 * Registers the device for PlayFab Android push notifications. Awake initialises the Android
 * plugin with SenderId, and Start waits for the cloud script URL event from GOTNetworkManager.
 * That event, or a call to RequestNotification, runs Configure, which subscribes a result handler
 * and asks the notification controller for the device push id. The handler removes itself, stops
 * on a failed result, and otherwise sends the device token to PlayFab, with errors going to
 * GOTNetworkManager.OnPlayFabError.
 */
using System;
using Prime31.MessageKit;
using Tools;
using UnityEngine;
using Random = System.Random;
using PlayFab;
using PlayFab.ClientModels;
namespace Network
{
    public class NotificationManager : Singleton<NotificationManager>
    {
        public string SenderId;
        private bool iOSRequestFinished;

        public NotificationManager()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            // SenderId is read only here, so a value assigned after Awake does not reach the
            // plugin.
            PlayFabAndroidPlugin.Init(SenderId);
        }

        protected override void Start()
        {
            GOTNetworkManager.OnPlayFabCloudScriptUrlReceived += (GotNetworkManagerOnOnPlayFabCloudScriptUrlReceived);
        }

        private void Configure()
        {
            if (Debug.isDebugBuild)
            {
                GoTrianLog.Log("[NotificationManager]: Starting configuration fo sender id: " + SenderId);
            }

            UM_NotificationController.OnPushIdLoadResult += UmNotificationControllerOnOnPushIdLoadResult;
            UM_NotificationController.Instance.RetrieveDevicePushId();
        }

        public void RequestNotification()
        {
            Configure();
        }

        // -----------------------Register communication between server  and client------------------------

        private static void UmNotificationControllerOnOnPushIdLoadResult(UM_PushRegistrationResult umPushRegistrationResult)
        {
            // Unsubscribing first means one Configure call handles one result, and the next
            // Configure subscribes again.
            UM_NotificationController.OnPushIdLoadResult -= UmNotificationControllerOnOnPushIdLoadResult;
            if (Debug.isDebugBuild)
            {
                GoTrianLog.Log("[NotificationManager]: Device Token event recieved. Is success: " + umPushRegistrationResult.IsSucceeded + " is failed: " + umPushRegistrationResult.IsFailed);
            }

            if (umPushRegistrationResult.IsSucceeded != true)
            {
                if (Debug.isDebugBuild)
                {
                    GoTrianLog.Log("[NotificationManager]: There was a problem recieve device token");
                }
                return;
            }

            // SendPushNotificationConfirmation is false, so no confirmation push is asked for even
            // though a confirmation message is set.
            var request = new AndroidDevicePushNotificationRegistrationRequest
            {
                SendPushNotificationConfirmation = false,
                DeviceToken = umPushRegistrationResult.deviceId,
                ConfirmationMessege = "Successful subscribe for notification",
            };
            PlayFabClientAPI.AndroidDevicePushNotificationRegistration(request, notificationResult =>
              {
                  GoTrianLog.Log("[NotificationManager]: Successfull Register for Push notification");
              }, GOTNetworkManager.OnPlayFabError);
        }

        private void GotNetworkManagerOnOnPlayFabCloudScriptUrlReceived(GetCloudScriptUrlResult result)
        {
            Configure();
        }
    }
}
