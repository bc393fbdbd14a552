/*
 * Tween-event override returns early for every event except OnComplete.
 */
using UnityEngine;

public class UITankVisiblityController : UIEventListener
{
    public UIEventName eventName;
    public override void OnTweenEvent(TweenEvent tweenEvent)
    {
        if (tweenEvent != TweenEvent.OnComplete)
            return;
        
    }
}
