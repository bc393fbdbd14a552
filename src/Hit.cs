using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Damage text placed over a world position, hidden after HideDelay.
/// </summary>
public class Hit : MonoBehaviour
{
    public float HideDelay;           //When to hide the hit text

    public void SetPos(Vector3 pos)
    {
        GetComponent<Text>().enabled = true;

        // Converts to screen coordinates, so the Text must sit on a screen-space canvas. It needs
        // a camera tagged MainCamera.
        transform.position = Camera.main.WorldToScreenPoint(pos);

        // A repeated call before the hide fires adds another pending Hide rather than restarting
        // the first one.
        Invoke("Hide", HideDelay);
    }

    //Hide it
    void Hide()
    {
        GetComponent<Text>().enabled = false;
    }

}
