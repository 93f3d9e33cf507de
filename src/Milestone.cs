/*
 * A group of actions that must all be done. A milestone hooks into a quest's ActionReceived event.
 * Each received action marks the first stored action with the same name as done, and once every
 * action is done the milestone flags itself and raises MilestoneDone. MilestoneSerializer mirrors
 * the done flag and a serialized copy of each action.
 */
using UnityEngine;

[System.Serializable]
public class Milestone {

    public bool done;
    public GameAction[] actions;

    public delegate void OnMilestoneDoneEventHandler(Milestone milestone);
    public OnMilestoneDoneEventHandler MilestoneDone;

    public Milestone(GameAction[] actions)
    {
        this.actions = actions;
    }

    public virtual bool Done { get { return done; } }

    public virtual GameAction[] Actions
    {
        get { return actions; }
    }

    /// <summary>
    /// Sets done only when every action is Done; an empty array counts as complete, and this method
    /// never resets done to false.
    /// </summary>
    protected virtual bool CheckMilestoneCompleted()
    {
        foreach (GameAction action in actions)
        {
            if (!action.Done)
            {
                return false;
            }
        }
        done = true;
        return done;
    }

    /// <summary>
    /// Matches by name only, so the query's action type and description are ignored.
    /// </summary>
    public bool IsActionCompleted(GameAction action) {
        for (int x = 0; x < actions.Length; x++)
        {
            if (actions[x].Name == action.Name && actions[x].Done == true)
            {
                return true;
            }
        }
        return false;
    }

    public void RegisterToQuest(Quest quest)
    { 
        // Removing first prevents a double subscription when a quest re-registers its milestones.
        quest.ActionReceived -= ReceivedAction;
        quest.ActionReceived += ReceivedAction;
    }

    public void UnRegisterToQuest(Quest quest) {
        quest.ActionReceived -= ReceivedAction;
    }

    public void SetEventListeners()
    {
        foreach (GameAction action in actions) {
            action.SetEventListeners();
        }
    }

    public virtual void OnMilestoneDone()
    {
        if (MilestoneDone != null)
        {
            MilestoneDone(this);
        }
    }

    protected virtual void ReceivedAction(GameAction action)
    {
        for (int x = 0; x < actions.Length; x++)
        {
            // Only the name is compared and only the first match is marked; for example, a jose
            // pickup action would also complete a jose talk step.
            if (actions[x].Name == action.Name)
            {
                actions[x].Done = true;
                break;
            }
        }

        // Checked on every received action, so MilestoneDone fires again for each later action
        // after all steps are done.
        if (CheckMilestoneCompleted())
        {
            OnMilestoneDone();
        }
    }

    /// <summary>
    /// Marks every action done, which also triggers each action's save listener, then raises
    /// completion.
    /// </summary>
    public void CompleteMilestoneDebug() {
        for (int x = 0; x < actions.Length; x++)
        {
            actions[x].Done = true;
        }

        if (CheckMilestoneCompleted())
        {
            OnMilestoneDone();
        }
    }
}

[System.Serializable]
public class MilestoneSerializer
{
    public bool done;
    public GameActionSerializer[] actionsRequired;

    public MilestoneSerializer(Milestone milestone) {
        done = milestone.done;
        actionsRequired = new GameActionSerializer[milestone.actions.Length];
        for (int x = 0; x < actionsRequired.Length; x++) {
            actionsRequired[x] = new GameActionSerializer(milestone.actions[x]);
        }
    }
}
