using UnityEngine;
using PigeonCoopToolkit.Effects.Trails;
using PigeonCoopToolkit.Utillities;
/// <summary>
/// Networked shell that flies on a Bezier arc and, on its owner's client, applies damage or
/// collects power-ups on arrival.
/// </summary>
public class Projectile : Photon.MonoBehaviour
{
    public float Damage;                                     //This projectile's damage
    public float ProjectileSpeed;                            //The movement speed of the projectile 
    public float ProjectileHeight;                           //Used for calculations

    public float ProjectileTime;                             //The time for the projectile to reach from start to end

    public float VFXYHeight;                                 //Defines how high the explosion should be displayed after it's exploded

    public LayerMask HitLayer;                               //Used for explosion hitlayer checks

    public float ProjectileExplosionAreaPercentage = 85;     //How much area should our projectile have, this is also used in other classes

    public Transform explosionVFX;                           //The vfx to instantiate when this projectile explodes
    public SmoothTrail TrailObj;                             //Projectile trail - this is for the enemy to see a trail also

    public PowerUpType CurrentType;                          //Defines this projectile's type - special, power up, or gun
    public ControlModule ControllingUnit;                    //For calculations, this is used to keep track of who shot the projectile

    float CurveDelta;                                         //Projectile delta - for calculations
    float CurrentCurveValue;                                  //Projectile delta - for calculations

    //Both these PositionVectors are for calculating the projectile's position from A to B
    Vector3 StartPosition;
    Vector3 TargetPosition;

    //Just boolean checks to see when the projectile's been shot and where it needs to go
    bool IsShot;
    bool RiverShot;
    bool IsPowerShot;

    public Vector3 AutoRotate;                                //For the gyrowheel projectile to rotate
    int PlayerID;

    //Externally called - make the projectile shoot
    public void Shoot(ControlModule cm, Vector3 targetPos, PowerUpType type, float damage, bool isPowerShot, string newTag, int playerID, bool endsInRiver)
    {
        //Store a bunch of values
        ControllingUnit = cm;
        CurrentType = type;
        Damage = damage;
        PlayerID = playerID;

        //Each projectile has their own tag - so that the explosions only hit the opposite unit
        tag = newTag;

        //All projectiles share the same trail object - so in network terms, we need to enable that trail for this projectile to have it
        //We also store whether it's a power shot or not - and store it locally instead
        IsPowerShot = isPowerShot;
        photonView.RPC("NetworkedShoot", PhotonTargets.All, targetPos, Damage, PhotonNetwork.time, playerID);
        AudioManager.Instance.PlayClip(SFXType.ProjectileSpawn);

        RiverShot = endsInRiver;
    }

    [PunRPC]
    void NetworkedShoot(Vector3 targetPos, float damage, double shootTime, int playerID)
    {
        TrailObj.Emit = true;
        IsShot = true;

        //We need this to calculate the delay between the shoot time and current time
        CurveDelta = 1.0f / ProjectileTime;

        //In the event that the client's unit is not yourntrollin - it needs to move in opposite direction
        StartPosition = transform.position;
        // The two players see mirrored boards, so non-owners flip Z for the start and target
        // positions.
        if (!photonView.isMine)
        {
            StartPosition.z = -StartPosition.z;
            targetPos.z = -targetPos.z;
            transform.position = StartPosition;
        }

        //Now we calculate the delay in MS (Divide by 1000)
        double timeDifference = shootTime - PhotonNetwork.time;
        timeDifference *= 0.001f;

        //CurrentCurveValue is what we multiply to CubicBezierFormula to find the new position
        //So we need to change it based on the delay, then adjust it when moving as well

        //As to how much of the cubic bezier path we've taken so far
        CurrentCurveValue = CurveDelta * (float)timeDifference;
        TargetPosition = targetPos;

        //Set the feedback circles at its target gridcell
        if(playerID != Controller.Instance.ControlledUnit.PlayerIndex )
        {
            GameManager.Instance.OpponentProjectileFeedback.SetPos(targetPos, ProjectileTime);
        }
        else
        {
            GameManager.Instance.SelfProjectileFeedback.SetPos(targetPos, ProjectileTime);
        }
    }

    void Update()
    {
        if (IsShot)
        {
            //Just increment it by the calculated projectiletime, adjust launch angles, and check distance
            ProjectileTime -= Time.deltaTime;
            // Example: ProjectileTime 2 with 0.5s left gives a curve value of 1 - 0.5*0.5 = 0.75.
            CurrentCurveValue = 1f - (ProjectileTime * CurveDelta);

            Vector3 pos = HNExtensionMethods.CalculateCubicBezierPoint(CurrentCurveValue, StartPosition, TargetPosition, ProjectileHeight);
            transform.rotation = Quaternion.LookRotation((pos - transform.position).normalized);
            transform.position = pos;
            transform.Rotate(AutoRotate * Time.deltaTime);
            //If this ain't the player's mind control the projectile
            if (!photonView.isMine)
            {
                return;
            }

            //Once arrived at destination
            if (Vector3.Distance(TargetPosition, transform.position) <= 1f)
            {
                Explode();
                IsShot = false;
            }
        }

    }
    void Explode()
    {
        //Boom - check which objects has been hit, and perform regular damage calculation
        Vector3 area = GameManager.Instance.SelfGround.CellPrefab.transform.localScale * ProjectileExplosionAreaPercentage * .01f;
        Collider[] colliders = Physics.OverlapBox(TargetPosition, area, Quaternion.identity, HitLayer);

        foreach (var col in colliders)
        {
            if (col.gameObject.layer == LayerMask.NameToLayer("Unit"))
            {
                //If powershot, that means we hit a unit - end the power shot's hit sequence and hit the unit
                if (IsPowerShot)
                {
                    // Only the first unit hit by a power shot gets damage. Other units are skipped
                    // while the flag is set.
                    if (ControllingUnit.ShootingMod.HasPowerShotConnected)
                    {
                        continue;
                    }
                    ControllingUnit.ShootingMod.HasPowerShotConnected = true;
                }

                //Reset readyline time and hit
                GameManager.Instance.TimeSinceLastSuccessfulHit = 0;
                GameManager.Instance.DealDamage(Damage, col.transform.position, CurrentType, PlayerID);

            }
            else if (col.gameObject.layer == LayerMask.NameToLayer("Powerup")) {
                col.GetComponent<PowerUp>().DestroyPowerUp();
                ControllingUnit.GainMana();
                // Stops after the first power-up. Units later in the collider array are not
                // damaged.
                break;
            }
        }

        // The RPC must be sent before PhotonNetwork.Destroy, or there is no view left to send
        // from.
        photonView.RPC("NetworkedExplosion", PhotonTargets.All, TargetPosition, RiverShot);
        PhotonNetwork.Destroy(gameObject);
    }

    [PunRPC]
    void NetworkedExplosion(Vector3 targetPos, bool isRiver)
    {
        //If ye not mine, then your position is going the opposite way, so need to adjust all other positional entities
        if (!photonView.isMine)
        {
            targetPos.z = -targetPos.z;
        }

        //Within the class, we allow the adjustment of how high the ground gets revealed and how high the explosion animation appears
        //So when referncing the y postion, use these variables instead of calculating the y position
        targetPos.y = VFXYHeight;

        //Play a special ground sound and spawn an exploding animation
        AudioManager.Instance.PlayClip(SFXType.GroundHit);
        // Shots ending in the river reveal no tiles and show no explosion, but still play the
        // sound.
        if (!isRiver)
        {
            GameManager.Instance.EnableRevealers(targetPos);
            Instantiate(explosionVFX, targetPos, explosionVFX.rotation);
        }
    }
}
