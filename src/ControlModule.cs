using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hub of one networked tank (the "Unit" prefab): its identity, stats, model and skin, spawning,
/// and the modules that move, shoot, take damage, use power-ups and track visibility.
/// </summary>
public class ControlModule : Photon.MonoBehaviour
{
    #region Fields
    public int PlayerIndex;                          //Photon ID of the owner, 2 for the bot
    public bool HasSpawned;
    public float GameTime;                           //Seconds alive since the last spawn
    public Ground GroundObject;                      //The ground this unit stands on

    public TanksStyle Style;
    public PowerUpType TankPowerUp;
    public float Damage;
    public float AbilityDamage;
    public float Speed;                              //World units per second
    public float ShootingCooldown;

    public List<TankProperties> TankModels;          //One model per TanksStyle, children of the unit
    public TankProperties Props;                     //The model in use

    public HealthMod HealthMod;
    public MovementMod MovementMod;
    public ShootingMod ShootingMod;
    public AbilityMod AbilityMod;
    public RenderMod RenderMod;

    TankInfo Info;
    #endregion

    /// <summary>
    /// Whether this unit belongs to the local player.
    /// </summary>
    public bool IsSelf { get { return PlayerIndex == PhotonNetwork.player.ID; } }

    void Awake()
    {
        HealthMod = GetComponent<HealthMod>();
        MovementMod = GetComponent<MovementMod>();
        ShootingMod = GetComponent<ShootingMod>();
        AbilityMod = GetComponent<AbilityMod>();
        RenderMod = GetComponent<RenderMod>();
    }

    void Update()
    {
        if (HasSpawned)
        {
            GameTime += Time.deltaTime;
        }
    }

    #region Setup
    /// <summary>
    /// Takes the tank's stats with its upgrades and shows its model with the skin (-1 for the default one).
    /// </summary>
    public void SetTankInformation(TanksStyle style, int skinIndex)
    {
        photonView.RPC("NetworkedTankInformation", PhotonTargets.All, PlayerIndex, (int)style, skinIndex);
        Info = Singleton<TankManager>.Instance.Tanks[(int)style];
        TankPowerUp = Info.TankPowerUp;
        ShootingCooldown = Info.ShootingCooldown;
        SetStats(Info.HP.Modified, Info.Damage.Modified, Info.Speed.Modified, Info.AbilityDamage.Modified);
        //The tutorial fight uses its own player damage
        if (IsSelf && Singleton<FTUEManager>.Instance.CurrentFTUEState != FTUEState.Finished)
        {
            Damage = Singleton<TankManager>.Instance.TutorialPlayerDamage;
        }
        Spawn();
    }

    [PunRPC]
    void NetworkedTankInformation(int playerIndex, int style, int skinIndex)
    {
        PlayerIndex = playerIndex;
        Style = (TanksStyle)style;
        TankInfo info = Singleton<TankManager>.Instance.Tanks[style];
        for (int i = 0; i < TankModels.Count; i++)
        {
            TankModels[i].gameObject.SetActive(i == style);
        }
        Props = TankModels[style];
        Props.TankRenderers = new List<MeshRenderer>(Props.GetComponentsInChildren<MeshRenderer>());
        Props.TurretHeadInitialRotation = Props.TurretHead.rotation;
        Texture skin = skinIndex == -1 ? info.DefaultSkin : info.UnlockableSkins[skinIndex].SkinTexture;
        foreach (var rend in Props.TankRenderers)
        {
            rend.material.mainTexture = skin;
        }
        GroundObject = IsSelf ? Singleton<GameManager>.Instance.SelfGround : Singleton<GameManager>.Instance.EnemyGround;
        if (!IsSelf)
        {
            Singleton<Controller>.Instance.EnemyUnit = this;
        }
    }

    /// <summary>
    /// Gives the bot its own upgrade count, spread over the four stats in turn.
    /// </summary>
    public void OverrideUpgradesForBot(int numberOfUpgrades)
    {
        SetStats(Upgraded(Info.HP, (numberOfUpgrades + 3) / 4), Upgraded(Info.Damage, (numberOfUpgrades + 2) / 4),
            Upgraded(Info.Speed, (numberOfUpgrades + 1) / 4), Upgraded(Info.AbilityDamage, numberOfUpgrades / 4));
    }

    float Upgraded(TankStatsData stat, int level)
    {
        return stat.BaseValue + level * stat.PerUpgradeIncrease;
    }

    /// <summary>
    /// The tutorial bot's health.
    /// </summary>
    public void SetTutorialBotUpgrade()
    {
        HealthMod.ModifiedMaximumHealth = Singleton<TankManager>.Instance.TutorialBotHP;
        HealthMod.SetHealth(HealthMod.ModifiedMaximumHealth);
    }

    /// <summary>
    /// Adds the StatAttachments bonus (0 None, 1 Health, 2 Damage, 3 Speed) and records it for the post-game panel.
    /// </summary>
    public void ChooseAttachment(int attachment)
    {
        switch ((StatAttachments)attachment)
        {
            case StatAttachments.Health:
                HealthMod.ModifiedMaximumHealth += Singleton<TankManager>.Instance.HealthIncreaseAttachment;
                break;
            case StatAttachments.Damage:
                Damage += Singleton<TankManager>.Instance.DamageIncreaseAttachment;
                break;
            case StatAttachments.Speed:
                Speed += Singleton<TankManager>.Instance.SpeedIncreaseAttachment;
                break;
        }
        HealthMod.SetHealth(HealthMod.ModifiedMaximumHealth);
        photonView.RPC("NetworkedAttachment", PhotonTargets.All, attachment);
    }

    [PunRPC]
    void NetworkedAttachment(int attachment)
    {
        if (IsSelf)
        {
            Singleton<GameManager>.Instance.SelfInfo.TypeOfAttachment = (StatAttachments)attachment;
        }
        else
        {
            Singleton<GameManager>.Instance.EnemyInfo.TypeOfAttachment = (StatAttachments)attachment;
        }
    }

    void SetStats(float hp, float damage, float speed, float abilityDamage)
    {
        HealthMod.ModifiedMaximumHealth = hp;
        Damage = damage;
        Speed = speed;
        AbilityDamage = abilityDamage;
        HealthMod.SetHealth(hp);
    }
    #endregion

    #region Spawning
    /// <summary>
    /// Brings the unit back at full health with no shield or power-up.
    /// </summary>
    public void Spawn()
    {
        HealthMod.SetShield(false);
        AbilityMod.UsePower();
        HealthMod.SetHealth(HealthMod.ModifiedMaximumHealth);
        photonView.RPC("NetworkedSpawn", PhotonTargets.All, true);
    }

    public void Despawn()
    {
        photonView.RPC("NetworkedSpawn", PhotonTargets.All, false);
    }

    [PunRPC]
    void NetworkedSpawn(bool spawned)
    {
        HasSpawned = spawned;
        Props.gameObject.SetActive(spawned);
        MovementMod.Stop();
        if (spawned)
        {
            GameTime = 0;
            RenderMod.HasBeenVisibleOnce = false;
            Props.TurretHead.rotation = Props.TurretHeadInitialRotation;
        }
        else
        {
            HealthMod.HealthBar.RemoveTarget();
        }
    }
    #endregion

    /// <summary>
    /// Called by this unit's projectile when it collects a power-up.
    /// </summary>
    public void GainMana()
    {
        AbilityMod.GainMana();
    }
}
