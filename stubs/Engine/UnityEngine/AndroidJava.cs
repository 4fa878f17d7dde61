// Stand-in for UnityEngine.AndroidJavaObject/AndroidJavaClass and Handheld (Unity engine, not available
// here): the device and the publisher's native SDK behind the activity methods RalratiaADBinding calls
// by name. Ids come from SystemInfo.deviceUniqueIdentifier (stable per data folder), the language is
// "en", banners, live widget and pushes are only logged, and a store purchase answers unpaid through
// the listener GameObject's error callback.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // the store's answer; only a test may set it to make a purchase answer paid
        public static bool storePurchasePaid = false;

        protected readonly string _className;

        public AndroidJavaObject(string className, params object[] args) { _className = className; }

        public void Dispose() { }

        public T GetStatic<T>(string fieldName)
        {
            if (_className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
            throw NoSuch(fieldName);
        }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }

        public T Call<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args); }

        Exception NoSuch(string member) { return new MissingMemberException("java: no member " + _className + "." + member); }

        object Invoke(string m, object[] a)
        {
            if (_className != "com.unity3d.player.UnityPlayerActivity")
                throw NoSuch(m);
            switch (m)
            {
            case "getAndroidID": return SystemInfo.deviceUniqueIdentifier.Substring(0, 16);
            case "getDeviceID": return SystemInfo.deviceUniqueIdentifier;
            case "getPhoneNumber": return "010" + (Convert.ToUInt64(SystemInfo.deviceUniqueIdentifier.Substring(16), 16) % 100000000).ToString("D8");
            case "getLanguage": return "en";
            case "showNewsBanner": case "hideNewsBanner": case "showRalratiaLive": case "hideRalratiaLive":
            case "setUserAcceptC2dm": case "setLocalPushNotification": case "cancelLocalPushNotification":
                Debug.Log("[device] " + m + "(" + string.Join(", ", a) + ")");
                return null;
            // store purchases (listener name, pay code): the answer goes to the listener's callback
            case "PopPurchaseTStore": return Purchase(a, "onItemPurchaseComplete", "onError");
            case "popPurchaseDlg": return Purchase(a, "onItemPurchaseComplete", "onDlgError");
            case "popPurchaseKT": return Purchase(a, "OnKTResultPurchase", "OnKTError");
            case "popPurchaseLGU": return Purchase(a, "onLGUPurchaseComplete", "onLGUPurchaseError");
            }
            throw NoSuch(m);
        }

        // paid: the pay code; unpaid: the store's purchase error code (RalratiaADBinding.HND_ERR_ITEMPURCHASE)
        static object Purchase(object[] a, string paidMethod, string failMethod)
        {
            string listener = (string)a[0], payCode = (string)a[1];
            Debug.Log("[device] store purchase " + payCode + ": " + (storePurchasePaid ? "paid" : "unpaid"));
            GameObject go = GameObject.Find(listener);
            if (go != null)
                go.SendMessage(storePurchasePaid ? paidMethod : failMethod, storePurchasePaid ? payCode : "2003");
            return null;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("[device] vibrate"); }
    }
}
