/*
 * Sends analytics events, tagged with platform and game version, to Unity Analytics, and sends
 * non-gameplay events to the Facebook app-event logger as well. Gameplay events are cut into
 * numbered events of at most ten parameters each before they are sent.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine;
using PlayFab;
using PlayFab.AuthenticationModels;

[Serializable]
public class GlobalAnalyticsHandler
{
    public bool IsAnalyticsEnabled;

    public void RaiseAnalyticsEvent(string eventName, Dictionary<string, object> eventInfo)
    {
        // The caller's dictionary is changed in place, and Add throws if it already holds a
        // "platform" or "gameVersion" key.
        if (!IsAnalyticsEnabled) return;
        eventInfo.Add("platform", Singleton<PlayfabManager>.Instance.TitleData.StoreToTarget.ToString());
        eventInfo.Add("gameVersion", Application.version);
        if (eventName == AnalyticsEvent.Gameplay.ToString())
        {
            SplitGameplayEvents(1, eventInfo);
        }
        else
        {
            FacebookHandler.Instance.LogAppEvent(eventName, eventInfo);
            Debug.Log(Analytics.CustomEvent(eventName, eventInfo)+", Number of events : "+eventInfo.Count);            
        }
        
        
    }

    /// <summary>
    /// Takes the first ten entries in enumeration order as GameplayEvent{listIndex} and recurses on
    /// the rest. For example, 23 entries are sent as GameplayEvent1 with 10, GameplayEvent2 with 10
    /// and GameplayEvent3 with 3.
    /// </summary>
    private void SplitGameplayEvents(int listIndex, Dictionary<string, object> eventInfo)
    {
        var gameplayEventName = "GameplayEvent" + listIndex;
        if (eventInfo.Count > 10)
        {
            var firstHalf = new Dictionary<string, object>();
            var secondHalf = new Dictionary<string, object>();
            //Split list into 2
            foreach (var item in eventInfo)
            {
                if (firstHalf.Count < 10)
                {
                    firstHalf.Add(item.Key, item.Value);
                }
                else
                {
                    secondHalf.Add(item.Key, item.Value);
                }
            }
            Debug.Log(Analytics.CustomEvent(gameplayEventName, firstHalf)+", Number of events : "+firstHalf.Count);
            SplitGameplayEvents(listIndex+1,secondHalf);
        }
        else
        {
            Debug.Log(Analytics.CustomEvent(gameplayEventName, eventInfo)+", Number of events : "+eventInfo.Count);
        }
        
    }
}
