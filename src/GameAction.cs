/*
 * A quest step identified by name and action type, with a done flag whose setter notifies
 * listeners. Every new action subscribes ProgressManager's completion handler, so setting Done
 * saves the current quest. GameActionSerializer copies the four data fields into a plain,
 * event-free form.
 */
using UnityEngine;

[System.Serializable]
public class GameAction
{
    public string name;
    public string description;
    public bool done;
    public string actionType;

    public delegate void OnGameActionEventHandler(GameAction action);
    public OnGameActionEventHandler ActionCompleted;

    /// <summary>
    /// Building an action touches ProgressManager.Instance, which creates the manager prefab if
    /// none exists yet.
    /// </summary>
    public GameAction(string name, string actionType, string description = "")
    { 
        this.name = name;
        this.actionType = actionType;
        this.description = description;
        done = false;
        SetEventListeners();
    }

    public virtual string Name
    {
        get { return name; }
    }

    public virtual string Description
    {
        get { return description; }
    }
    
    public virtual bool Done
    {
        get { return done; }
        // ActionCompleted fires on every set, even when the value is false or unchanged.
        set { done = value; if (ActionCompleted != null) { ActionCompleted(this); } }
    }

    public void SetEventListeners()
    {
        ActionCompleted -= ProgressManager.Instance.OnGameActionCompleted;
        ActionCompleted += ProgressManager.Instance.OnGameActionCompleted;
    }

    /// <summary>
    /// Description and done are ignored here, so talk actions with different dialog keys still
    /// match.
    /// </summary>
    public bool IsSameAction(GameAction action) {
        return action.name == name && action.actionType == actionType;
    }
}

[System.Serializable]
public class GameActionSerializer
{
    public string name;
    public string description;
    public bool done;
    public string actionType;

    public GameActionSerializer(GameAction action) { 
        name = action.name;
        description = action.description;
        done = action.done;
        actionType = action.actionType;
    }
   
}
