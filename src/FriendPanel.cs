/*
 * One friend row whose look and order follow its PlayerState. Online rows move to the top and
 * offer Duel. Busy rows go to the bottom with the button disabled, and offline rows go to the
 * bottom offering Invite. InviteFriend records who is invited in GameManager before telling
 * UIManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendPanel : MonoBehaviour
{
	public PlayerState CurrentPlayerState;

	public Text nameLabel;

	public Image bgImage;

	public Button button;

	public bool IsBotFriend;

	public Sprite onlineStateBg;

	public Sprite busyStateBg;

	public Sprite offlineStateBg;

	public Text FriendStateText;

	public Text ButtonPressTypeText;

	public FriendPanel()
	{
	}

	public void Initialize(string name, PlayerState state)
	{
		this.nameLabel.text = name;
		this.UpdateState(state);
	}

	public void InviteFriend()
	{
		// Set first so all three values are in place when OnInviteButtonPressed runs.
		Singleton<GameManager>.Instance.IsInvitingFriendToMatch = true;
		Singleton<GameManager>.Instance.IsBotFriend = this.IsBotFriend;
		Singleton<GameManager>.Instance.InvitedFriendName = this.nameLabel.text;
		Singleton<UIManager>.Instance.OnInviteButtonPressed();
	}

	public void RemoveFriend()
	{
		Singleton<CustomFriendsList>.Instance.RemoveFriend(this);
	}

	public void RotateStatus()
	{
		// Swaps only between online and busy; an offline row is left unchanged.
		if (this.CurrentPlayerState == PlayerState.ONLINE)
		{
			this.UpdateState(PlayerState.BUSY);
			return;
		}
		if (this.CurrentPlayerState == PlayerState.BUSY)
		{
			this.UpdateState(PlayerState.ONLINE);
		}
	}

	public void UpdateState(PlayerState state)
	{
		this.CurrentPlayerState = state;
		if (this.CurrentPlayerState == PlayerState.ONLINE)
		{
			this.bgImage.sprite = this.onlineStateBg;
			this.button.interactable = true;
			// Index 0 puts online friends first; the other states move to the last index, so the
			// row updated most recently ends up last.
			base.GetComponent<RectTransform>().SetSiblingIndex(0);
			this.FriendStateText.text = "Online";
			this.ButtonPressTypeText.text = "Duel";
		}
		else if (this.CurrentPlayerState == PlayerState.BUSY)
		{
			this.bgImage.sprite = this.busyStateBg;
			this.button.interactable = false;
			base.GetComponent<RectTransform>().SetSiblingIndex(base.transform.parent.childCount - 1);
			this.FriendStateText.text = "Busy";
			this.ButtonPressTypeText.text = string.Empty;
		}
		else
		{
			this.bgImage.sprite = this.offlineStateBg;
			this.button.interactable = true;
			base.GetComponent<RectTransform>().SetSiblingIndex(base.transform.parent.childCount - 1);
			this.FriendStateText.text = "Offline";
			this.ButtonPressTypeText.text = "Invite";
		}
	}
}
