/*
 * Inspector test helper for the quest panel. The "Run test" context menu builds Quests.Data
 * objects from the enabled entries, copying completed, progress, new and id, and passes them to
 * the panel's UpdateQuestSlots. Disabled entries are skipped, and every other quest field keeps
 * its default value.
 */
using UnityEngine;
using RalviTraUtils;
using System.Collections.Generic;

public class QuestTestPanel : MonoBehaviour
{
    public QuestData[] quests;
    public QuestPanelSceneLogic questPanel;
    
    [System.Serializable]
    public struct QuestData
    {
        public bool enabled;
        public bool isCompleted;
        public bool isNew;
        public bool isProgress;
        public int id;
    }
    
    [ContextMenu("Run test")]
    void RunTest()
    {
        var questsArray = new List<Quests.Data>();
        
        foreach (var data in quests) 
        {
            if (!data.enabled)
                continue;
                
            var quest = new Quests.Data();
            quest.completed = data.isCompleted;
            quest.progress = data.isProgress;
            quest.newQuest = data.isNew;
            quest.id = data.id;
            questsArray.Add(quest);
        }
        
        questPanel.UpdateQuestSlots(questsArray);
    }
}
