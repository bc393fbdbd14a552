using UnityEngine;

/// <summary>
/// The tutorial finger that bobs over the power-up.
/// </summary>
public class FingerBob : MonoBehaviour
{
    public Vector3 Offset;                           //From the pointed position
    public float BobHeight;
    public float BobSpeed;

    Vector3 BasePos;

    public void Play(Vector3 worldPos)
    {
        // The bob is applied around this point, Offset included.
        BasePos = worldPos + Offset;
        transform.position = BasePos;
        gameObject.SetActive(true);
    }

    public void Stop()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
        // Swings BobHeight above and below BasePos; one cycle takes 2π / BobSpeed seconds.
        transform.position = BasePos + Vector3.up * Mathf.Sin(Time.time * BobSpeed) * BobHeight;
    }
}
