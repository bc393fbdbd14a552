using UnityEngine;

/// <summary>
/// Shows a tap marker that fades from full alpha to zero over TweenTime, then hides.
/// </summary>
public class GroundTapFeedback : MonoBehaviour
{
    public float TweenTime;                     //Amount of time to enable/disable the feedback for
    float CurrentTweenTime;
    public Color RendererColor;                    //Renderer's color

    //Cache the renderer and all please
    SpriteRenderer spriteRend;

    bool IsTweening;
    float AlphaIncrease;
    float CurrentAlpha;
    private void Awake()
    {
        spriteRend = GetComponent<SpriteRenderer>();
    }
    //Set the position of this object, reset the CurrentTweenTime and whether or not it's tweening
    public void SetPos(Vector3 pos)
    {
        // TweenTime must be non-zero. Example: a TweenTime of 0.5 fades alpha by 2 per second.
        AlphaIncrease = 1.0f / TweenTime;
        CurrentAlpha = 1;
        transform.position = pos;
        spriteRend.enabled = true;
        // Reading .material gives this renderer its own material instance, so the colour change
        // does not touch other markers.
        spriteRend.material.color = RendererColor;
        CurrentTweenTime = TweenTime;
        IsTweening = true;
    }

    //This gameobject doesn't tween at all if this bool is false, so return
    private void Update()
    {
        if (IsTweening)
        {
            CurrentTweenTime -= Time.deltaTime;
            CurrentAlpha -= AlphaIncrease * Time.deltaTime;
            Color newColor = spriteRend.material.color;
            newColor.a = CurrentAlpha;
            spriteRend.material.color = newColor;
        

            //When the CurrentteenTime falls below 0, turn off this gameobject
            if (CurrentTweenTime <= 0)
            {
                TurnOff();
            }
        }
    }
    //Turn off renderer and reset CurrentTweenTime
    void TurnOff()
    {
        spriteRend.enabled = false;
        CurrentTweenTime = 0;
        IsTweening = false;
    }

}
