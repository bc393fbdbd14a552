/*
 * One incoming invite row: Initialize stores the sender, room and bot flag and shows the name,
 * while Accept and Reject hand this panel to CustomFriendsList.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendInvitePanel : MonoBehaviour
{
	public Text notificationTextLabel;

	public string Name;

	public string RoomID;

	public bool IsBotRequest;

	public FriendInvitePanel()
	{
	}

	public void Accept()
	{
		Singleton<CustomFriendsList>.Instance.AcceptInvite(this);
	}

	public void Initialize(string name, string roomID, bool isBotRequest)
	{
		this.Name = name;
		// An empty room ID falls back to the sender name.
		if (roomID == string.Empty)
		{
			this.RoomID = name;
		}
		else
		{
			this.RoomID = roomID;
		}
		this.IsBotRequest = isBotRequest;
		this.notificationTextLabel.text = string.Format("{0}", name);
	}

	public void Reject()
	{
		Singleton<CustomFriendsList>.Instance.RejectInvite(this);
	}
}
