using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One skin slot in the garage; pressing it previews the skin, and selects it when owned.
/// </summary>
public class SkinSelectionElement : MonoBehaviour
{
    public int SkinIndex;
    public Image SkinImage;
    public Image LockImage;
    public Image HighlightImage;
    public Image SelectedImage;

    public void SetState(bool unlocked)
    {
        LockImage.enabled = !unlocked;
    }

    public void OnHighlighted(bool state)
    {
        HighlightImage.enabled = state;
    }

    public void OnSelected(bool state)
    {
        SelectedImage.enabled = state;
    }

    public void OnClicked()
    {
        Singleton<TankManager>.Instance.OnSkinClicked(this);
    }
}
