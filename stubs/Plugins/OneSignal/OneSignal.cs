// Stand-in for the OneSignal push SDK: init, ids, tags and posted notifications, printed and answered on a later frame;
// the posted ones are kept under the data folder, as the service keeps them for the devices they were sent to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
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
    static OSNotificationOpenedResult pending;
    static int posted;

    static OneSignal() { PlayerLoop.OnReset += () => { opened = null; pending = null; posted = 0; }; }

    /// <summary>A posted push: the push ids it was sent to, its data and its text.</summary>
    public class Push
    {
        public List<string> Ids;
        public Dictionary<string, string> Data;
        public string Body;
    }

    static readonly JsonSerializerOptions Fields = new JsonSerializerOptions { IncludeFields = true };
    static string PushesPath => Path.Combine(Application.persistentDataPath, "onesignal-pushes.json");
    static List<Push> Pushes() => File.Exists(PushesPath) ? JsonSerializer.Deserialize<List<Push>>(File.ReadAllText(PushesPath), Fields) : new List<Push>();
    static byte[] DeviceHash() => MD5.HashData(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier ?? ""));

    static void Print(string line) => Debug.Output.WriteLine("[push] " + line);

    /// <summary>The settings chain that StartInit begins and EndInit applies.</summary>
    public class UnityBuilder
    {
        internal string appId;
        NotificationOpened onOpened;

        public UnityBuilder HandleNotificationOpened(NotificationOpened handler) { onOpened = handler; return this; }
        public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display) { return this; }
        public UnityBuilder Settings(Dictionary<string, bool> settings) { return this; }

        /// <summary>Applies the settings; a push the app was opened from reaches the handler now.</summary>
        public void EndInit()
        {
            opened = onOpened;
            Print("init " + appId);
            if (pending != null) opened?.Invoke(pending);
            pending = null;
        }
    }

    public static UnityBuilder StartInit(string appId, string googleProjectNumber) => new UnityBuilder { appId = appId };

    /// <summary>Answers next frame with this device's push id and token.</summary>
    public static void IdsAvailable(IdsAvailableCallback callback)
    {
        byte[] hash = DeviceHash();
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
            var pushes = Pushes();
            pushes.Add(new Push { Ids = ids.ToList(), Data = data.GetValueOrDefault("data") as Dictionary<string, string>, Body = ((Dictionary<string, string>)data["contents"])["en"] });
            File.WriteAllText(PushesPath, JsonSerializer.Serialize(pushes, Fields));
        }
        PlayerLoop.After(0, () =>
        {
            if (response.ContainsKey("errors")) onFailure?.Invoke(response);
            else onSuccess?.Invoke(response);
        });
    }

    /// <summary>The user opens a push carrying this data, as the SDK reports it (after EndInit when the app starts from it).</summary>
    static void OpenNotification(Dictionary<string, object> additionalData, string body)
    {
        Print("opened: " + body);
        var result = new OSNotificationOpenedResult
        {
            action = new OSNotificationAction(),
            notification = new OSNotification { payload = new OSNotificationPayload { additionalData = additionalData, body = body } }
        };
        if (opened == null) pending = result;
        else opened(result);
    }

    /// <summary>Host: the user taps the newest push sent to this device, which then leaves the tray; false when none waits.</summary>
    public static bool OpenNewestPush()
    {
        var pushes = Pushes();
        string me = new Guid(DeviceHash()).ToString();
        int i = pushes.FindLastIndex(p => p.Ids.Contains(me));
        if (i < 0) return false;
        var push = pushes[i];
        pushes.RemoveAt(i);
        File.WriteAllText(PushesPath, JsonSerializer.Serialize(pushes, Fields));
        OpenNotification(push.Data?.ToDictionary(kv => kv.Key, kv => (object)kv.Value), push.Body);
        return true;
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
