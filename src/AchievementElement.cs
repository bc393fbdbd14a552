/// <summary>
/// An achievement row in the quest panel; it can be claimed once.
/// </summary>
public class AchievementElement : RewardElement
{
    protected override bool IsOneTimeQuest { get { return true; } }

    protected override bool CanClaim { get { return RewardData.Completed && !((AchievementData)RewardData).Claimed; } }
}
