using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The quest panel's countdown to the next quest ("hh:mm:ss", RewardsManager.NextQuestTime), shown while the panel is open.
/// </summary>
public class NextQuestTimerLabel : MonoBehaviour
{
    public Text Label;

    void Awake()
    {
        Singleton<UIManager>.Instance.OnUIEvent += OnUIEvent;
    }

    void OnDestroy()
    {
        Singleton<UIManager>.Instance.OnUIEvent -= OnUIEvent;
    }

    void OnUIEvent(UIEventName eventName)
    {
        if (eventName == UIEventName.QUESTPANEL_ENTER || eventName == UIEventName.QUESTPANEL_EXIT)
            Singleton<RewardsManager>.Instance.IsShowingNextQuestTimer = eventName == UIEventName.QUESTPANEL_ENTER;
    }

    void Update()
    {
        if (Singleton<RewardsManager>.Instance.IsShowingNextQuestTimer)
            Label.text = Singleton<RewardsManager>.Instance.NextQuestTime;
    }
}
