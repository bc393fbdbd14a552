using UnityEngine;

/// <summary>
/// The versus screen shown while matchmaking, filled by TankManager.
/// </summary>
public class MatchmakingPanel : MonoBehaviour
{
    public MatchmakingPlayerCard SelfInfo;
    public MatchmakingPlayerCard OpponentInfo;
}
