using UnityEngine;

/// <summary>
/// Tracks whether the unit stands on a revealed tile of its ground, i.e. the opponent can see it.
/// </summary>
public class RenderMod : MonoBehaviour
{
    public bool IsVisible;
    public bool HasBeenVisibleOnce;                  //Seen at least once since the last spawn

    ControlModule CM;

    void Awake()
    {
        CM = GetComponent<ControlModule>();
    }

    void Update()
    {
        if (!CM.HasSpawned)
        {
            return;
        }
        Vector3 cell = CM.GroundObject.GetGridPos(transform.position);
        foreach (var tile in CM.GroundObject.Grid)
        {
            if (tile && tile.transform.position == cell)
            {
                IsVisible = tile.IsRevealed;
            }
        }
        HasBeenVisibleOnce |= IsVisible;
    }
}
