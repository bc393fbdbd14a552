/*
 * Unity UI row for one friend: SetFriendDetails fills the name and status text, ChangeButtonState
 * toggles the invite button, and ReceivedInvite stores a room ID that RoomID returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomFriendUIBar : MonoBehaviour
{
    public Text NameTxt;
    public Text StatTxt;
    public Button InviteButton;
    private string _roomID;
    public string RoomID
    {
        get {
            return _roomID;
        }
        set {
            _roomID = value;
        }
    }
    
    public void InviteFriend()
    {
        
    }
    public void RemoveFriend()
    {
        
    }
    public void SetFriendDetails(string Name, PlayerState status)
    {
        NameTxt.text = Name;
        // Shows the PlayerState member name produced by ToString.
        StatTxt.text = status.ToString();
    }
    public void ReceivedInvite(string roomID)
    {
        RoomID = roomID;
    }
    public void ChangeButtonState(bool newState)
    {
        InviteButton.interactable = newState;
    }
}
