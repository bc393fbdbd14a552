/*
 * Keeps a UI element over a world Transform while IsFollowing by mapping the target's viewport
 * position to canvas-centred coordinates each frame. SetTarget shows it, RemoveTarget hides it,
 * and health bars forward their value to a FillFollow.
 */
using UnityEngine;
using UnityEngine.UI;

public class FollowTransformWidget : MonoBehaviour
{
	public bool IsFollowing;

	public bool IsHealthBar;

	public Transform Target;

	public Vector2 offset;

	public RectTransform CanvasRect;

	public int NumberOfUses;

	private RectTransform thisRect;

	public FillFollow HealthBarFill;

	public FollowTransformWidget()
	{
	}

	private void Awake()
	{
		this.thisRect = base.GetComponent<RectTransform>();
	}

	private void FollowTransform(float yOffset = 0f)
	{
		if (this.Target == null)
		{
			return;
		}
		Vector2 viewportPoint = Camera.main.WorldToViewportPoint(this.Target.position + new Vector3(0f, yOffset, 0f));
		// Viewport 0..1 is scaled by canvas size and shifted back by half. For example, x 0.75 on
		// an 800 wide canvas gives 600 − 400 = 200.
		Vector2 anchoredPosition = new Vector2((viewportPoint.x + this.offset.x) * this.CanvasRect.sizeDelta.x - this.CanvasRect.sizeDelta.x * 0.5f, (viewportPoint.y + this.offset.y) * this.CanvasRect.sizeDelta.y - this.CanvasRect.sizeDelta.y * 0.5f);
		this.thisRect.anchoredPosition = anchoredPosition;
	}

	public void RemoveTarget()
	{
		this.Target = null;
		base.gameObject.SetActive(false);
	}

	public void SetHealthBarFill(float val)
	{
		this.HealthBarFill.targetvalue = val;
	}

	public void SetTarget(Transform target)
	{
		// The count rises on every call, so a widget that is not a health bar accepts only its
		// first three targets and raises FTUE_POWERUP_ENTER each time; health bars have no limit.
		int numberOfUses = this.NumberOfUses + 1;
		this.NumberOfUses = numberOfUses;
		if (numberOfUses > 3 && !this.IsHealthBar)
		{
			return;
		}
		base.gameObject.SetActive(true);
		this.IsFollowing = true;
		this.Target = target;
		if (!this.IsHealthBar)
		{
			Singleton<UIManager>.Instance.OnUIEvent(UIEventName.FTUE_POWERUP_ENTER);
		}
	}

	private void Update()
	{
		if (this.IsFollowing)
		{
			this.FollowTransform(0f);
		}
	}
}
