// Stand-ins for the Prime31 Android plugins (Etcetera, Facebook, Google IAB, Flurry, Play Game
// Services, Utils, Json). No phone or service is here: dialogs, events and scores are logged through
// Debug.Log; a sign-in works only for an account that a test's own call signed in;
// billing answers unpaid.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class AndroidNotificationConfiguration
    {
        public long secondsFromNow;
        public string subtitle;

        /// <summary>
        /// The title and tickerText arguments are dropped in this stub, while the plugin puts them
        /// into the notification it posts.
        /// </summary>
        public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
        {
            this.secondsFromNow = secondsFromNow;
            this.subtitle = subtitle;
        }
    }

    public static class EtceteraAndroid
    {
        static int nextNotificationId = 1;
        /// <summary>The local notifications scheduled and not cancelled, by id.</summary>
        public static readonly Dictionary<int, AndroidNotificationConfiguration> scheduledNotifications = new Dictionary<int, AndroidNotificationConfiguration>();

        public static void showAlert(string title, string message, string positiveButton)
        {
            Debug.Log("EtceteraAndroid.showAlert: " + title + " | " + message + " | " + positiveButton);
        }

        public static void showAlert(string title, string message, string positiveButton, string negativeButton)
        {
            Debug.Log("EtceteraAndroid.showAlert: " + title + " | " + message + " | " + positiveButton + " | " + negativeButton);
        }

        public static void showProgressDialog(string title, string message) { Debug.Log("EtceteraAndroid.showProgressDialog: " + title + " | " + message); }
        /// <summary>
        /// Empty in this stub, while the plugin dismisses the native progress dialog.
        /// </summary>
        public static void hideProgressDialog() { }

        /// <summary>
        /// isHTML is ignored in this stub.
        /// </summary>
        public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
        {
            Debug.Log("EtceteraAndroid.showEmailComposer: " + toAddress + " | " + subject + " | " + text);
        }

        public static void askForReviewNow(string title, string message, bool isAmazonAppStore)
        {
            Debug.Log("EtceteraAndroid.askForReviewNow: " + title + " | " + message);
        }

        public static int scheduleNotification(AndroidNotificationConfiguration config)
        {
            int id = nextNotificationId++;
            scheduledNotifications[id] = config;
            Debug.Log("EtceteraAndroid.scheduleNotification: " + id + " in " + config.secondsFromNow + " s | " + config.subtitle);
            return id;
        }

        /// <summary>
        /// This only removes the id from scheduledNotifications, while the plugin also cancels the
        /// notification on the device.
        /// </summary>
        public static void cancelNotification(int notificationId) { scheduledNotifications.Remove(notificationId); }
        public static void cancelAllNotifications() { scheduledNotifications.Clear(); }

        internal static void Reset() { scheduledNotifications.Clear(); }
    }

    /// <summary>The native side calls alertButtonClicked on this object with the button's text.</summary>
    public class EtceteraAndroidManager : MonoBehaviour
    {
        public static event Action<string> alertButtonClickedEvent;

        public void alertButtonClicked(string positiveButton)
        {
            if (alertButtonClickedEvent != null) alertButtonClickedEvent(positiveButton);
        }

        internal static void Reset() { alertButtonClickedEvent = null; }
    }

    public enum HTTPVerb { GET }

    public class P31Error
    {
        public string message;
        public P31Error(string message) { this.message = message; }
    }

    public static class FacebookManager
    {
        public static event Action sessionOpenedEvent;
        public static event Action<P31Error> loginFailedEvent;
        public static event Action<object> graphRequestCompletedEvent;
        public static event Action<P31Error> graphRequestFailedEvent;
        public static event Action<bool> facebookComposerCompletedEvent;

        internal static void RaiseSessionOpened() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }
        internal static void RaiseLoginFailed(P31Error e) { if (loginFailedEvent != null) loginFailedEvent(e); }
        internal static void RaiseGraphRequestCompleted(object o) { if (graphRequestCompletedEvent != null) graphRequestCompletedEvent(o); }
        internal static void RaiseGraphRequestFailed(P31Error e) { if (graphRequestFailedEvent != null) graphRequestFailedEvent(e); }

        internal static void Reset()
        {
            sessionOpenedEvent = null;
            loginFailedEvent = null;
            graphRequestCompletedEvent = null;
            graphRequestFailedEvent = null;
            facebookComposerCompletedEvent = null;
        }
    }

    public static class FacebookAndroid
    {
        static Dictionary<string, object> account;
        static bool session;

        /// <summary>Not a plugin call: signs an account in on this stand-in, as a person would on the phone.</summary>
        public static void signInAccount(string id, string name, string firstName, string lastName, string email, string pictureUrl)
        {
            account = new Dictionary<string, object>
            {
                { "id", id }, { "name", name }, { "first_name", firstName }, { "last_name", lastName }, { "email", email },
                { "picture", new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", pictureUrl } } } } },
            };
        }

        internal static Dictionary<string, object> Account { get { return session ? account : null; } }

        /// <summary>
        /// Empty here: printKeyHash is ignored and no Facebook SDK is started, unlike the plugin.
        /// </summary>
        public static void init(bool printKeyHash) { }
        public static bool isSessionValid() { return session; }
        /// <summary>
        /// Gives "token-" plus the account id, which no Graph API call would accept, while the
        /// plugin returns the session's real access token.
        /// </summary>
        public static string getAccessToken() { return session ? "token-" + account["id"] : string.Empty; }
        public static void logout() { session = false; }

        /// <summary>
        /// The permissions are ignored, and the session opens within this call, before it returns.
        /// The plugin asks the user and reports the outcome later through FacebookManager's events.
        /// </summary>
        public static void loginWithReadPermissions(string[] permissions)
        {
            if (account == null)
            {
                FacebookManager.RaiseLoginFailed(new P31Error("no account is signed in"));
                return;
            }
            session = true;
            FacebookManager.RaiseSessionOpened();
        }

        public static void showFacebookShareDialog(Dictionary<string, object> parameters)
        {
            Debug.Log("FacebookAndroid.showFacebookShareDialog: " + Json.encode(parameters));
        }

        internal static void Reset() { account = null; session = false; }
    }

    public class Facebook
    {
        public static readonly Facebook instance = new Facebook();

        public void graphRequest(string graphPath, HTTPVerb httpMethod, Action<string, object> completionHandler)
        {
            graphRequest(graphPath, httpMethod, new Dictionary<string, object>(), completionHandler);
        }

        /// <summary>Answers "me?fields=a,b(...)" with those fields the signed-in account has.</summary>
        public void graphRequest(string graphPath, HTTPVerb httpMethod, Dictionary<string, object> parameters, Action<string, object> completionHandler)
        {
            // httpMethod and parameters are ignored, and the handler runs before this call
            // returns. The plugin sends the request to the Graph API and answers later.
            Dictionary<string, object> me = FacebookAndroid.Account;
            if (me == null || !graphPath.StartsWith("me?fields="))
            {
                var error = new P31Error(me == null ? "no valid session" : "unsupported graph path " + graphPath);
                FacebookManager.RaiseGraphRequestFailed(error);
                completionHandler(error.message, null);
                return;
            }
            var result = new Dictionary<string, object>();
            foreach (string field in graphPath.Substring("me?fields=".Length).Split(','))
            {
                string key = field.Split('.', '(')[0];
                if (me.ContainsKey(key) && me[key] != null) result[key] = me[key];
            }
            FacebookManager.RaiseGraphRequestCompleted(result);
            completionHandler(null, result);
        }
    }

    public class GooglePurchase
    {
        public string productId;
        public GooglePurchase(string productId) { this.productId = productId; }
    }

    public class GoogleSkuInfo { }

    public static class GoogleIABManager
    {
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;

        internal static void RaiseInventory(List<GooglePurchase> p, List<GoogleSkuInfo> s) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(p, s); }
        internal static void RaisePurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }

        internal static void Reset()
        {
            queryInventorySucceededEvent = null;
            queryInventoryFailedEvent = null;
            purchaseSucceededEvent = null;
            purchaseFailedEvent = null;
        }
    }

    /// <summary>Unpaid: nothing is owned unless a test's own call made it so, and every purchase fails.</summary>
    public static class GoogleIAB
    {
        static readonly List<string> owned = new List<string>();

        /// <summary>Not a plugin call: only a test calls this, to own a product bought elsewhere.</summary>
        public static void makeOwnedForTest(string sku) { owned.Add(sku); }

        public static void init(string publicKey) { }

        public static void queryInventory(string[] skus)
        {
            var purchases = new List<GooglePurchase>();
            var details = new List<GoogleSkuInfo>();
            foreach (string sku in skus)
            {
                details.Add(new GoogleSkuInfo());
                if (owned.Contains(sku)) purchases.Add(new GooglePurchase(sku));
            }
            GoogleIABManager.RaiseInventory(purchases, details);
        }

        public static void purchaseProduct(string sku)
        {
            Debug.Log("GoogleIAB.purchaseProduct: " + sku + " (unpaid)");
            GoogleIABManager.RaisePurchaseFailed("purchase of " + sku + " was not paid", 1);
        }

        /// <summary>
        /// This raises no event in this stub, unlike the plugin, which reports each consume through
        /// the manager's consume events.
        /// </summary>
        public static void consumeProduct(string sku) { owned.Remove(sku); }

        internal static void Reset() { owned.Clear(); }
    }

    public static class FlurryAnalytics
    {
        /// <summary>
        /// Empty here: neither the API key nor crash reporting is used.
        /// </summary>
        public static void startSession(string apiKey, bool enableCrashReporting) { }

        /// <summary>
        /// isTimed is ignored in this stub.
        /// </summary>
        public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed = false)
        {
            Debug.Log("FlurryAnalytics.logEvent: " + eventName + " " + Json.encode(parameters));
        }
    }

    public static class PlayGameServices
    {
        /// <summary>
        /// Always false, and attemptSilentAuthentication below does nothing, so no Play Game
        /// Services sign-in ever happens in this stub.
        /// </summary>
        public static bool isSignedIn() { return false; }
        public static void attemptSilentAuthentication() { }
        public static void submitScore(string leaderboardId, long score, string scoreTag = "") { Debug.Log("PlayGameServices.submitScore: " + leaderboardId + " " + score); }
    }

    public static class Utils
    {
        public static void logObject(object obj) { Debug.Log(Json.encode(obj)); }
    }

    public static class Json
    {
        public static string encode(object obj) { return Newtonsoft.Json.JsonConvert.SerializeObject(obj); }
    }

    /// <summary>Not a plugin: clears the stand-ins' accounts, purchases, notifications and events between tests.</summary>
    public static class PluginHost
    {
        public static void Reset()
        {
            EtceteraAndroid.Reset();
            EtceteraAndroidManager.Reset();
            FacebookManager.Reset();
            FacebookAndroid.Reset();
            GoogleIABManager.Reset();
            GoogleIAB.Reset();
        }
    }
}
