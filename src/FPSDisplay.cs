/*
 * Shows the smoothed frame time and frame rate on a sibling Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : MonoBehaviour
{
	private float deltaTime;

	private Text t;

	public FPSDisplay()
	{
	}

	private void Awake()
	{
		this.t = base.GetComponent<Text>();
	}

	private void Update()
	{
		// Moves 10% toward each new frame time; for example, 0.020 followed by a 0.030 frame gives
		// 0.021, shown as 21.0 ms 47.6 fps.
		this.deltaTime += (Time.deltaTime - this.deltaTime) * 0.1f;
		float milliseconds = this.deltaTime * 1000f;
		float framesPerSecond = 1f / this.deltaTime;
		this.t.text = string.Concat(milliseconds.ToString("F1"), " ms ", framesPerSecond.ToString("F1"), " fps");
	}
}
