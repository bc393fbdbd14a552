/*
 * Swings the object left of its Awake position and back: the x offset is |sin(time × Speed)| ×
 * Distance, which repeats every π/Speed seconds.
 */
using UnityEngine;

public class FTUE_Hand : MonoBehaviour
{
	private Vector3 InitialPosition;

	public float Distance;

	public float Speed;

	public FTUE_Hand()
	{
	}

	private void Awake()
	{
		this.InitialPosition = base.transform.position;
	}

	private void Update()
	{
		base.transform.position = this.InitialPosition - new Vector3(Mathf.Abs(Mathf.Sin(Time.time * this.Speed) * this.Distance), 0f, 0f);
	}
}
