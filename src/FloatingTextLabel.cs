using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A damage number shown over a point of the arena.
/// </summary>
public class FloatingTextLabel : MonoBehaviour
{
    public Text Label;

    public void Play(string text, Vector3 worldPos)
    {
        Label.text = text;
        // The label sits on a screen-space canvas, where positions are screen points.
        transform.position = Camera.main.WorldToScreenPoint(worldPos);
    }
}
