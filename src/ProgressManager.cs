/*
 * A persistent singleton that steers quest progress. Characters call SendAction. Before any quest
 * exists, quest 1's start action loads it. Each action is then broadcast twice through ActionSent,
 * with a quest status check after each broadcast. A check shows the quest-end dialog when a
 * completed quest's end action arrives, or loads the next quest when its start action arrives
 * after completion. Finished quests are saved, stashed and unlock map locations by id, and each
 * completed action saves the current quest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ProgressManager : MonoBehaviour
{
    private static ProgressManager instance = null;
    /// <summary>
    /// Loaded quests keyed by Quest.Name; AddQuest skips a name that is already present.
    /// </summary>
    private Dictionary<string, Quest> quests = new Dictionary<string, Quest>();
    public delegate void OnActionSentEventHandler(GameAction action);
    public OnActionSentEventHandler ActionSent;
    public delegate void OnQuestLoadEventHandler();
    public OnQuestLoadEventHandler QuestLoaded;

    private Quest currentQuest;
    /// <summary>
    /// Set to request a quest switch; Update starts the load once a QuestProgress object exists and
    /// no dialog is active.
    /// </summary>
    private bool loadNextQuest;
    private Location.WeatherTypes lastWeather;

    void Update()
    {
		// Pressing 1 finishes quest 13 through OnQuestFinished and unlocks every location.
		if(Input.GetKeyDown(KeyCode.Alpha1)){
            OnQuestFinished(SaveProgress.GetQuestById(13));
			UnlockAllLocations ();
		}

		if (loadNextQuest && GameObject.Find ("QuestProgress") && !GameDialogManager.Instance.active) {
			StartCoroutine (LoadNextQuestRoutine ());
		}
    }

    /// <summary>
    /// Lazily instantiates the manager prefab from Resources and keeps it across scene loads, so
    /// the first access from any script creates it.
    /// </summary>
    public static ProgressManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Managers/ProgressManager"));
                instance = go.GetComponent<ProgressManager>();
                instance.name = "ProgressManager";
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    public Dictionary<string, Quest> Quests
    {
        get { return quests; }
    }

    public Quest CurrentQuest
    {
        // Reads the static instance's field, so every ProgressManager component sees the same
        // quest.
        get { return instance.currentQuest; }
        set { instance.currentQuest = value; }
    }

    public bool LoadNextQuest
    {
        get { return loadNextQuest; }
        set { loadNextQuest = value; }
    }

    public void SetThiefGuilty(string guilty)
    {
        currentQuest.SetThiefGuilty(guilty);
    }

    public bool IsAlbumCompleted() {
        return SaveProgress.IsAlbumCompleted();
    }

    public Location.WeatherTypes LastWeather
    {
        get { return lastWeather; }
        set { lastWeather = value; }
    }

    void OnQuestLoaded()
    {
        if (QuestLoaded != null)
        {
            QuestLoaded();
        }
    }

	IEnumerator LoadNextQuestRoutine(){

		loadNextQuest = false;

        // The next quest never loads while the ShovelGame scene is active; the coroutine polls
        // once per frame until it changes.
        while (SceneManager.GetActiveScene().name == "ShovelGame")
        {
            yield return new WaitForEndOfFrame();
        }

        Quest q = null;
        // With no current quest the chain starts at quest 1; otherwise the old quest is dropped
        // from the dictionary and id+1 is loaded, so finishing quest 4 loads quest 5.
        if (currentQuest == null)
        {
            q = SaveProgress.SaveQuest(SaveProgress.GetQuestById(1));
        }
        else {
            RemoveQuest(currentQuest);
            q = SaveProgress.SaveQuest(SaveProgress.GetQuestById(currentQuest.id+1));
        }

        // A null result, meaning no quest with that id, leaves currentQuest pointing at the old
        // quest and shows nothing.
        if (q != null) {
            AddQuest(q);
            GameDialogManager.Instance.Initialize();

            // AddQuest has just cleared the used dialog keys, so a freshly added quest shows its
            // intro once.
            if (!currentQuest.IsDialogUsed("str_formation_intro"))
            {
                GameDialogManager.Instance.ShowDialog("str_formation_intro", true);
                currentQuest.AddUsedDialog("str_formation_intro");
            }

            if (GameObject.Find("QuestProgress"))
            {
                // Hands the new quest to the board and asks it to open.
                GameObject.Find("QuestProgress").GetComponent<QuestProgress>().SetQuest(CurrentQuest);
                GameObject.Find("QuestProgress").GetComponent<QuestProgress>().doOpenBoard = true;
            }

            Debug.Log("cargando nueva quest");
            OnQuestLoaded();
        }

	 

    }

    public void RemoveAllQuests()
    {
        instance.quests.Clear();
    }

    public void AddQuest(Quest quest)
    {
        if (!quests.ContainsKey(quest.Name))
        {
            // A quest becomes current only when it is newly added; it then gets its event
            // listeners, is stored, subscribes OnQuestFinished and has its used dialog keys
            // cleared.
            instance.currentQuest = quest;
            instance.currentQuest.SetEventsListeners();
            instance.quests.Add(quest.Name, quest);
            instance.currentQuest.QuestCompleted += OnQuestFinished;
            Debug.Log("quest added :" + quest.name);
            instance.currentQuest.dialogKeysUsed.Clear();
        }
    }

	void UnlockAllLocations(){
		List<int> locations = new List<int> ();
		locations.Add ((int)Location.LocationPoints.Montevideo);

		locations.Add ((int)Location.LocationPoints.Colonia);
		locations.Add ((int)Location.LocationPoints.Guichon);
		locations.Add ((int)Location.LocationPoints.Cordobes);
		locations.Add ((int)Location.LocationPoints.Mangrullo);
		locations.Add ((int)Location.LocationPoints.ValleEden);
		locations.Add ((int)Location.LocationPoints.SanGregorio);
		locations.Add ((int)Location.LocationPoints.Sauce);
		locations.Add ((int)Location.LocationPoints.Raigon);

		foreach (int location in locations) {
			SaveProgress.UnlockNextLocation (location);
		}
	}

    /// <summary>
    /// Maps the current quest's id to locations to unlock: for example, quest 10 unlocks Raigon and
    /// SanGregorio, while ids such as 4 unlock nothing.
    /// </summary>
    void CheckUnlockLocations() 
    {
        List<int> locations = new List<int>();
        if (currentQuest == null)
            return;
        switch(currentQuest.id){
            case 1:
                locations.Add((int)Location.LocationPoints.Colonia);
                break;
            case 2:
                locations.Add((int)Location.LocationPoints.Montevideo);
                break;
            case 3:
                locations.Add((int)Location.LocationPoints.Guichon);
                break;
            case 5:
                locations.Add((int)Location.LocationPoints.Cordobes);
                break;
            case 8:
                locations.Add((int)Location.LocationPoints.ValleEden);
                break;
            case 9:
                locations.Add((int)Location.LocationPoints.Sauce);
                break;
            case 10:
                locations.Add((int)Location.LocationPoints.Raigon);
                locations.Add((int)Location.LocationPoints.SanGregorio);
                break;

        }

        foreach (int location in locations)
        {
            SaveProgress.UnlockNextLocation(location);
        }
    
    }

    /// <summary>
    /// Each action unsubscribes after its first completion, so it saves the quest once until its
    /// listeners are set again.
    /// </summary>
    public void OnGameActionCompleted(GameAction action)
    {
        action.ActionCompleted -= OnGameActionCompleted;
        SaveProgress.SaveQuest(instance.currentQuest);
    }

    public void RemoveQuest(Quest quest)
    {
        if (instance.quests.ContainsKey(quest.Name))
        {
            instance.quests.Remove(quest.Name);
        }
    }

    public void SendAction(GameAction action)
    {
		// Before any quest exists, only quest 1's start action, matched by name and type, starts
		// loading it.
		if (currentQuest == null) {
            Quest firstQuest = SaveProgress.GetQuestById(1);
            if (firstQuest != null && firstQuest.actionStart.IsSameAction(action))
            {
                StartCoroutine(LoadNextQuestRoutine());
            }
		}

        // With no ActionSent subscribers, nothing beyond the quest-1 check happens.
        if (ActionSent != null)
        {
            StartCoroutine(SendActionRoutine(action));
        }
    }

    /// <summary>
    /// The second broadcast and check run after any quest load the first check triggered, so an
    /// action that starts the next quest also reaches it.
    /// </summary>
    IEnumerator SendActionRoutine(GameAction action)
    {
		ActionSent (action);
		yield return CheckQuestsStatus(action);
		ActionSent (action);
		yield return CheckQuestsStatus(action);
    }

    public IEnumerator CheckQuestsStatus(GameAction action) { 
        // Two cases are checked in order. A completed quest whose end action arrives shows the end
        // dialog once and stops. Otherwise, a completed quest plus the next quest's start action
        // loads the next quest.
        if(currentQuest != null){
            //primero verificamos si la quest esta completa
			if(currentQuest.CheckQuestCompleted()&& CurrentQuest.actionEnd.IsSameAction(action))
			{
				Debug.Log("quest completed " + currentQuest.CheckQuestCompleted());
				//enviamos el dialogo de que quest se completo
                if(!currentQuest.IsDialogUsed("str_formation_quest_end")){
					GameDialogManager.Instance.ShowDialog("str_formation_quest_end", true);
                    currentQuest.AddUsedDialog("str_formation_quest_end");
                }
				yield break;
            }

            //si la quest no esta completa chequeamos la quest siguiente, o sea ponemos la quest siguiente solo si la actual fue completada
            Quest next = SaveProgress.GetQuestById(currentQuest.id + 1);
            if (next != null && currentQuest.CheckQuestCompleted() && next.actionStart.IsSameAction(action))
            {
                
                    // The next quest loads only in its start scene or when it has no start place,
                    // meaning it may begin anywhere.
                    if (next.IsCorrectScene() || next.startPlace == string.Empty) {
                        Debug.Log("create next quest " + next.name);
                        yield return StartCoroutine(LoadNextQuestRoutine());
                    }
            
            }

        }
    }

    /// <summary>
    /// Saves and stashes the finished quest, then unlocks locations by currentQuest's id, which is
    /// this quest's id when it is the current one.
    /// </summary>
    public void OnQuestFinished(Quest quest)
    {
        // Unsubscribing first keeps a repeated completion event from saving and unlocking again.
        quest.QuestCompleted -= OnQuestFinished;

        //save progress
        SaveProgress.SaveQuest(quest);
        SaveProgress.StashCompletedQuest(quest);
        CheckUnlockLocations();
        Debug.Log("quest finished:" + quest.name);
    }
}
