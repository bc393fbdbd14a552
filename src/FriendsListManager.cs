/*
 * Holds a FriendPanel prefab reference; AddFriendPanelToView, Start and Update do nothing.
 */
using UnityEngine;

public class FriendsListManager : MonoBehaviour
{
	public FriendPanel friendPanelPrefab;

	public FriendsListManager()
	{
	}

	public void AddFriendPanelToView()
	{
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
