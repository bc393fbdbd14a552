using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tank's card in the garage carousel; pressing it highlights the tank.
/// </summary>
public class TankSelectionElement : MonoBehaviour
{
    public int TankIndex;
    public Text NameText;
    public Image PortraitImage;
    public Image LockImage;
    public Image HighlightImage;
    public Image SelectedImage;

    /// <summary>
    /// The catalog entry the smart button prices: the highlighted skin in Purchases.Skins when the
    /// tank is owned, else the tank in Purchases.Tanks.
    /// </summary>
    public int CurrentDurableItemsIndex
    {
        get
        {
            TankManager tanks = Singleton<TankManager>.Instance;
            PlayFabPurchasesHandler purchases = Singleton<PlayfabManager>.Instance.Purchases;
            if (tanks.Tanks[TankIndex].IsOwned)
                return purchases.Skins.FindIndex(skin => skin.TankIndex == TankIndex && skin.SkinIndex == tanks.CurrentHighlightedSkin);
            return purchases.Tanks.FindIndex(tank => tank.TankIndex == TankIndex);
        }
    }

    public void SetState(int tankIndex)
    {
        TankIndex = tankIndex;
        TankInfo tank = Singleton<TankManager>.Instance.Tanks[tankIndex];
        NameText.text = tank.TankName;
        PortraitImage.sprite = tank.CharacterSelectSprite;
    }

    public void OnHighlighted(bool state)
    {
        HighlightImage.enabled = state;
    }

    public void OnSelected(bool state)
    {
        SelectedImage.enabled = state;
    }

    /// <summary>
    /// Shows the lock while the tank is not owned.
    /// </summary>
    public void UpdateState()
    {
        LockImage.enabled = !Singleton<TankManager>.Instance.Tanks[TankIndex].IsOwned;
    }

    public void OnClicked()
    {
        Singleton<TankManager>.Instance.OnTankClicked(this);
    }
}
