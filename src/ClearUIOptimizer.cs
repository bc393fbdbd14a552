/*
 * Runs in edit mode as well: ticking Clear removes the trigger at index from the sibling
 * UIOptimizer once, then resets the flag.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ClearUIOptimizer : MonoBehaviour
{
	public int index = -1;

	public bool Clear;

	private UIOptimizer opt;

	public ClearUIOptimizer()
	{
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (this.Clear)
		{
			this.opt = base.GetComponent<UIOptimizer>();
			this.Clear = false;
			this.opt.triggers.RemoveAt(this.index);
		}
	}
}
