using System;

/// <summary>
/// A bot's timings and chances; the chances are percentages (0 to 100).
/// </summary>
[Serializable]
public class BotChance
{
    public MinMaxFloat MovementTime;
    public MinMaxFloat ShootingTime;
    public float DodgeChance;
    public float PowerUpShoot;
    public float ShootChance;
    public int NumberOfUpgrades;
    public string DifficultyLevel;

    /// <summary>
    /// A copy with the chances scaled by AIController.DifficultyCurve at the player's win rate.
    /// </summary>
    public BotChance ProcessMultipliers()
    {
        float multiplier = Singleton<AIController>.Instance.DifficultyCurve.Evaluate(Singleton<PlayfabManager>.Instance.PlayerData.PlayerWinRate);
        BotChance processed = (BotChance)MemberwiseClone();
        processed.DodgeChance *= multiplier;
        processed.PowerUpShoot *= multiplier;
        processed.ShootChance *= multiplier;
        return processed;
    }
}
