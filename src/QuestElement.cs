/// <summary>
/// A daily quest row in the quest panel.
/// </summary>
public class QuestElement : RewardElement
{
    protected override bool IsOneTimeQuest { get { return false; } }
}
