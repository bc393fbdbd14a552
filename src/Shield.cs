/*
 * Pulses the shield's transparency between StartAlpha and EndAlpha at AlphaPerSecChange per
 * second. It also holds the shield's starting world rotation, so it does not turn with its parent.
 */
using UnityEngine;

public class Shield : MonoBehaviour {

    public float StartAlpha;
    public float EndAlpha;
    public float AlphaPerSecChange;

    Material SelfMat;
    Color MatColor;
    bool isIncreasing;

    Quaternion StartRot;

	void Awake () {
        SelfMat = GetComponent<MeshRenderer>().material;
        MatColor = SelfMat.color;
        isIncreasing = true;
        MatColor.a = StartAlpha;
        StartRot = transform.rotation;
	}
	
	void Update () {
        transform.rotation = StartRot;
        if (isIncreasing) {
            MatColor.a += AlphaPerSecChange * Time.deltaTime;
            // Reversal happens only after a bound is passed, so alpha can overshoot by one frame's
            // step.
            if (MatColor.a > EndAlpha) {
                isIncreasing = false;
            }
        } else {
            MatColor.a -= AlphaPerSecChange * Time.deltaTime;
            if (MatColor.a < StartAlpha) {
                isIncreasing = true;
            }
        }
        SelfMat.color = MatColor;
	}
}
