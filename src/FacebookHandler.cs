/*
 * Init activates the app at once if the SDK is ready, otherwise after FB.Init's callback confirms
 * it; events logged before then are silently skipped.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Starts the Facebook SDK and sends it the game's analytics events.
/// </summary>
public class FacebookHandler : Singleton<FacebookHandler>
{
    public void Init()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            FB.Init(OnInitComplete);
        }
    }

    void OnInitComplete()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to initialize the Facebook SDK");
        }
    }

    public void LogAppEvent(string eventName, Dictionary<string, object> parameters)
    {
        if (FB.IsInitialized)
        {
            // The null is the optional value to sum, so each event carries only its parameters.
            FB.LogAppEvent(eventName, null, parameters);
        }
    }
}
