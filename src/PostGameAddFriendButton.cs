using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The post-game "add friend" button; it calls PlayfabManager.AddPostGameFriendToPlayFab.
/// </summary>
public class PostGameAddFriendButton : MonoBehaviour
{
    public Button AddButton;

    /// <summary>
    /// Off when the opponent is already a friend or has just been added.
    /// </summary>
    public void SwitchState(bool canAdd)
    {
        AddButton.interactable = canAdd;
    }
}
