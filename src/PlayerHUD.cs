using UnityEngine;

/// <summary>
/// Holder of one player's in-game UI.
/// </summary>
public class PlayerHUD : MonoBehaviour
{
}
