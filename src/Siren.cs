/*
 * ChangeState activates the siren, then takes one of two paths. It either scales up to EndScale
 * with an elastic ease over one second and spins the cone two turns, or shrinks to 0.01 over half
 * a second and deactivates.
 */
using UnityEngine;
using DG.Tweening;

public class Siren : MonoBehaviour {

    public GameObject Cone;

    public float RotationSpeed;

    public float EndScale;

    void Awake() {
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
    }

    public void ChangeState(bool newState) {
        // Activation comes first so the tweens run even when the siren was off.
        gameObject.SetActive(true);
        if (newState) {
            BringPlatformsUp();
        }
        else {
            BringPlatformsDown();
        }
    }

    void TurnOff() {
        gameObject.SetActive(false);
    }

    void GlowPlatforms() {
        Cone.transform.DORotate(new Vector3(0, 720, 0), 2, RotateMode.LocalAxisAdd).SetEase(Ease.InOutQuint);
    }

    void BringPlatformsUp() {
        transform.DOScale(EndScale, 1).SetEase(Ease.OutElastic).OnComplete(GlowPlatforms);
    }

    void BringPlatformsDown() {
        transform.DOScale(0.01f, 0.5f).SetEase(Ease.InCubic).OnComplete(TurnOff);
    }
}
