using UnityEngine;

/// <summary>
/// The power-ups a unit collects: the tank's own power, or a roll of GameManager's chances when it has all of them.
/// </summary>
public class AbilityMod : MonoBehaviour
{
    public int ManaGained;                           //Power-ups collected
    public PowerUpType CurrentPower;                 //Charged for the next shot

    ControlModule CM;

    void Awake()
    {
        CM = GetComponent<ControlModule>();
    }

    /// <summary>
    /// A shield goes up at once; any other power charges the next shot.
    /// </summary>
    public void GainMana()
    {
        ManaGained++;
        PowerUpType power = CM.TankPowerUp;
        if (power == PowerUpType.All || power == PowerUpType.None)
        {
            power = RollPower();
        }
        if (power == PowerUpType.Shield)
        {
            CM.HealthMod.SetShield(true);
        }
        else
        {
            CurrentPower = power;
            CM.Props.Turret.PowerUpChargedVFX.Play();
        }
    }

    /// <summary>
    /// Returns the charged power and clears it.
    /// </summary>
    public PowerUpType UsePower()
    {
        PowerUpType power = CurrentPower;
        CurrentPower = PowerUpType.None;
        CM.Props.Turret.PowerUpChargedVFX.Stop(true);
        return power;
    }

    PowerUpType RollPower()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        float roll = Random.Range(0f, gm.PowerShotChance + gm.LaserChance + gm.ShieldChance + gm.TripleShotChance);
        if ((roll -= gm.PowerShotChance) < 0) return PowerUpType.PowerShot;
        if ((roll -= gm.LaserChance) < 0) return PowerUpType.Laser;
        if ((roll -= gm.ShieldChance) < 0) return PowerUpType.Shield;
        return PowerUpType.TripleShot;
    }
}
