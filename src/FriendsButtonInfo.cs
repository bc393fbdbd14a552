/*
 * Cross-fades the friend count and add friends canvases in a loop until StopToggling. Update first
 * waits out CurrentHoldTime. It then fades in the canvas named by the state and fades out the
 * other. Once that canvas is fully visible, the state switches and a new hold starts.
 */
using UnityEngine;

public class FriendsButtonInfo : MonoBehaviour
{
	public bool IsToggling = true;

	public FriendsButtonInfo.FriendsToggleState CurrentToggleState;

	public CanvasGroup AddFriendsCanvas;

	public CanvasGroup FriendCountCanvas;

	public float ToggleTime;

	public float HoldTime;

	private float CurrentHoldTime;

	private float AlphaChangePerSecond;

	public FriendsButtonInfo()
	{
	}

	private void Awake()
	{
		// Alpha per second, so a full fade lasts ToggleTime; for example, 0.5 s gives 2 per
		// second, about 15 frames at 60 fps.
		this.AlphaChangePerSecond = 1f / this.ToggleTime;
	}

	private void ShowAddFriends()
	{
		this.CurrentToggleState = FriendsButtonInfo.FriendsToggleState.AddFriend;
		this.CurrentHoldTime = this.HoldTime;
	}

	private void ShowFriendCount()
	{
		this.CurrentToggleState = FriendsButtonInfo.FriendsToggleState.FriendCount;
		this.CurrentHoldTime = this.HoldTime;
	}

	public void StopToggling()
	{
		// Pins the friend count fully visible; with toggling off, Update makes no further changes.
		this.FriendCountCanvas.alpha = 1f;
		this.AddFriendsCanvas.alpha = 0f;
		this.IsToggling = false;
		this.CurrentToggleState = FriendsButtonInfo.FriendsToggleState.None;
		this.CurrentHoldTime = 0f;
	}

	private void Update()
	{
		if (this.IsToggling)
		{
			if (this.CurrentHoldTime > 0f)
			{
				this.CurrentHoldTime = this.CurrentHoldTime - Time.deltaTime;
				return;
			}
			switch (this.CurrentToggleState)
			{
				// None starts the cycle: after one hold, the friend count fades in.
				case FriendsButtonInfo.FriendsToggleState.None:
				{
					this.ShowFriendCount();
					return;
				}
				case FriendsButtonInfo.FriendsToggleState.AddFriend:
				{
					this.AddFriendsCanvas.alpha = Mathf.Clamp(this.AddFriendsCanvas.alpha + this.AlphaChangePerSecond * Time.deltaTime, 0f, 1f);
					this.FriendCountCanvas.alpha = 1f - this.AddFriendsCanvas.alpha;
					if (this.AddFriendsCanvas.alpha >= 1f)
					{
						this.ShowFriendCount();
					}
					return;
				}
				case FriendsButtonInfo.FriendsToggleState.FriendCount:
				{
					this.FriendCountCanvas.alpha = Mathf.Clamp(this.FriendCountCanvas.alpha + this.AlphaChangePerSecond * Time.deltaTime, 0f, 1f);
					this.AddFriendsCanvas.alpha = 1f - this.FriendCountCanvas.alpha;
					if (this.FriendCountCanvas.alpha >= 1f)
					{
						this.ShowAddFriends();
					}
					return;
				}
				// Total and any other value leave both canvases unchanged.
				case FriendsButtonInfo.FriendsToggleState.Total:
				{
					return;
				}
				default:
				{
					return;
				}
			}
		}
	}

	public enum FriendsToggleState
	{
		None = -1,
		AddFriend = 0,
		FriendCount = 1,
		Total = 2
	}
}
