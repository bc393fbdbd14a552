using UnityEngine;

/// <summary>
/// Told by the AnimateUI on the same object when one of its tweens starts or completes.
/// </summary>
public abstract class UIEventListener : MonoBehaviour
{
    public abstract void OnTweenEvent(TweenEvent tweenEvent);
}
