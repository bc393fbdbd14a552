using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Fades a UI image in and out, either once or repeatedly, depending on IsStartingHigher.
/// </summary>
public class HealthFeedbackFlash : MonoBehaviour
{
    public Image SelfImage;                                           //Used to access the material to enable/disable
    public float MaxImageAlpha;                                       //Max Alpha value for the image

    public bool IsStartingHigher;                                     //For the alpha flashing circle - we need a starting point between 0 and its max alpha
                                                                      //For the flashing when getting damaged - we need a starting point of its max alpha
                                                                      //So set the starting point it's higher to its max alpha

    bool IsIncreasing;                                                //Keeps track of wheter the alpha value is increasing or decreasing

    public float FlashLifeTime;                                       //Defines how long you want the cirle to flash when going 0 to 1 or vice versa
    public float IntermittentFlashDelay;                              //Delay between flashes for when the player is in humanshield mode
    float AlphaIncrease;                                              //Used to increase by this alpha value, depending on the flashlifetime


    //Calculate the alpha increasing value
    private void Awake()
    {
        // Uses the fixed timestep, but Flash steps once per rendered frame, so the real flash
        // length depends on frame rate. Example: MaxImageAlpha 1, FlashLifeTime 0.5, fixed step
        // 0.02 gives 0.04 per step.
        AlphaIncrease = (MaxImageAlpha / FlashLifeTime) * Time.fixedDeltaTime;
    }

    //externall called, flash only once
    public void FlashOnce()
    {
        //Before any flash call, stop flashing
        StopFlashing();

        //then flash
        StartCoroutine(Flash());
    }

    //externall called, flash continuously
    public void FlashContinuously()
    {
        //Before any flash call, stop flashing
        StopFlashing();

        //then flash
        StartCoroutine(IntermittentFlash());
    }

    //Called when currently in humanshield
    IEnumerator IntermittentFlash()
    {
        while(true)
        {
            // Each tick starts a new Flash without waiting for the last one to end. If the delay
            // is shorter than a flash, several run at once on the same image.
            StartCoroutine(Flash());
            yield return new WaitForSeconds(IntermittentFlashDelay);
        }
    }

    IEnumerator Flash()
    {
        //Enable the material of the circle if it's not enabled already
        SelfImage.enabled = true;

        while (true)
        {
            //If the alpha is increasing, then increment the color's alpha value by the calculated increase
            if (IsIncreasing)
            {
                //For the case where it only needs to flash once, set the color to max immediately, then decrease
                if (IsStartingHigher)
                {
                    Color newCol = SelfImage.color;
                    newCol.a = MaxImageAlpha;
                    SelfImage.color = newCol;
                    IsIncreasing = false;
                }
                //Else, if we're looping, we go from 0 to 1, then 1 to 0 - these need to be incremental
                else
                {
                    Color newCol = SelfImage.color;
                    newCol.a += AlphaIncrease;
                    if (newCol.a > MaxImageAlpha)
                    {
                        newCol.a = MaxImageAlpha;
                        IsIncreasing = false;
                    }
                    SelfImage.color = newCol;
                }


            }
            //Else, decrement it instead
            else
            {
                Color newCol = SelfImage.color;
                newCol.a -= AlphaIncrease;
                if (newCol.a < 0)
                {
                    newCol.a = 0;
                    SelfImage.color = newCol;

                    //then reset the booleans
                    IsIncreasing = true;

                    //And then disable the image
                    break;
                }

                SelfImage.color = newCol;
            }

            yield return null;
        }
        // Leaves the image disabled and IsIncreasing true, so the next Flash begins with the
        // fade-in step.
        SelfImage.enabled = false;
    }

    //Externall Called - stop flashing the guard circle
    public void StopFlashing()
    {
        StopAllCoroutines();
        Color col = SelfImage.color;
        col.a = 0;
        SelfImage.color = col;
        IsIncreasing = true;
        SelfImage.enabled = false;
    }

}
