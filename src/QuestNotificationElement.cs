/*
 * Fills the toaster from a RewardData, asks UIManager to show it, and after ShowTime seconds asks
 * UIManager to hide it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The toaster that shows a quest's or achievement's progress for a few seconds.
/// </summary>
public class QuestNotificationElement : MonoBehaviour
{
    public Text TitleText;
    public Text ProgressText;
    public Image IconImage;
    public float ShowTime = 3f;

    public void TriggerToaster(RewardData data)
    {
        TitleText.text = data.TitlePrefix + " " + data.MaxCounter + " " + data.TitleSuffix;
        // Clamped so progress past the goal reads as done: Counter 7 with MaxCounter 5 shows
        // "5/5".
        ProgressText.text = Mathf.Min(data.Counter, data.MaxCounter) + "/" + data.MaxCounter;
        IconImage.sprite = data.Icon;

        Singleton<UIManager>.Instance.OnQuestNotificationShow();
        // A new trigger drops the pending hide, so the toaster stays the full ShowTime instead of
        // hiding early.
        CancelInvoke();
        Invoke("HideToaster", ShowTime);
    }

    void HideToaster()
    {
        Singleton<UIManager>.Instance.OnQuestNotificationHide();
    }
}
