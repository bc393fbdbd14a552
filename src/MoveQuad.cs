using UnityEngine;
using System.Collections;

/// <summary>
/// Ground marker that either grows from near zero to EndScale or, when IsAlpha is set, sits at
/// EndScale and fades in.
/// </summary>
public class MoveQuad : MonoBehaviour
{
    public float TweenTime;           //Amount of time to tween the quad for
    public float YOffset;                //How much to offset this move quad by - in the y axis
    public Color RendererColor;          //The color of the renderer
    public float EndScale;

    public MeshRenderer RendObj;        //Used for enabling/disabling the renderer
    float ScaleIncrease;                //How much to increase the quad's scale by over time
    float AlphaIncrease;
    float CurrentAlpha;

    float CurrentTweenTime;             //How long to keep increasing the quad's scale

    public bool IsAlpha;
    //Set the quad at a given pos and then start increasing its scale over time
    public void SetPos(Vector3 pos)
    {
        ScaleIncrease = EndScale / TweenTime;
        // TweenTime must be non-zero. Alpha reaches about 1 by the end, and scale reaches about
        // 0.01 + EndScale.
        AlphaIncrease = 1 / TweenTime;
        CurrentAlpha = 0;
        transform.position = new Vector3(pos.x, pos.y + YOffset, pos.z);
        if (IsAlpha)
        {
 
            transform.localScale = new Vector3(EndScale, EndScale, 1);
        }
        else
        {
            transform.localScale = new Vector3(.01f, .01f, 1);
        }
        RendObj.enabled = true;
        RendObj.material.color = RendererColor;
        CurrentTweenTime = TweenTime;
        // Stops the previous tween so a repeated call restarts the tween cleanly instead of
        // running two at once.
        StopAllCoroutines();
        StartCoroutine(Tween());
    }

    IEnumerator Tween()
    {
        while (CurrentTweenTime > 0)
        {
            if (IsAlpha)
            {
			    CurrentAlpha += AlphaIncrease * Time.deltaTime;
			    Color clr = RendObj.material.color;
			    clr.a = CurrentAlpha;
			    RendObj.material.color = clr;

            }
            else
            {
			    transform.localScale += new Vector3(ScaleIncrease * Time.deltaTime, ScaleIncrease * Time.deltaTime, 0);
            }

            CurrentTweenTime -= Time.deltaTime;
            yield return null;
        }
        TurnOff();
    }

    void TurnOff()
    {
        RendObj.enabled = false;

    }
}
