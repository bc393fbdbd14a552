/*
 * Builds and starts one DOTween animation for a UI element from inspector-set fields, then runs
 * follow-up actions when it finishes. Play checks an optional state gate and adds a per-child
 * stagger to the start delay. It then picks one property to animate (anchored position, scale,
 * rotation, alpha or transform position) and builds a tween whose completion callback routes to
 * OnComplete. OnBegin runs as soon as the tween is created. Play also applies the "at begin"
 * interactable and raycast flags at once. OnComplete later applies the "at end" flags, raises UI
 * events, chains other AnimateUI animations and plays particle systems.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Holds one animation step's settings and is serialized by Unity so it can be edited in the
/// inspector. The image, canvasGroup and text fields act both as configured targets and as caches
/// that Play fills on first use.
/// </summary>
[Serializable]
public class MyTween
{
    public string name;
    public bool isActive = true;
    public Tween scaleTween;
    public float startDelay;
    /// <summary>
    /// Recomputed on every Play call. It is a field only so the value outlives the local scope, and
    /// nothing else reads it.
    /// </summary>
    private float effectiveDelay;
    /// <summary>
    /// When set, the delay grows by cascadingDelay times childNumber. For example, startDelay 0.2
    /// with cascadingDelay 0.1 on child 3 gives 0.2 + 0.3 = 0.5 seconds.
    /// </summary>
    public bool inheritGroupDelay;
    public float duration = 1.0f;
    public Ease ease = Ease.InQuint;
    public TweenType tweenType;
    public TweenTarget target;
    public bool isRelative = false;
    /// <summary>
    /// Only takes effect when checkForState is true. ANY disables the gate even then.
    /// </summary>
    public UIState requiredState = UIState.ANY;
    public bool checkForState;
    /// <summary>
    /// Play assigns newState as soon as the tween is built, before any delay or playback has
    /// elapsed.
    /// </summary>
    public bool setNewStateOnComplete;
    public UIState newState;
    public Vector2 endAnchorPos = new Vector2(0,0);
    public Vector3 endScale = new Vector3(0,0,0);
    public Vector3 endRotation = new Vector3(0,0,0);
    public bool localTransformRotate;
    public float endAlpha = 0;
    public Vector3 endTransformPos = new Vector3(0, 0, 0);
    public bool localTransformMove;
    public Tween tween;

    public bool interactableStateAtBegin;
    public bool interactableStateAtEnd;
    public bool blockRaycastStateAtBegin;
    public bool blockRaycastStateAtEnd;
    public Image image;
    /// <summary>
    /// When an alpha tween runs with this field null, the field is filled from the animated
    /// object's own CanvasGroup and kept for later calls. The TargetCanvasGroup setters then act on
    /// that same object.
    /// </summary>
    public CanvasGroup canvasGroup;
    public Button button;
    public Text text;
    public UISFXType playSFXOnBegin;
    public UISFXType playSFXOnComplete;
    public QuickTweenConfig quickTweenConfig;
    /// <summary>
    /// Passed to SetAutoKill, so DOTween kills the tween once it completes. The Tweener that Play
    /// returns must not be restarted after that.
    /// </summary>
    private bool autoKill = true;

    /// <summary>
    /// OnComplete iterates these three lists with foreach, which throws on a null list. They must
    /// hold at least an empty list before any tween completes.
    /// </summary>
    public List<AnimateUI> PlayOnComplete;
    public List<ParticleSystem> PlayParticlesOnComplete;
    public List<UIEventName> RaiseEventsOnComplete;

    /// <summary>
    /// With DOTween, -1 loops forever. An infinitely looping tween never completes, so OnComplete
    /// and its end actions never run.
    /// </summary>
    public int loops = 0;
    public LoopType loopType = LoopType.Restart;
    
    /// <summary>
    /// Each setter target picks at most one component to change, because the chained ifs compare a
    /// single enum value. NONE skips that setter entirely.
    /// </summary>
    public ColourTweenTarget interactibleSetterBeginTarget = ColourTweenTarget.NONE;
    public ColourTweenTarget interactibleSetterEndTarget = ColourTweenTarget.NONE;
    public ColourTweenTarget blockRaycastSetterBeginTarget = ColourTweenTarget.NONE;
    public ColourTweenTarget blockRaycastSetterEndTarget = ColourTweenTarget.NONE;
    /// <summary>
    /// Chooses which component an Alpha tween fades. Values other than the canvas group, image and
    /// SelfText ones leave the Alpha branch without a tween.
    /// </summary>
    public ColourTweenTarget colourTweenTarget = ColourTweenTarget.SelfCanvasGroup;

    /// <summary>
    /// Returns the started Tweener, or null when the state gate rejects the call. It also returns
    /// null when no branch matches the target. In that case OnBegin is skipped, but the new state
    /// and the begin setters are still applied.
    /// </summary>
    public Tweener Play(AnimateUI animUI,  bool playBackward, UIEventName eventName)
    {
        // The call is skipped only when all three hold. For example, with checkForState true,
        // requiredState Open and the current state Closed, Play returns null before anything
        // changes.
        if (checkForState && animUI.animationState.state!=requiredState  && requiredState!=UIState.ANY)
        {
            return null;
        }

       
        // Every OnComplete lambda below captures this variable, not its value at creation. The
        // callback fires after the assignment finishes, so it receives the built tweener rather
        // than null.
        Tweener tween = null;
        RectTransform rect = animUI.rect;
        Transform trans = animUI.transform;

        // Resetting from startDelay on each call keeps the stagger from piling up over repeated
        // plays.
        effectiveDelay = startDelay;
        if (inheritGroupDelay)
        {
            effectiveDelay += animUI.cascadingDelay * animUI.childNumber;
        }
        
        if (target == TweenTarget.RectXY)
        {
            Vector2 endPos = endAnchorPos;

            // In the FROM branch the chain has no From() call, so the property moves from its
            // current value toward the configured one. The other branch adds From(), which jumps
            // to the configured value and animates back to the current one. The same split repeats
            // in every target block below.
            if (tweenType == TweenType.FROM)
                tween = rect.DOAnchorPos(endPos, duration, false)
                    .SetEase(ease)
                    .SetRelative(isRelative)
                    
                    .SetDelay(effectiveDelay)
                    .SetAutoKill(autoKill)
                    .SetLoops(loops, loopType)
                    .OnComplete(()=>OnComplete(tween, animUI, eventName));
            else
                tween = rect.DOAnchorPos(endPos, duration, false)
                    .SetRelative(isRelative)   
                    .SetEase(ease)
                    .From().SetDelay(effectiveDelay)
                    .SetAutoKill(autoKill)
                    .SetLoops(loops, loopType)
                    .OnComplete(()=>OnComplete(tween, animUI, eventName));

            // Called right after the tween is created, so the start notification and sound happen
            // immediately, even when effectiveDelay is non-zero.
            OnBegin(animUI, tween, eventName);
        }
        else if (target == TweenTarget.RectScale)
        {
            Vector3 endSc = endScale;

            if (tweenType == TweenType.FROM)
                tween = rect.DOScale(endSc, duration)
                    .SetEase(ease)
                    .SetRelative(isRelative)
                    .SetDelay(effectiveDelay)
                    .SetAutoKill(autoKill)
                    .SetLoops(loops, loopType)
                    .OnComplete(()=>OnComplete(tween, animUI, eventName));
            else
                tween = rect.DOScale(endSc, duration)
                    .SetRelative(isRelative).SetEase(ease)
                    .From().SetDelay(effectiveDelay)
                    .SetAutoKill(autoKill)
                    .SetLoops(loops, loopType)
                    .OnComplete(()=>OnComplete(tween, animUI, eventName)); 
                
            OnBegin(animUI, tween, eventName);
            
        }
        else if (target == TweenTarget.TransformScale)
        {
            Vector3 endSc = endScale;

            if (tweenType == TweenType.FROM)
                tween = trans.DOScale(endSc, duration)
                    .SetEase(ease)
                    .SetRelative(isRelative)
                    .SetDelay(effectiveDelay)
                    .SetAutoKill(autoKill)
                    .SetLoops(loops, loopType)
                    .OnComplete(()=>OnComplete(tween, animUI, eventName));
            else
                tween = trans.DOScale(endSc, duration)
                    .SetRelative(isRelative).SetEase(ease)
                    .From().SetDelay(effectiveDelay)
                    .SetAutoKill(autoKill)
                    .SetLoops(loops, loopType)
                    .OnComplete(()=>OnComplete(tween, animUI, eventName));
                
            OnBegin(animUI, tween, eventName);
        }
        else if (target == TweenTarget.RectRotation)
        {
            Vector3 endRot = endRotation;

            // This inner if-else has no braces. Its else binds to the nearest if, and the
            // following else-if pairs with the tweenType check. The TransformRotation block uses
            // the same layout.
            if (tweenType == TweenType.FROM)
                if (localTransformRotate)
                {
                    tween = rect.DOLocalRotate(endRot, duration).SetEase(ease).SetRelative(isRelative)
                        .SetDelay(effectiveDelay)
                        .SetAutoKill(autoKill)
                        .SetLoops(loops, loopType)
                        .OnComplete(()=>OnComplete(tween, animUI, eventName));
                
                    OnBegin(animUI, tween, eventName);
                }
                else
                {
                    tween = rect.DORotate(endRot, duration).SetEase(ease).SetRelative(isRelative)
                        .SetDelay(effectiveDelay)
                        .SetAutoKill(autoKill)
                        .SetLoops(loops, loopType)
                        .OnComplete(()=>OnComplete(tween, animUI, eventName));
                
                    OnBegin(animUI, tween, eventName);
                }
            else if (localTransformRotate)
            {
                // DOLocalRotate works on localEulerAngles, relative to the parent. DORotate in the
                // sibling branch works on world rotation.
                tween = rect.DOLocalRotate(endRot, duration).SetRelative(isRelative).From()
                    .SetDelay(effectiveDelay)
                    .SetAutoKill(autoKill)
                    .SetLoops(loops, loopType)
                    .OnComplete(()=>OnComplete(tween, animUI, eventName));
                
                OnBegin(animUI, tween, eventName);
            }
            else
            {
                tween = rect.DORotate(endRot, duration).SetRelative(isRelative).From()
                    .SetDelay(effectiveDelay)
                    .SetAutoKill(autoKill)
                    .SetLoops(loops, loopType)
                    .OnComplete(()=>OnComplete(tween, animUI, eventName));
                
                OnBegin(animUI, tween, eventName);
            }
        }
        else if (target == TweenTarget.Alpha)
        {
            // Self and Target variants share a path here. The only difference is whether the field
            // was already set; if not, it falls back to this object's component.
            if (colourTweenTarget == ColourTweenTarget.SelfCanvasGroup
                || colourTweenTarget == ColourTweenTarget.TargetCanvasGroup)
            {
                // GetComponent returns null when the component is absent, and DOFade would then
                // fail on the null target.
                if(canvasGroup==null)
                    canvasGroup = rect.GetComponent<CanvasGroup>();

                if (tweenType == TweenType.FROM)
                {
                    tween = canvasGroup.DOFade(endAlpha, duration).SetRelative(isRelative)
                        .SetDelay(effectiveDelay)
                        .SetAutoKill(autoKill)
                        .SetLoops(loops, loopType)
                        .OnComplete(()=>OnComplete(tween, animUI, eventName)); 
                    
                    OnBegin(animUI, tween, eventName);
                }
                else
                {
                    tween = canvasGroup.DOFade(endAlpha, duration).SetRelative(isRelative).From()
                        .SetDelay(effectiveDelay)
                        .SetAutoKill(autoKill)
                        .SetLoops(loops, loopType)
                        .OnComplete(()=>OnComplete(tween, animUI, eventName));
                    
                    OnBegin(animUI, tween, eventName);
                }
            }
            else if(colourTweenTarget == ColourTweenTarget.SelfImage
                    || colourTweenTarget == ColourTweenTarget.TargetImage)
            {
                // Same lookup-and-cache rule as the canvas group: an already assigned image wins
                // over this object's own Image.
                if(image==null)
                    image = rect.GetComponent<Image>();
                
                if (tweenType == TweenType.FROM)
                {
                    tween = image.DOFade(endAlpha, duration).SetRelative(isRelative)
                        .SetDelay(effectiveDelay)
                        .SetAutoKill(autoKill)
                        .SetLoops(loops, loopType)
                        .OnComplete(()=>OnComplete(tween, animUI, eventName)); 
                    OnBegin(animUI, tween, eventName);
                }
                else
                {
                    tween = image.DOFade(endAlpha, duration).SetRelative(isRelative).From()
                        .SetDelay(effectiveDelay)
                        .SetAutoKill(autoKill)
                        .SetLoops(loops, loopType)
                        .OnComplete(()=>OnComplete(tween, animUI, eventName));
                    
                    OnBegin(animUI, tween, eventName);
                }
            }
            else if (colourTweenTarget == ColourTweenTarget.SelfText)
            {
                // The Text found here is stored in the field and reused on later calls.
                if (text == null)
                    text = rect.GetComponent<Text>();
                
                if (tweenType == TweenType.FROM)
                {
                    tween = text.DOFade(endAlpha, duration).SetRelative(isRelative)
                        .SetDelay(effectiveDelay)
                        .SetAutoKill(autoKill)
                        .SetLoops(loops, loopType)
                        .OnComplete(()=>OnComplete(tween, animUI, eventName));
                    OnBegin(animUI, tween, eventName);
                }
                else
                {
                    tween = text.DOFade(endAlpha, duration).SetRelative(isRelative).From()
                        .SetDelay(effectiveDelay)
                        .SetAutoKill(autoKill)
                        .SetLoops(loops, loopType)
                        .OnComplete(()=>OnComplete(tween, animUI, eventName));
                    
                    OnBegin(animUI, tween, eventName);
                }
            }
        }
        else if (target == TweenTarget.TransformPosXYZ)
        {
            // DOLocalMove tweens localPosition and DOMove tweens world position, chosen by
            // localTransformMove.
            Vector3 newPos = endTransformPos;
            Transform transf = animUI.transform;

            if (tweenType == TweenType.FROM)
            {
                if (localTransformMove)
                {
                    tween = transf.DOLocalMove(newPos, duration).SetEase(ease).SetRelative(isRelative)
                        .SetDelay(effectiveDelay)
                        .SetAutoKill(autoKill)
                        .SetLoops(loops, loopType)
                        .OnComplete(()=>OnComplete(tween, animUI, eventName));
                    
                    OnBegin(animUI, tween, eventName);
                }
                else
                {
                    tween = transf.DOMove(newPos, duration).SetEase(ease).SetRelative(isRelative)
                        .SetDelay(effectiveDelay)
                        .SetAutoKill(autoKill)
                        .SetLoops(loops, loopType)
                        .OnComplete(()=>OnComplete(tween, animUI, eventName));
                    
                    OnBegin(animUI, tween, eventName);
                }
            }
            else if (localTransformMove)
            {
                tween = transf.DOLocalMove(newPos, duration).SetRelative(isRelative).From()
                    .SetEase(ease).SetDelay(effectiveDelay)
                    .SetAutoKill(autoKill)
                    .SetLoops(loops, loopType)
                    .OnComplete(()=>OnComplete(tween, animUI, eventName));
                
                OnBegin(animUI, tween, eventName);
            }
            else
            {
                tween = transf.DOMove(newPos, duration).SetRelative(isRelative).From()
                    .SetEase(ease).SetDelay(effectiveDelay)
                    .SetAutoKill(autoKill)
                    .SetLoops(loops, loopType)
                    .OnComplete(()=>OnComplete(tween, animUI, eventName));
                
                OnBegin(animUI, tween, eventName);
            }
        }
        else if (target == TweenTarget.TransformRotation)
        {
            Vector3 endRot = endTransformPos;
            Transform transf = animUI.transform;

            if (tweenType == TweenType.FROM)
                if (localTransformRotate)
                {
                    // RotateMode.Fast takes the shortest path and never turns more than 360
                    // degrees, so a target of 370 behaves like 10.
                    tween = transf.DOLocalRotate(endRot, duration, RotateMode.Fast).SetEase(ease).SetRelative(isRelative)
                        .SetDelay(effectiveDelay)
                        .SetAutoKill(autoKill)
                        .SetLoops(loops, loopType)
                        .OnComplete(()=>OnComplete(tween, animUI, eventName));
                    
                    OnBegin(animUI, tween, eventName);
                }
                else
                {
                    tween = transf.DORotate(endRot, duration, RotateMode.Fast).SetEase(ease).SetRelative(isRelative)
                        .SetDelay(effectiveDelay)
                        .SetAutoKill(autoKill)
                        .SetLoops(loops, loopType)
                        .OnComplete(()=>OnComplete(tween, animUI, eventName));
                    
                    OnBegin(animUI, tween, eventName);
                }
            else if (localTransformRotate)
            {
                tween = transf.DOLocalRotate(endRot, duration, RotateMode.Fast).SetRelative(isRelative).From()
                    .SetDelay(effectiveDelay)
                    .SetAutoKill(autoKill)
                    .SetLoops(loops, loopType)
                    .OnComplete(()=>OnComplete(tween, animUI, eventName));
                
                OnBegin(animUI, tween, eventName);
            }
            else
            {
                tween = transf.DORotate(endRot, duration, RotateMode.Fast).SetRelative(isRelative).From()
                    .SetDelay(effectiveDelay)
                    .SetAutoKill(autoKill)
                    .SetLoops(loops, loopType)
                    .OnComplete(()=>OnComplete(tween, animUI, eventName));
                
                OnBegin(animUI, tween, eventName);
            }
        }

        // Runs whenever setNewStateOnComplete is true, even when the tween is null. A later Play
        // with checkForState compares against this new state straight away.
        if (setNewStateOnComplete) animUI.animationState.state = newState;
        
        // These begin setters run synchronously at Play time, before any delay, so the element's
        // input state changes before the tween visibly starts.
        if (interactibleSetterBeginTarget != ColourTweenTarget.NONE)
        {
            if (interactibleSetterBeginTarget == ColourTweenTarget.SelfButton)
            {
                // GetComponent looks on the AnimateUI's own GameObject. A missing Button or
                // CanvasGroup there throws when the property is set.
                animUI.GetComponent<Button>().interactable = interactableStateAtBegin;
            } 
            if (interactibleSetterBeginTarget == ColourTweenTarget.TargetButton)
            {
                button.GetComponent<Button>().interactable = interactableStateAtBegin;
            }
            if (interactibleSetterBeginTarget == ColourTweenTarget.SelfCanvasGroup)
            {
                animUI.GetComponent<CanvasGroup>().interactable = interactableStateAtBegin;
            } 
            if (interactibleSetterBeginTarget == ColourTweenTarget.TargetCanvasGroup)
            {
                // Uses whatever canvasGroup holds at this moment, which includes a component
                // cached by an earlier alpha tween.
                canvasGroup.interactable = interactableStateAtBegin;
            } 
            if (interactibleSetterBeginTarget == ColourTweenTarget.SelfImage)
            {
            } 
            if (interactibleSetterBeginTarget == ColourTweenTarget.TargetImage)
            {
            } 
            if (interactibleSetterBeginTarget == ColourTweenTarget.SelfText)
            {
            } 
        }
        
        // blocksRaycasts on a CanvasGroup affects the whole subtree. raycastTarget on an Image or
        // Text affects only that graphic.
        if (blockRaycastSetterBeginTarget != ColourTweenTarget.NONE)
        {
            if (blockRaycastSetterBeginTarget == ColourTweenTarget.SelfButton)
            {
            } 
            if (blockRaycastSetterBeginTarget == ColourTweenTarget.TargetButton)
            {
            }
            if (blockRaycastSetterBeginTarget == ColourTweenTarget.SelfCanvasGroup)
            {
                animUI.GetComponent<CanvasGroup>().blocksRaycasts = blockRaycastStateAtBegin;
            } 
            if (blockRaycastSetterBeginTarget == ColourTweenTarget.TargetCanvasGroup)
            {
                canvasGroup.blocksRaycasts = blockRaycastStateAtBegin;
            } 
            if (blockRaycastSetterBeginTarget == ColourTweenTarget.SelfImage)
            {
                animUI.GetComponent<Image>().raycastTarget = blockRaycastStateAtBegin;
            } 
            if (blockRaycastSetterBeginTarget == ColourTweenTarget.TargetImage)
            {
                image.raycastTarget = blockRaycastStateAtBegin;
            }
            if (blockRaycastSetterBeginTarget == ColourTweenTarget.SelfText)
            {
                animUI.GetComponent<Text>().raycastTarget = blockRaycastStateAtBegin;
            } 
        }

        // The caller gets the DOTween handle and can kill or await it. autoKill makes it invalid
        // after completion.
        return tween;
    }

    /// <summary>
    /// Tells the owning AnimateUI that this tween started, then plays the begin sound through the
    /// shared AudioManager singleton.
    /// </summary>
    public void OnBegin(AnimateUI animUI, Tweener tweener, UIEventName eventName)
    {
        animUI.OnTweenStarted(tweener, eventName);
        Singleton<AudioManager>.Instance.PlayUIAudio(playSFXOnBegin);
    }
    
    /// <summary>
    /// Called from DOTween's completion callback after the last loop. The AnimateUI is notified
    /// first, and the other follow-up actions run after it in order.
    /// </summary>
    public void OnComplete(Tweener tweener, AnimateUI animUI, UIEventName eventName)
    {
        animUI.OnTweenCompleted(tweener, eventName);
        Singleton<AudioManager>.Instance.PlayUIAudio(playSFXOnComplete);

        //raised events
        foreach (UIEventName raisedEvent in RaiseEventsOnComplete)
        {
           Singleton<UIManager>.Instance.OnUIEvent.Invoke(raisedEvent);
        }
        
        //play other UI components
        foreach (AnimateUI animateUi in  PlayOnComplete)
        {
            // Starts the in-animation of each listed element, which is how one tween chains others
            // without a central sequence.
            animateUi.PlayInAnimation();
        }
        
        //play particles
        foreach (ParticleSystem particle in PlayParticlesOnComplete)
        {
            // The particle systems start only at completion, so their timing includes
            // effectiveDelay and every loop.
            particle.Play();
        }
        
        //interactibility
        if (interactibleSetterEndTarget != ColourTweenTarget.NONE)
        {
            if (interactibleSetterEndTarget == ColourTweenTarget.SelfButton)
            {
                animUI.GetComponent<Button>().interactable = interactableStateAtEnd;
            } 
            if (interactibleSetterEndTarget == ColourTweenTarget.TargetButton)
            {
                // Sets the field directly. The begin setter instead looks up a Button on that same
                // object.
                button.interactable = interactableStateAtEnd;
            }
            if (interactibleSetterEndTarget == ColourTweenTarget.SelfCanvasGroup)
            {
                animUI.GetComponent<CanvasGroup>().interactable = interactableStateAtEnd;
            } 
            if (interactibleSetterEndTarget == ColourTweenTarget.TargetCanvasGroup)
            {
                canvasGroup.interactable = interactableStateAtEnd;
            } 
            if (interactibleSetterEndTarget == ColourTweenTarget.SelfImage)
            {
            } 
            if (interactibleSetterEndTarget == ColourTweenTarget.TargetImage)
            {
            } 
            if (interactibleSetterEndTarget == ColourTweenTarget.SelfText)
            {
            } 
        }
        
        // These run last, after the chained animations and particles have been started within this
        // same call.
        if (blockRaycastSetterEndTarget != ColourTweenTarget.NONE)
        {
            if (blockRaycastSetterEndTarget == ColourTweenTarget.SelfButton)
            {
            } 
            if (blockRaycastSetterEndTarget == ColourTweenTarget.TargetButton)
            {
            }
            if (blockRaycastSetterEndTarget == ColourTweenTarget.SelfCanvasGroup)
            {
                animUI.GetComponent<CanvasGroup>().blocksRaycasts = blockRaycastStateAtEnd;
            } 
            if (blockRaycastSetterEndTarget == ColourTweenTarget.TargetCanvasGroup)
            {
                canvasGroup.blocksRaycasts = blockRaycastStateAtEnd;
            } 
            if (blockRaycastSetterEndTarget == ColourTweenTarget.SelfImage)
            {
                animUI.GetComponent<Image>().raycastTarget = blockRaycastStateAtEnd;
            } 
            if (blockRaycastSetterEndTarget == ColourTweenTarget.TargetImage)
            {
                image.raycastTarget = blockRaycastStateAtEnd;
            }
            if (blockRaycastSetterEndTarget == ColourTweenTarget.SelfText)
            {
                animUI.GetComponent<Text>().raycastTarget = blockRaycastStateAtEnd;
            } 
        }
    }
}
