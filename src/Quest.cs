/*
 * Models a quest as a set of milestones and relays game actions to them. On construction it
 * subscribes to ProgressManager.Instance.ActionSent and wires each milestone: the milestone
 * registers with the quest and raises MilestoneDone back into OnMilestoneDone. When every
 * milestone is done and QuestCompleted has a listener, the quest shows a popup, raises
 * QuestCompleted and stops listening to the manager. Dialog keys that have already been used are
 * tracked in dialogKeysUsed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Quest
{
    public delegate void OnActionReceivedEventHandler(GameAction action);

    /// <summary>
    /// Raised with each action the ProgressManager sends while this quest is registered with it.
    /// </summary>
    public OnActionReceivedEventHandler ActionReceived;

    public delegate void OnQuestDoneEventHandler(Quest quest);

    public OnQuestDoneEventHandler QuestCompleted;

    public string name;
    public int id;
    public string startPlace;
    public Milestone[] milestones;
    public List<string> dialogKeysUsed;
    public bool blockOthers;

    public GameAction actionStart;
    public GameAction actionEnd;
    
    public Quest(string name, int id, string startPlace, Milestone[] milestones, List<string> dialogKeysUsed, bool blockOthers, GameAction actionStart, GameAction actionEnd)
    {
        this.name = name;
        this.id = id;
        this.startPlace = startPlace;
        this.milestones = milestones;
        this.dialogKeysUsed = dialogKeysUsed;
        this.blockOthers = blockOthers;
        this.actionStart = actionStart;
        this.actionEnd = actionEnd;

        // Listeners are attached as soon as the quest is built. SetEventsListeners can safely run
        // again because every subscription is removed before it is added.
        SetEventsListeners();
    }
    public virtual String Name
    {
        get
        {
            return name;
        }
    }

    public virtual int Id
    {
        get
        {
            return id;
        }
    }

    public virtual Milestone[] Milestones
    {
        get
        {
            return milestones;
        }
    }

    public virtual bool BlockOthers
    {
        get
        {
            return blockOthers;
        }
    }

    public virtual List<string> DialogKeysUsed
    {
        get
        {
            return dialogKeysUsed;
        }
    }

   

    /// <summary>
    /// Returns true when every milestone is done, which includes the case of an empty milestones
    /// array.
    /// </summary>
    public bool CheckQuestCompleted()
    {
        foreach (Milestone m in milestones)
        {
            if (!m.done)
            {
                return false;
            }
        }
        return true;
    }

    public void CompleteQuestDebug()
    {
        foreach (Milestone m in milestones)
        {
            m.CompleteMilestoneDebug();
        }
    }

    public void SetEventsListeners()
    {
        RegisterToManager();

        foreach (Milestone m in milestones)
        {
            m.RegisterToQuest(this);
            // Removing the handler before adding it keeps OnMilestoneDone subscribed exactly once,
            // even if SetEventsListeners runs repeatedly.
            m.MilestoneDone -= OnMilestoneDone;
            m.MilestoneDone += OnMilestoneDone;
            m.SetEventListeners();
        }
    }

    public bool IsActionCompleted(GameAction action)
    {
        foreach (Milestone m in milestones)
        {
            if (m.IsActionCompleted(action))
                return true;
        }
        return false;
    }

    void RegisterToManager()
    {
        // Uses the same remove-then-add pattern, so registering repeatedly still leaves a single
        // handler on ActionSent.
        ProgressManager.Instance.ActionSent -= OnActionReceived;
        ProgressManager.Instance.ActionSent += OnActionReceived;
    }

    void UnregisterFromManager()
    {
        ProgressManager.Instance.ActionSent -= OnActionReceived;
    }

    public void OnActionReceived(GameAction action)
    {
        if (ActionReceived != null)
        {
            ActionReceived(action);
        }
    }

    public void OnMilestoneDone(Milestone milestone)
    {
        // Completion is rechecked each time a milestone finishes. If QuestCompleted has no
        // subscriber, nothing happens: no popup is shown and the quest stays registered with the
        // manager.
        if(CheckQuestCompleted())
        {
            if (QuestCompleted != null)
            {
                CreatePopup();

                QuestCompleted(this);
                // After completion the quest stops receiving actions from the manager.
                UnregisterFromManager();
            }
        }
    }

    public virtual void CreatePopup()
    {
        PopupManager.Instance.AddPopup(PopupManager.PopupType.PRIMARY_QUEST, name);
    }

    public virtual void AddUsedDialog(String key)
    {
        // List.Add does not check for duplicates, so a key can be stored more than once.
        // IsDialogUsed only tests whether a key is present.
        dialogKeysUsed.Add(key);
        Debug.Log("added to not show " + key);

    }

    public bool IsDialogUsed(String key)
    {
        return dialogKeysUsed.Contains(key);
    }

    public bool IsCorrectScene()
    {
        // Only the scene name is lowercased, so startPlace must already be lowercase to match.
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.ToLower() == startPlace;
    }

    /// <summary>
    /// Writes the given name into the end action and into the first action of the first milestone,
    /// then saves the quest. The milestones array and that first action list must be non-empty.
    /// </summary>
    public void SetThiefGuilty(string guilty)
    {
        actionEnd.name = guilty;
        milestones[0].actions[0].name = guilty;
        SaveProgress.SaveQuest(this);
    }
}
