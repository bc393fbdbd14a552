using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A quest or achievement row: title, progress, reward, icon and the claim button.
/// </summary>
public abstract class RewardElement : MonoBehaviour
{
    public RewardData RewardData;
    public Text TitleText;
    public Text ProgressText;
    public Text RewardText;
    public Image IconImage;
    public Button ClaimButton;

    /// <summary>
    /// True for achievements, which are claimed once.
    /// </summary>
    protected abstract bool IsOneTimeQuest { get; }

    protected virtual bool CanClaim { get { return RewardData.Completed; } }

    public void SetData(RewardData data)
    {
        RewardData = data;
        UpdateQuests();
    }

    /// <summary>
    /// Shows the data again, e.g. when the quest panel opens.
    /// </summary>
    public void UpdateQuests()
    {
        TitleText.text = RewardData.TitlePrefix + " " + RewardData.MaxCounter + " " + RewardData.TitleSuffix;
        ProgressText.text = Mathf.Min(RewardData.Counter, RewardData.MaxCounter) + "/" + RewardData.MaxCounter;
        RewardText.text = RewardData.Reward.ToString();
        IconImage.sprite = RewardData.Icon;
        ClaimButton.interactable = CanClaim;
    }

    public void ClaimButtonPressed()
    {
        if (!CanClaim) return;
        ClaimButton.interactable = false;
        Singleton<PlayfabManager>.Instance.ClaimQuest(RewardData.Index, IsOneTimeQuest);
    }
}
