/*
 * Builds a plain-text share message that contains the local player's name and passes it to
 * Android's share chooser. InitShareMessage starts a coroutine that waits frame by frame until the
 * player's name is set. The coroutine then puts the name into the message and marks setup as
 * finished. OpenShareIntent does nothing until then; after that it records an achievement counter
 * and a UI analytics event, then launches a send intent from the current Unity activity.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SocialSharing : MonoBehaviour
{
    public string subject = "eg. subject";
    public string body = "eg. body text";
    private bool InitDone = false;

    public void InitShareMessage(string message)
    {
        StartCoroutine(WaitForPlayerName(message));
    }

    private IEnumerator WaitForPlayerName(string message)
    {
        // Yields one frame per pass, so the coroutine keeps waiting for as long as the name stays
        // null or empty.
        while ((Singleton<GameManager>.Instance.SelfInfo.Name == null) || (Singleton<GameManager>.Instance.SelfInfo.Name == string.Empty))
        {
            yield return null;
        }
        InitDone = true;
        // Replaces every placeholder and adds a line break after the name: with name "Ann", "Join
        // <PlayerName>today" becomes "Join Ann", a newline, then "today".
        body = message.Replace("<PlayerName>", Singleton<GameManager>.Instance.SelfInfo.Name + System.Environment.NewLine);
    }

    public void OpenShareIntent()
    {
        // Guards against sharing the "eg. body text" default before the player's name has been put
        // into the message.
        if (!InitDone)
        {
            Debug.Log("Sharing init not finished");
            return;
        }

        //Track Achievement Counter
        Singleton<PlayfabManager>.Instance.CloudScript.TriggerAchievementCounter(AchievementTypes.ShareGame);

        var analyticsDictionary = new Dictionary<string, object>
        {
            {
                UIEvent.OpenedShareWindow.ToString(), true
            }
        };

        Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.UI, analyticsDictionary);

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

        // Intent: describe so that Android system logic can determine how to handle the Intent.
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        // Filter the Intent through Intent.createChooser().
        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");
        currentActivity.Call("startActivity", jChooser);
    }
}
