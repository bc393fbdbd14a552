/*
 * Holds references to a tank's body, turret head, turret effects and shadow; two lists are hidden
 * from the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class TankProperties : MonoBehaviour {

    public Transform TankObject;
    public Transform TurretHead;
    [HideInInspector]
    public Quaternion TurretHeadInitialRotation;

    [HideInInspector]
    public List<MeshRenderer> TankRenderers;

    public TankTurret Turret;
    public SpriteRenderer ShadowRenderer;

}
