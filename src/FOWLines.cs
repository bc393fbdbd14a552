using UnityEngine;

/// <summary>
/// The fog-of-war lines over the grounds, shown during a match.
/// </summary>
public class FOWLines : MonoBehaviour
{
    public void SwitchState(bool on)
    {
        gameObject.SetActive(on);
    }
}
