using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Animates one UI element: plays its in tweens when inEvent is raised on UIManager.OnUIEvent and
/// its out tweens on outEvent, and reports each tween's start and end to its listeners.
/// </summary>
public class AnimateUI : MonoBehaviour
{
    /// <summary>
    /// The element's shown or hidden state, which MyTween can require and set.
    /// </summary>
    [Serializable]
    public class UIAnimationState
    {
        public UIState state;
    }

    public UIEventName inEvent;
    public UIEventName outEvent;
    public List<MyTween> inTweens = new List<MyTween>();
    public List<MyTween> outTweens = new List<MyTween>();
    /// <summary>
    /// Stagger of a group: tweens with inheritGroupDelay wait cascadingDelay × childNumber more.
    /// </summary>
    public float cascadingDelay;
    public int childNumber;
    public UIAnimationState animationState = new UIAnimationState();
    [HideInInspector]
    public RectTransform rect;

    /// <summary>
    /// Public because UIOptimizer calls it before deactivating panels; subscribing again replaces
    /// the earlier subscription.
    /// </summary>
    public void Awake()
    {
        rect = GetComponent<RectTransform>();
        UIManager ui = Singleton<UIManager>.Instance;
        ui.OnUIEvent -= OnUIEvent;
        ui.OnUIEvent += OnUIEvent;
    }

    void OnDestroy()
    {
        UIManager ui = Singleton<UIManager>.Instance;
        if (ui) ui.OnUIEvent -= OnUIEvent;
    }

    public void OnUIEvent(UIEventName eventName)
    {
        if (eventName == inEvent)
            Play(inTweens, false, eventName);
        else if (eventName == outEvent)
            Play(outTweens, true, eventName);
    }

    /// <summary>
    /// Plays the in tweens without an event, as chained animations do.
    /// </summary>
    public void PlayInAnimation()
    {
        Play(inTweens, false, inEvent);
    }

    void Play(List<MyTween> tweens, bool playBackward, UIEventName eventName)
    {
        foreach (MyTween tween in tweens)
        {
            if (tween.isActive) tween.Play(this, playBackward, eventName);
        }
    }

    public void OnTweenStarted(Tweener tweener, UIEventName eventName)
    {
        Notify(TweenEvent.OnStart);
    }

    /// <summary>
    /// UIOptimizer applies its OnComplete entries here (its OnStart entries come with the event).
    /// </summary>
    public void OnTweenCompleted(Tweener tweener, UIEventName eventName)
    {
        Notify(TweenEvent.OnComplete);
        Singleton<UIOptimizer>.Instance.EventDetected(eventName, TweenEvent.OnComplete);
    }

    void Notify(TweenEvent tweenEvent)
    {
        foreach (UIEventListener listener in GetComponents<UIEventListener>())
        {
            listener.OnTweenEvent(tweenEvent);
        }
    }
}
