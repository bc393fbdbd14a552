using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the camera it sits on when the player's tank is hit.
/// </summary>
public class CameraShake : Singleton<CameraShake>
{
    public float Duration = 0.3f;
    public float Magnitude = 0.2f;

    Vector3 RestPosition;

    void Awake()
    {
        RestPosition = transform.localPosition;
    }

    public void ShakeCamera()
    {
        StopAllCoroutines();
        StartCoroutine(Shake());
    }

    IEnumerator Shake()
    {
        float timeLeft = Duration;
        while (timeLeft > 0)
        {
            // The shake fades out over its duration
            float strength = Magnitude * timeLeft / Duration;
            transform.localPosition = RestPosition + new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength), 0);
            timeLeft -= Time.deltaTime;
            yield return null;
        }
        transform.localPosition = RestPosition;
    }
}
