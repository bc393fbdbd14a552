using UnityEngine;

/// <summary>
/// A unit's health and shield: damage, the health bars and the loss at zero health.
/// </summary>
public class HealthMod : MonoBehaviour
{
    public bool CantDie;                             //Tutorial units never go below 1
    public float CurrentHealth;
    public float ModifiedMaximumHealth;              //The tank's HP with upgrades and attachment
    public bool HasShield;
    public Shield ShieldObject;                      //Shown while the shield power-up is up

    ControlModule CM;

    void Awake()
    {
        CM = GetComponent<ControlModule>();
    }

    /// <summary>
    /// This unit's bar: the self or the enemy one.
    /// </summary>
    public FollowTransformWidget HealthBar
    {
        get { return CM.IsSelf ? Singleton<UIManager>.Instance.SelfHealthBar : Singleton<UIManager>.Instance.EnemyHealthBar; }
    }

    /// <summary>
    /// Applies the damage; false when it was not taken (a shield blocked it, or the unit is down).
    /// </summary>
    public bool TakeDamage(float dmg)
    {
        if (!CM.HasSpawned || CurrentHealth <= 0)
        {
            return false;
        }
        if (HasShield)
        {
            SetShield(false);
            Singleton<GameManager>.Instance.ShowShieldBlockedFX(transform.position, CM.PlayerIndex);
            return false;
        }
        SetHealth(Mathf.Max(CurrentHealth - dmg, CantDie ? 1 : 0));
        if (CM.IsSelf)
        {
            Singleton<GameManager>.Instance.HitFlashObject.FlashOnce();
        }
        if (CurrentHealth <= 0)
        {
            Singleton<GameManager>.Instance.GameLost(CM.PlayerIndex, transform.position);
        }
        return true;
    }

    public bool IsFullHealth()
    {
        return CurrentHealth >= ModifiedMaximumHealth;
    }

    /// <summary>
    /// Refreshes this unit's health bar.
    /// </summary>
    public void UpdateHealth()
    {
        HealthBar.SetTarget(transform);
        HealthBar.SetHealthBarFill(CurrentHealth / ModifiedMaximumHealth);
    }

    /// <summary>
    /// Sets the health here and on every client.
    /// </summary>
    public void SetHealth(float health)
    {
        CurrentHealth = health;
        CM.photonView.RPC("NetworkedHealth", PhotonTargets.All, health, ModifiedMaximumHealth);
    }

    [PunRPC]
    void NetworkedHealth(float health, float maxHealth)
    {
        CurrentHealth = health;
        ModifiedMaximumHealth = maxHealth;
        UpdateHealth();
    }

    public void SetShield(bool on)
    {
        HasShield = on;
        CM.photonView.RPC("NetworkedShield", PhotonTargets.All, on);
    }

    [PunRPC]
    void NetworkedShield(bool on)
    {
        HasShield = on;
        ShieldObject.gameObject.SetActive(on);
    }
}
