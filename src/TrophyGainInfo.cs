using System;

/// <summary>
/// The trophies a match is worth, from title data.
/// </summary>
[Serializable]
public class TrophyGainInfo
{
    public int TrophiesOnWin;
    public int TrophiesOnLoss;

    /// <summary>
    /// A magnitude: callers add it on a win and subtract it on a loss.
    /// </summary>
    public int GetTrophyChange(bool won)
    {
        return won ? TrophiesOnWin : TrophiesOnLoss;
    }
}
