using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The garage's skin slots: the default skin and a fixed set of unlockable slots.
/// </summary>
public class SkinsPanel : MonoBehaviour
{
    public SkinSelectionElement DefaultSkin;
    public List<SkinSelectionElement> UnlockableSkins;

    /// <summary>
    /// Numbers the slots as TankManager reads them: -1 for the default skin, then 0, 1, ...
    /// </summary>
    public void Initialize()
    {
        DefaultSkin.SkinIndex = -1;
        for (int i = 0; i < UnlockableSkins.Count; i++)
        {
            UnlockableSkins[i].SkinIndex = i;
        }
    }
}
