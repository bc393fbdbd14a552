/*
 * Keeps the on-screen quest and achievement lists in step with reward data. Each entry is a panel
 * made from a prefab, placed under a list container and tracked in a matching list, so later
 * updates and removals find it by RewardData.Index. Every call that adds, updates, removes or
 * refreshes entries also starts a coroutine that hides the affected container and shows it again
 * one frame later. Two toggle handlers switch which of the two holders is visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardsManager : Singleton<RewardsManager>
{
    public GameObject QuestPanelPrefab;
    public GameObject AchievementPanelPrefab;
    public string NextQuestTime;
    public bool IsShowingNextQuestTimer = false;
    public RectTransform QuestListParent;
    public RectTransform AchievementListParent;
    public Transform QuestsHolder, AchievementsHolder;
    /// <summary>
    /// These lists are the only index lookup for live panels, so removal must take an element out
    /// of its list as well as destroying its GameObject.
    /// </summary>
    public List<QuestElement> QuestList = new List<QuestElement>();
    public List<AchievementElement> AchievementList = new List<AchievementElement>();

    public void AddQuestToList(QuestData data)
    {
        // StartCoroutine runs the coroutine up to its first yield at once, so the container is
        // already inactive when the new panel is parented below it, and it is reactivated on the
        // next frame.
        StartCoroutine(ShuffleQuestList());

        Transform newQuest = Instantiate(QuestPanelPrefab).transform;
        QuestElement element = newQuest.GetComponent<QuestElement>();
        element.SetData(data);
        // Passing false keeps the prefab's local position and scale under the new parent instead
        // of keeping its world position.
        newQuest.SetParent(QuestListParent, false);

        QuestList.Add(element);
    }

    public void AddAchievementToList(AchievementData data)
    {
        StartCoroutine(ShuffleAchievementList());

        Transform newAchievement = Instantiate(AchievementPanelPrefab).transform;
        AchievementElement element = newAchievement.GetComponent<AchievementElement>();
        element.SetData(data);
        newAchievement.SetParent(AchievementListParent, false);

        AchievementList.Add(element);
    }

    public void UpdateQuestData(QuestData data)
    {
        StartCoroutine(ShuffleQuestList());

        // Entries are matched by RewardData.Index. If no entry has this index (a claim removed it),
        // the slot's new quest gets a panel.
        QuestElement questToUpdate = QuestList.Find(item => item.RewardData.Index == data.Index);
        if (questToUpdate)
        {
            questToUpdate.SetData(data);
        }
        else AddQuestToList(data);
    }

    public void UpdateAchievementData(AchievementData data)
    {
        StartCoroutine(ShuffleAchievementList());

        // Unlike quests, an achievement whose index has no panel gets none here; only existing
        // entries are updated.
        AchievementElement achievementToUpdate = AchievementList.Find(item => item.RewardData.Index == data.Index);
        // Unity's implicit bool on a component is false for null as well as for a destroyed
        // object.
        if (achievementToUpdate)
        {
            achievementToUpdate.SetData(data);
        }
    }

    public void RemoveQuestData(int index)
    {
        StartCoroutine(ShuffleQuestList());

        QuestElement questToUpdate = QuestList.Find(item => item.RewardData.Index == index);
        if (questToUpdate)
        {
            // The element leaves the list before Destroy, which only takes effect at the end of
            // the frame, so later Find calls in the same frame already skip it.
            QuestList.Remove(questToUpdate);
            Destroy(questToUpdate.gameObject);

        }
    }

    public void RemoveAchievementData(int index)
    {
        StartCoroutine(ShuffleAchievementList());

        AchievementElement achievementToUpdate = AchievementList.Find(item => item.RewardData.Index == index);
        if (achievementToUpdate)
        {
            AchievementList.Remove(achievementToUpdate);
            Destroy(achievementToUpdate.gameObject);

        }
    }

    public void RefreshQuests()
    {
        StartCoroutine(ShuffleQuestList());

        foreach (var item in QuestList)
        {
            item.UpdateQuests();
        }
    }

    public void RefreshAchievements()
    {
        StartCoroutine(ShuffleAchievementList());

        foreach (var item in AchievementList)
        {
            // Achievement elements are refreshed through the same UpdateQuests method name as
            // quest elements.
            item.UpdateQuests();
        }
    }

    IEnumerator ShuffleQuestList()
    {
        QuestListParent.gameObject.SetActive(false);
        // yield return null resumes on the next frame, so the container stays hidden for exactly
        // one frame. Two calls in one frame both reactivate it on the next.
        yield return null;
        QuestListParent.gameObject.SetActive(true);
    }

    IEnumerator ShuffleAchievementList()
    {
        AchievementListParent.gameObject.SetActive(false);
        yield return null;
        AchievementListParent.gameObject.SetActive(true);
    }

    public void OnQuestsPressed(bool state)
    {
        // Each handler treats false as showing its own list: false here shows quests, and false in
        // OnAchievementsPressed shows achievements.
        if (state == false)
        {
            QuestsHolder.gameObject.SetActive(true);
            AchievementsHolder.gameObject.SetActive(false);
        }
        else
        {
            QuestsHolder.gameObject.SetActive(false);
            AchievementsHolder.gameObject.SetActive(true);
        }
    }

    public void OnAchievementsPressed(bool state)
    {
        if (state == false)
        {
            QuestsHolder.gameObject.SetActive(false);
            AchievementsHolder.gameObject.SetActive(true);
        }
        else
        {
            QuestsHolder.gameObject.SetActive(true);
            AchievementsHolder.gameObject.SetActive(false);
        }
    }
}
