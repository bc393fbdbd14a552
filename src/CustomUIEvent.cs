/*
 * Groups one value from each UI event enum (scene choice, pre-game, main menu, friends,
 * matchmaking, in-game, post-game, misc) on one component; all but the int are hidden from the
 * default inspector.
 */
using UnityEngine;

public class CustomUIEvent : MonoBehaviour
{
	[HideInInspector]
	public ChooseSceneUIEvent SceneFlag;

	[HideInInspector]
	public PreGameUIEvent PreGameEvents;

	[HideInInspector]
	public MainMenuUIEvent MainMenuEvents;

	[HideInInspector]
	public FriendsUIEvent FriendEvents;

	[HideInInspector]
	public MatchmakingUIEvent MatchmakingEvents;

	[HideInInspector]
	public InGameUIEvent InGameEvents;

	[HideInInspector]
	public PostGameUIEvent PostGameEvents;

	[HideInInspector]
	public MiscUIEvent MiscEvents;

	public int something;

	public CustomUIEvent()
	{
	}
}
