using System.Collections;
using UnityEngine;

/// <summary>
/// Fires the unit's projectiles at the opponent's ground or the river, with the shooting cooldown and the charged power-up.
/// </summary>
public class ShootingMod : MonoBehaviour
{
    public string ProjectilePrefab = "Projectile";   //Prefab name for PhotonNetwork.Instantiate
    public float TripleShotDelay = 0.2f;
    public int ShootingCommandsSent;
    public Projectile LastProjectile;
    public Vector3 ShootPos;                         //The last target
    public bool HasPowerShotConnected;               //A power shot damages only the first unit it hits

    ControlModule CM;
    float Cooldown;

    void Awake()
    {
        CM = GetComponent<ControlModule>();
    }

    void Update()
    {
        Cooldown -= Time.deltaTime;
    }

    /// <summary>
    /// Shoots at a cell of the opponent's ground, or (normalShot false) at the river, where the projectile ends.
    /// </summary>
    public void StartCasting(Vector3 target, bool normalShot)
    {
        if (Cooldown > 0 || !CM.HasSpawned)
        {
            return;
        }
        Cooldown = CM.ShootingCooldown;
        ShootingCommandsSent++;
        ShootPos = target;

        Vector3 aim = target - CM.Props.TurretHead.position;
        aim.y = 0;
        CM.Props.TurretHead.rotation = Quaternion.LookRotation(aim);
        CM.Props.Turret.MuzzleVFX.Play();
        CM.Props.Turret.MuzzleSmoke.Play();

        PowerUpType power = normalShot ? CM.AbilityMod.UsePower() : PowerUpType.None;
        Ground opponentGround = CM.GroundObject == Singleton<GameManager>.Instance.SelfGround ? Singleton<GameManager>.Instance.EnemyGround : Singleton<GameManager>.Instance.SelfGround;
        switch (power)
        {
            case PowerUpType.PowerShot:
                //Five shells on the cell and its four neighbours
                HasPowerShotConnected = false;
                foreach (var pos in opponentGround.GetAdjacentPos(target))
                {
                    Fire(pos, power, true, false);
                }
                break;
            case PowerUpType.Laser:
                //A beam along the whole line of cells in front of the tank
                HasPowerShotConnected = false;
                foreach (var pos in opponentGround.GridPosition)
                {
                    if (Mathf.Abs(pos.x - target.x) < 0.01f)
                    {
                        Fire(pos, power, true, false);
                    }
                }
                break;
            case PowerUpType.TripleShot:
                StartCoroutine(TripleShot(target));
                break;
            default:
                Fire(target, PowerUpType.None, false, !normalShot);
                break;
        }

        //The bot may dodge the player's shot
        if (normalShot && CM == Singleton<Controller>.Instance.ControlledUnit && Singleton<GameManager>.Instance.CurrentRoomState == RoomState.Singleplayer)
        {
            Singleton<AIController>.Instance.TakeEvasiveAction();
        }
    }

    IEnumerator TripleShot(Vector3 target)
    {
        for (int i = 0; i < 3; i++)
        {
            Fire(target, PowerUpType.TripleShot, false, false);
            yield return new WaitForSeconds(TripleShotDelay);
        }
    }

    void Fire(Vector3 target, PowerUpType type, bool isPowerShot, bool endsInRiver)
    {
        LastProjectile = PhotonNetwork.Instantiate(ProjectilePrefab, transform.position, Quaternion.identity, 0).GetComponent<Projectile>();
        LastProjectile.Shoot(CM, target, type, type == PowerUpType.None ? CM.Damage : CM.AbilityDamage, isPowerShot, tag, CM.PlayerIndex, endsInRiver);
    }
}
