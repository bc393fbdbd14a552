/*
 * Eases thisvalue toward targetvalue at SpeedMultiplier units per second and shows it, clamped to
 * 0..1, as the Image fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class FillFollow : MonoBehaviour
{
	public float targetvalue;

	public float thisvalue;

	public float SpeedMultiplier = 1f;

	public Image fill;

	public FillFollow()
	{
	}

	private void Update()
	{
		if (this.thisvalue < this.targetvalue)
		{
			// Snaps when the gap is within deltaTime, not SpeedMultiplier × deltaTime; for
			// example, at 0.02 s a gap of 0.015 snaps straight to the target.
			if (this.targetvalue - this.thisvalue <= Time.deltaTime)
			{
				this.thisvalue = this.targetvalue;
			}
			else
			{
				this.thisvalue = this.thisvalue + this.SpeedMultiplier * Time.deltaTime;
			}
		}
		else if (this.thisvalue >= this.targetvalue)
		{
			if (this.thisvalue - this.targetvalue <= Time.deltaTime)
			{
				this.thisvalue = this.targetvalue;
			}
			else
			{
				this.thisvalue = this.thisvalue - this.SpeedMultiplier * Time.deltaTime;
			}
		}
		this.fill.fillAmount = Mathf.Clamp(this.thisvalue, 0f, 1f);
	}
}
