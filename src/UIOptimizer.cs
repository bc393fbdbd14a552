/*
 * Switches GameObjects on and off in response to UI events. When enabled, Awake subscribes
 * OnUIEvent to the UIManager singleton's event, gathers each trigger's AnimateUI children into
 * per-entry buffers, then applies the startup active state. OnUIEvent applies entries tagged
 * OnStart and EventDetected applies entries tagged OnComplete, so one event name can set one state
 * at a tween's start and another at its end.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class UIOptimizer : Singleton<UIOptimizer>
{
    public bool enableOptimization;

    public List<UIOptimizationTrigger> triggers;

    /// <summary>
    /// Only entries whose subEvent is OnStart react here, and a matching entry in any trigger,
    /// excluded ones included, sets its target's state.
    /// </summary>
    public void OnUIEvent(UIEventName incomingEvent)
    {
        if (!enableOptimization)
        {
            return;
        }

        foreach (var trigger in this.triggers)
        {
            foreach (var triggerData in trigger.eventsData)
            {
                if (incomingEvent == triggerData.eventName && triggerData.subEvent == TweenEvent.OnStart)
                {
                    SetActive(trigger.targetObject, triggerData.stateToSet);
                }
            }
        }
      
    }

    public void EventDetected(UIEventName eventName, TweenEvent subEvent)
    {
        if (!enableOptimization)
        {
            return;
        }

        foreach (var trigger in this.triggers)
        {
            foreach (var triggerData in trigger.eventsData)
            {
                if (eventName == triggerData.eventName && triggerData.subEvent == TweenEvent.OnComplete)
                {
                    SetActive(trigger.targetObject, triggerData.stateToSet);
                }
            }
        }
    }

    public void SetActive(GameObject obj, bool state)
    {
        obj.SetActive(state);
    }

    /// <summary>
    /// Sends the entry's own event name to every AnimateUI in its buffer, which BufferAllComponents
    /// fills, so that must have run first.
    /// </summary>
    public void ForwardEvents(UIOptimizationTriggerData triggerData)
    {
        foreach (var buffer in triggerData.buffer)
        {
            buffer.OnUIEvent(triggerData.eventName);
        }
    }
    

    public void DisableOnAwake()
    {
        foreach (var trigger in triggers)
        {
            if (trigger.excludeFromOptimization)
            {
                continue;
            }
            SetActive(trigger.targetObject, !trigger.turnOffAtAwake);
        }
        
    }

    /// <summary>
    /// Must run before DisableOnAwake, because GetComponentsInChildren without includeInactive
    /// skips inactive objects, so children of an already-disabled target would not be gathered.
    /// </summary>
    public void BufferAllComponents()
    {
        foreach (var trigger in triggers)
        {
            if (trigger.excludeFromOptimization)
            {
                continue;
            }
            foreach (var triggerData in trigger.eventsData)
            {
                var triggerDataReference = triggerData;
                triggerDataReference.buffer = trigger.targetObject.GetComponentsInChildren<AnimateUI>().ToList();
                foreach (var animateUI in triggerDataReference.buffer)
                {
                    // Every child animator is awakened here, including those the filter below then
                    // drops.
                    animateUI.Awake();
                }
                

                // Keeps only animators whose inEvent equals this entry's event name, so each entry
                // of a trigger gets its own list from the same children.
                triggerDataReference.buffer =
                    triggerDataReference.buffer.Where(x => x.inEvent == triggerDataReference.eventName).ToList();
            }
            
        }
    }
    public void Awake()
    {
        if (!enableOptimization)
        {
            return;
        }

        Singleton<UIManager>.Instance.OnUIEvent += OnUIEvent;
        BufferAllComponents();
        DisableOnAwake();
    }

    public void AwakenBuffered()
    {
        foreach (var trigger in triggers)
        {
            foreach (var triggerData in trigger.eventsData)
            {
                foreach (var uiAnimation in triggerData.buffer)
                {
                    uiAnimation.Awake();
                }
            }
        }
    }

    public void OnDestroy()
    {
        if (!enableOptimization)
        {
            return;
        }
        Singleton<UIManager>.Instance.OnUIEvent -= OnUIEvent; 
    }
}
