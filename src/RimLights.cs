/*
 * Tweens the primary rim's _TintColor to the on or off colour. It flashes the secondary rim by
 * setting the flash colour, then fading its alpha to zero over flashDuration.
 */
using UnityEngine;
using DG.Tweening;

public class RimLights : MonoBehaviour {

    public MeshRenderer primaryRim;
    public MeshRenderer secondaryRim;
    public float flashDuration;
    public float powerOnDuration;
    public float powerOffDuration;

    /// <summary>
    /// These hold the latest tweens; each call replaces the stored reference.
    /// </summary>
    public Tween poweringTween;
    public Tween FlashingTween;

    public Color flashColour;
    public Color powerOnColour;
    public Color powerOffColour;

    public void PowerUpRim() {
        poweringTween = primaryRim.material.DOColor(powerOnColour, "_TintColor", powerOnDuration);
    }

    public void PowerDownRim() {
        poweringTween = primaryRim.material.DOColor(powerOffColour, "_TintColor", powerOffDuration);
    }

    public void FlashRim() {
        secondaryRim.material.SetColor("_TintColor", flashColour);
        FlashingTween = secondaryRim.material.DOFade(0.0f, "_TintColor", flashDuration);
    }

}
