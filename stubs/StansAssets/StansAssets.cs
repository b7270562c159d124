// Stand-in for Stan's Assets (Ultimate Mobile, Android Native, IOS Native, Mobile Native Popups): billing, game
// services, push, share and native popups of the device, which is not here.
// - Billing answers unpaid: nothing is purchased and a purchase fails, unless a test's own call sets a product.
// - Game services connect as a local player and keep achievements and scores in memory.
// - The push id is a generated string; mail and share write a line; popups write a line.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Standin;

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T current;

    public static T Instance
    {
        get
        {
            if (current == null)
            {
                current = FindObjectOfType<T>();
                if (current == null)
                {
                    var holder = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(holder);
                    current = holder.AddComponent<T>();
                }
            }
            return current;
        }
    }

    public static T instance { get { return Instance; } }
}

public class UM_BillingConnectionResult
{
    public bool isSuccess;
    public string message;
}

public class UM_InAppProduct
{
    public string id;
    public string ActualPrice;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public UM_InAppProduct product;
}

public class UM_InAppPurchaseManager : SA_Singleton<UM_InAppPurchaseManager>
{
    private static readonly HashSet<string> purchased = new HashSet<string>();

    public static event Action<UM_BillingConnectionResult> OnBillingConnectFinishedAction;
    public static event Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction;

    /// <summary>For a test only: the store reports this product as bought, and a purchase of it goes through (or no longer).</summary>
    public static void SetPurchasedForTest(string productId, bool bought = true)
    {
        if (bought)
        {
            purchased.Add(productId);
        }
        else
        {
            purchased.Remove(productId);
        }
    }

    public void Init()
    {
        Engine.NextFrame(() =>
        {
            if (OnBillingConnectFinishedAction != null)
            {
                OnBillingConnectFinishedAction(new UM_BillingConnectionResult { isSuccess = true, message = "connected" });
            }
        });
    }

    public bool IsProductPurchased(string productId) { return purchased.Contains(productId); }

    /// <summary>
    /// Every id, even one no store knows, gives a new product whose price is always an empty
    /// string, because no store is asked.
    /// </summary>
    public UM_InAppProduct GetProductByAndroidId(string productId) { return new UM_InAppProduct { id = productId, ActualPrice = string.Empty }; }

    public void Purchase(string productId)
    {
        Engine.NextFrame(() =>
        {
            if (OnPurchaseFlowFinishedAction != null)
            {
                OnPurchaseFlowFinishedAction(new UM_PurchaseResult { isSuccess = IsProductPurchased(productId), product = GetProductByAndroidId(productId) });
            }
        });
    }
}

public class GameServicePlayerTemplate
{
    public string Name;
    public string PlayerId;
}

public class UM_GameServiceManager : SA_Singleton<UM_GameServiceManager>
{
    public static event Action OnPlayerConnected;
    public static event Action OnPlayerDisconnected;

    private readonly HashSet<string> achievements = new HashSet<string>();
    private readonly Dictionary<string, long> scores = new Dictionary<string, long>();

    public UM_ConnectionState ConnectionSate { get; private set; } = UM_ConnectionState.UNDEFINED;
    public GameServicePlayerTemplate Player { get; private set; }

    public void Connect()
    {
        Player = new GameServicePlayerTemplate { Name = Environment.UserName, PlayerId = "local-" + Environment.UserName };
        ConnectionSate = UM_ConnectionState.CONNECTED;
        Engine.NextFrame(() =>
        {
            if (OnPlayerConnected != null)
            {
                OnPlayerConnected();
            }
        });
    }

    public bool IsAchievementUnlocked(string id) { return achievements.Contains(id); }
    public long GetScore(string leaderboardId) { long v; return scores.TryGetValue(leaderboardId, out v) ? v : 0; }

    public void UnlockAchievement(string id)
    {
        achievements.Add(id);
        Debug.Log("Game services: achievement " + id + " unlocked");
    }

    /// <summary>Keeps the best score of each leaderboard.</summary>
    public void SubmitScore(string leaderboardId, long score)
    {
        scores[leaderboardId] = System.Math.Max(score, GetScore(leaderboardId));
        Debug.Log("Game services: score " + score + " submitted to " + leaderboardId);
    }

    /// <summary>
    /// Both screens only write a line to the log; no leaderboard or achievements view opens as it
    /// would on a device.
    /// </summary>
    public void ShowLeaderBoardUI(string leaderboardId) { Debug.Log("Game services: leaderboard " + leaderboardId + ", best " + GetScore(leaderboardId)); }
    public void ShowAchievementsUI() { Debug.Log("Game services: achievements " + string.Join(", ", achievements)); }

    public void Disconnect()
    {
        ConnectionSate = UM_ConnectionState.DISCONNECTED;
        if (OnPlayerDisconnected != null)
        {
            OnPlayerDisconnected();
        }
    }
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
    /// <summary>
    /// The token is a random 32-digit hex string, fixed for each instance of this class; no sign-in
    /// server issues it.
    /// </summary>
    private readonly string token = Guid.NewGuid().ToString("N");

    public string loadedAuthToken { get { return token; } }
}

public class UM_PushRegistrationResult
{
    public bool IsSucceeded;
    public string deviceId;
    public bool IsFailed { get { return !IsSucceeded; } }
}

public class UM_NotificationController : SA_Singleton<UM_NotificationController>
{
    public static event Action<UM_PushRegistrationResult> OnPushIdLoadResult;

    /// <summary>A device keeps its push id.</summary>
    private static readonly string pushId = Guid.NewGuid().ToString("N");

    public void RetrieveDevicePushId()
    {
        var result = new UM_PushRegistrationResult { IsSucceeded = true, deviceId = pushId };
        Engine.NextFrame(() =>
        {
            if (OnPushIdLoadResult != null)
            {
                OnPushIdLoadResult(result);
            }
        });
    }
}

public static class UM_ShareUtility
{
    public static void SendMail(string subject, string body, string recipients, Texture2D texture)
    {
        Debug.Log("Mail to " + recipients + ": " + subject + " / " + body);
    }
}

public class IOSSocialManager : SA_Singleton<IOSSocialManager>
{
    public void SendMail(string subject, string body, string recipients, Texture2D texture)
    {
        UM_ShareUtility.SendMail(subject, body, recipients, texture);
    }
}

public static class MNP
{
    public static void ShowPreloader(string title, string message) { Debug.Log("Preloader: " + title + " - " + message); }
    public static void HidePreloader() { Debug.Log("Preloader hidden"); }
}

public static class MNIOSNative
{
    public static void ShowPreloader() { Debug.Log("Preloader shown"); }
    public static void HidePreloader() { Debug.Log("Preloader hidden"); }
}
