/*
 * Bobs this object's local Y along a sine wave around midpoint every frame, with each instance's
 * phase step randomized once so bobbers drift apart.
 */
using UnityEngine;

public class Headbobber : MonoBehaviour {
    private float timer = 0.0f;
    private float rand;
    public float bobbingSpeed = 0.18f;
    public float bobbingAmount = 0.2f;
    public float midpoint = 2.0f;

	// Use this for initialization
	public void Start () {
        // Shifts the step by up to ±0.2, so the default 0.18 can become anything from -0.02 to
        // 0.38.
        rand = Random.Range(-0.2f, 0.2f);
        bobbingSpeed += rand;
	}
	
	// Update is called once per frame
	void Update () {

        float waveslice = 0.0f;
        float horizontal = 1.0f;
        float vertical = 1.0f;
        Vector3 localPos = transform.localPosition;
        if (Mathf.Abs(horizontal) == 0 && Mathf.Abs(vertical) == 0)
        {
            timer = 0.0f;
        }
        else
        {
            waveslice = Mathf.Sin(timer);
            // The phase advances a fixed amount per frame rather than per second, and wraps at 2π.
            timer = timer + bobbingSpeed;
            if (timer > Mathf.PI * 2)
            {
                timer = timer - (Mathf.PI * 2);
            }
        }
        if (waveslice != 0)
        {
            float translateChange = waveslice * bobbingAmount;
            float totalAxes = Mathf.Abs(horizontal) + Mathf.Abs(vertical);
            // Both axes are fixed at 1, so the sum 2 clamps to 1 and y = midpoint + sin(timer) *
            // bobbingAmount, e.g. 2.0 ± 0.2.
            totalAxes = Mathf.Clamp(totalAxes, 0.0f, 1.0f);
            translateChange = totalAxes * translateChange;
            localPos.y = midpoint + translateChange;
        }
        else {
            localPos.y = midpoint;
        }

        transform.localPosition = localPos;
	}
}
