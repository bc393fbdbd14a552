/*
 * Serializable settings for UIOptimizer: each trigger names a GameObject and, per UI event and
 * tween phase, the active state to give it, plus its buffered animators.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UIOptimizationTrigger
{
    public GameObject targetObject;
    public bool excludeFromOptimization;
    public List<UIOptimizationTriggerData> eventsData;
    public bool turnOffAtAwake = true;
}

[Serializable]
public class UIOptimizationTriggerData
{
    public UIEventName eventName;
    public TweenEvent subEvent;
    public bool stateToSet;
    public List<AnimateUI> buffer;
}
