using UnityEngine;

/// <summary>
/// Target marker that grows from near zero to about EndScale over the shell's flight time.
/// </summary>
public class ProjectileFeedback : MonoBehaviour
{
    public Color RendererColor;                    //Renderer's color
    public float EndScale;                         //What scale to end at


    //Cache the object and renderer please
    SpriteRenderer spriteRend;

    public void SetPos(Vector3 pos, float tweenTime)
    {
        // tweenTime must be non-zero. Ground sets EndScale to 1.6 cells when it builds its grid.
        ScaleIncrease = EndScale / tweenTime;
        transform.position = pos;
        transform.localScale = new Vector3(.01f, .01f, 1);
        spriteRend.enabled = true;
        spriteRend.material.color = RendererColor;
        CurrentTweenTime = tweenTime;
        IsTweening = true;

    }

    float CurrentTweenTime;
    float ScaleIncrease;

    bool IsTweening;                                    //Is the quad currently tweening? 

    private void Awake()
    {
        spriteRend = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        //Increment until your CurrentTweenTime is zero by its calculated values
        if (IsTweening)
        {
            CurrentTweenTime -= Time.deltaTime;
            transform.localScale += new Vector3(ScaleIncrease * Time.deltaTime, ScaleIncrease * Time.deltaTime, 0);

            if (CurrentTweenTime <= 0)
            {
                TurnOff();
            }
        }
    }
    void TurnOff()
    {
        spriteRend.enabled = false;             //Turn off the renderer + reset stuff
        CurrentTweenTime = 0;
        IsTweening = false;
    }
}
