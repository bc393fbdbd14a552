// Stand-in for the OneSignal push SDK: init, ids, tags and posted notifications, printed and answered on a later frame.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using OneSignalPush.MiniJSON;
using UnityEngine;

public static class OneSignal
{
    public const string kOSSettingsAutoPrompt = "kOSSettingsAutoPrompt";
    public const string kOSSettingsInAppLaunchURL = "kOSSettingsInAppLaunchURL";

    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public delegate void IdsAvailableCallback(string playerID, string pushToken);
    public delegate void OnPostNotificationSuccess(Dictionary<string, object> response);
    public delegate void OnPostNotificationFailure(Dictionary<string, object> response);

    static NotificationOpened opened;
    static int posted;

    static OneSignal() { PlayerLoop.OnReset += () => { opened = null; posted = 0; }; }

    static void Print(string line) => Debug.Output.WriteLine("[push] " + line);

    /// <summary>The settings chain that StartInit begins and EndInit applies.</summary>
    public class UnityBuilder
    {
        internal string appId;
        NotificationOpened onOpened;

        public UnityBuilder HandleNotificationOpened(NotificationOpened handler) { onOpened = handler; return this; }
        public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display) { return this; }
        public UnityBuilder Settings(Dictionary<string, bool> settings) { return this; }

        public void EndInit()
        {
            opened = onOpened;
            Print("init " + appId);
        }
    }

    public static UnityBuilder StartInit(string appId, string googleProjectNumber) => new UnityBuilder { appId = appId };

    /// <summary>Answers next frame with this device's push id and token.</summary>
    public static void IdsAvailable(IdsAvailableCallback callback)
    {
        byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier ?? ""));
        PlayerLoop.After(0, () => callback(new Guid(hash).ToString(), Convert.ToHexString(hash).ToLowerInvariant()));
    }

    public static void SendTag(string key, string value) => Print("tag " + key + " = " + value);

    /// <summary>Prints the notification; answers next frame, failing when a player id is not an id.</summary>
    public static void PostNotification(Dictionary<string, object> data, OnPostNotificationSuccess onSuccess, OnPostNotificationFailure onFailure)
    {
        Print("post " + Json.Serialize(data));
        var ids = data.TryGetValue("include_player_ids", out object list) ? (IEnumerable<string>)list : new string[0];
        var invalid = new List<string>();
        int count = 0;
        foreach (string id in ids)
        {
            if (Guid.TryParse(id, out _)) count++;
            else invalid.Add(id);
        }
        var response = new Dictionary<string, object>();
        if (invalid.Count > 0 || count == 0)
            response["errors"] = new List<object> { "invalid player ids: " + Json.Serialize(invalid) };
        else
        {
            response["id"] = new Guid(++posted, 0, 0, new byte[8]).ToString();
            response["recipients"] = (long)count;
        }
        PlayerLoop.After(0, () =>
        {
            if (response.ContainsKey("errors")) onFailure?.Invoke(response);
            else onSuccess?.Invoke(response);
        });
    }

    /// <summary>Host and tests: the user opens a push carrying this data, as the SDK reports it.</summary>
    public static void OpenNotification(Dictionary<string, object> additionalData, string body, string actionID = null)
    {
        Print("opened: " + body);
        opened?.Invoke(new OSNotificationOpenedResult
        {
            action = new OSNotificationAction { actionID = actionID },
            notification = new OSNotification { payload = new OSNotificationPayload { additionalData = additionalData, body = body } }
        });
    }
}

public class OSNotificationOpenedResult
{
    public OSNotificationAction action;
    public OSNotification notification;
}

public class OSNotificationAction
{
    public string actionID;
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

public class OSNotificationPayload
{
    public Dictionary<string, object> additionalData;
    public string body;
}
