/*
 * Static facade over PlayerPrefs and PlayerPrefsX that stores game progress under fixed string
 * keys: flags, player, quests, notifications, album nodes, locations, shown dialogs, tutorials and
 * settings. Two static fields cache stored arrays: albumNodes, reloaded by GetAlbumNodes, and
 * pendingNotifications, reloaded by the PendingNotifications getter; changes are written back
 * after each edit. Quest definitions and the default album are parsed from JSON resource text
 * files with JSONObject, while the saved quest and album nodes are kept as JsonUtility strings.
 * Reset wipes all prefs and then rewrites the defaults.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class SaveProgress {
    /// <summary>
    /// Cache keyed by node name; empty until SetAlbumNodes or GetAlbumNodes fills it, and
    /// GetAlbumNode and IsPageUnlocked reload it from storage while it is empty.
    /// </summary>
    private static Dictionary<string, AlbumNode> albumNodes = new Dictionary<string, AlbumNode> ();
    /// <summary>
    /// The PendingNotifications getter replaces this list with the stored array whenever that array
    /// is non-empty; AddNotification and RemoveNotification edit this field after reading the
    /// property.
    /// </summary>
    private static List<string> pendingNotifications = new List<string> ();

    public enum Player { Pato, Nacho }

    /// <summary>
    /// check value of store
    /// </summary>
    /// <value><c>true</c> if foundSeba; otherwise, <c>false</c>.</value>
    public static bool FoundSeba {
        get {
            return PlayerPrefsX.GetBool ("foundSeba", false);
        }
        set {
            PlayerPrefsX.SetBool ("foundSeba", value);
        }
    }

    #region FirstScene  
    ///Scene route: "Theft Scene" (FormatioonScene)
    ///<summary>
    /// Save the player who found the object
    /// </summary>
    /// value: "PATO" || "NACHO"
    public static string TheftGuilty {
        get {
            return PlayerPrefs.GetString ("guilty");
        }
        set {
            PlayerPrefs.SetString ("guilty", value);
        }
    }

    #endregion


    #region QUESTS

    public static Quest QuestSaved {
        get {
            // A missing key reads as an empty string, which means no saved quest. Each read
            // deserializes a new Quest and calls SetEventsListeners on it, so two reads return two
            // separate objects.
            if (PlayerPrefs.GetString ("quest") != string.Empty) {
                Quest q = JsonUtility.FromJson<Quest> (PlayerPrefs.GetString ("quest"));
                q.SetEventsListeners ();
                return q;
            }
            return null;
        }

        set {
            // A null value writes nothing, because SaveQuest ignores null, so the saved quest is
            // not cleared through this setter.
            SaveQuest (value);
        }
    }


    public static bool GetCompletedQuestById (int id) {
        int[] completed_quest = GetCompletedQuests ();
        for (int i = 0; i < completed_quest.Length; i++) {
            if (completed_quest[i] == id)
                return true;
        }
        return false;
    }

    public static int[] GetCompletedQuests () {
        return PlayerPrefsX.GetIntArray ("completed_quests");
    }

    /// <summary>
    /// Appends q.id by copying the stored ids into an array one longer; for example, stored [2, 5]
    /// and id 7 become [2, 5, 7]. Duplicates are not checked, so stashing a quest twice stores its
    /// id twice. Returns PlayerPrefsX's result.
    /// </summary>
    public static bool StashCompletedQuest (Quest q) {

        int[] loaded_completed_quests = PlayerPrefsX.GetIntArray ("completed_quests");
        int[] completed_quests;
        if (loaded_completed_quests.Length > 0) {
            completed_quests = new int[loaded_completed_quests.Length + 1];
            for (int i = 0; i < loaded_completed_quests.Length; i++) {
                completed_quests[i] = loaded_completed_quests[i];
            }
            completed_quests[completed_quests.Length - 1] = q.id;
        } else {
            completed_quests = new int[1];
            completed_quests[0] = q.id;

        }

        return PlayerPrefsX.SetIntArray ("completed_quests", completed_quests);

    }


    /// <summary>
    /// Reads and parses the quests resource on every call and uses the first entry whose numeric id
    /// matches. Milestones are built in file order from each entry's actions list, and
    /// dialogKeysUsed becomes a string list. Returns null when no id matches.
    /// </summary>
    public static Quest GetQuestById (int id) {
        string sdata = JSONLoader.LoadResourceTextfile ("quests");
        JSONObject j = new JSONObject (sdata);
        JSONObject questList = j.GetField ("quests");
        for (int i = 0; i < questList.list.Count; i++) {
            if ((int) questList[i].GetField ("id").i == id) {
                List<JSONObject> milestonesList = questList[i].GetField ("milestones").list;
                Milestone[] milestones = new Milestone[milestonesList.Count];
                List<JSONObject> actions = null;
                for (int j1 = 0; j1 < milestonesList.Count; j1++) {
                    actions = milestonesList[j1].GetField ("actions").list;
                    GameAction[] gameActions = new GameAction[actions.Count];
                    for (int k = 0; k < actions.Count; k++) {
                        gameActions[k] = FactoryGameAction (actions[k]);
                    }
                    milestones[j1] = new Milestone (gameActions);
                }
                List<JSONObject> keys = questList[i].GetField ("dialogKeysUsed").list;
                List<string> dialogKeys = new List<string> ();
                for (int h = 0; h < keys.Count; h++) {
                    dialogKeys.Add (keys[h].str);
                }
                bool blockOthers = questList[i].GetField ("blockOthers").b;
                GameAction actionStart = FactoryGameAction (questList[i].GetField ("actionStart"));
                GameAction actionEnd = FactoryGameAction (questList[i].GetField ("actionEnd"));
                Quest quest = new Quest (questList[i].GetField ("name").str, (int) questList[i].GetField ("id").i, questList[i].GetField ("startPlace").str, milestones, dialogKeys, blockOthers, actionStart, actionEnd);
                return quest;
            }
        }

        return null;
    }

    public static Quest SaveQuest (Quest quest) {
        if (quest != null) {
            // Only what JsonUtility serializes from Quest survives in the stored string.
            string json = JsonUtility.ToJson (quest);
            PlayerPrefs.SetString ("quest", json);
            return quest;
        }
        return null;
    }

    /// <summary>
    /// Each action object needs actionType, name and description fields; the constructor takes them
    /// in the order name, type, description.
    /// </summary>
    private static GameAction FactoryGameAction (JSONObject jo) {

        string type = jo.GetField ("actionType").str;
        string name = jo.GetField ("name").str;
        string des = jo.GetField ("description").str;

        return new GameAction (name, type, des);
    }

    #endregion

    #region GAME STATE

    public static bool GameCompleted {
        get {
            return PlayerPrefsX.GetBool ("game_completed");
        }
        set {
            PlayerPrefsX.SetBool ("game_completed", value);
        }
    }
    #endregion
    #region FUNCTIONS

    public static bool SwipeAlbumFinger {
        get {
            return PlayerPrefsX.GetBool ("swipeAlbum");
        }
        set {
            PlayerPrefsX.SetBool ("swipeAlbum", value);
        }
    }

    /// <summary>
    /// Notifications
    /// </summary>
    public static List<string> PendingNotifications {
        get {
            // When storage has entries, the cache is rebuilt from them and its reference replaced.
            // Otherwise the current cache is written to storage, so this getter can write: with
            // empty storage and a cache of ["a"], storage becomes ["a"].
            if (PlayerPrefsX.GetStringArray ("pendingNotifications").Length > 0) {
                List<string> pendingNotif = new List<string> ();
                foreach (string s in PlayerPrefsX.GetStringArray ("pendingNotifications")) {
                    pendingNotif.Add (s);
                }
                pendingNotifications = pendingNotif;
                return pendingNotifications;
            } else {
                SaveNotifications (pendingNotifications);
                return pendingNotifications;
            }
        }
        set {
            SaveNotifications (value);
        }
    }

    public static bool SaveNotifications (List<string> notifications) {
        // A null argument falls back to the cached list.
        return PlayerPrefsX.SetStringArray ("pendingNotifications", (notifications ?? pendingNotifications).ToArray ());
    }

    public static bool AddNotification (string nameUnlocked) {
        // Reading the property first refreshes the cache from storage; the name is then added to
        // that refreshed list and written back through the setter. A name already present returns
        // false, so this path stores each name at most once.
        if (!PendingNotifications.Contains (nameUnlocked)) {
            pendingNotifications.Add (nameUnlocked);
            PendingNotifications = pendingNotifications;
            return true;
        }
        return false;
    }

    public static bool RemoveNotification (string nameUnlocked) {
        if (PendingNotifications.Contains (nameUnlocked)) {
            // List.Remove drops only the first matching entry.
            pendingNotifications.Remove (nameUnlocked);
            PendingNotifications = pendingNotifications;
            return true;
        }
        return false;
    }

    #endregion

    #region ALBUM

    public static bool SetAlbumNodes () {

        // Builds the album only when none is stored. It parses the notebook resource, makes one
        // AlbumNode per page entry, adds it to the cache by name and writes the whole cache out.
        // Dictionary.Add throws on a name repeated in the file or already in the cache. Returns
        // true in both cases.
        if (!IsAlbumSaved ()) {

            string sdata = JSONLoader.LoadResourceTextfile ("notebook");
            JSONObject j = new JSONObject (sdata);
            JSONObject nodeList = j.GetField ("pages");
            for (int i = 0; i < nodeList.list.Count; i++) {
                List<JSONObject> pagesList = nodeList[i].GetField ("pages").list;
                string[] pages = new string[pagesList.Count];
                for (int j1 = 0; j1 < pagesList.Count; j1++) {
                    pages[j1] = pagesList[j1].str;
                }
                AlbumNode node = new AlbumNode (nodeList[i].GetField ("name").str, nodeList[i].GetField ("unlocked").b, pages, nodeList[i].GetField ("category").str, nodeList[i].GetField ("marker").str);

                albumNodes.Add (nodeList[i].GetField ("name").str, node);

            }

            UpdateAlbumNodes (albumNodes);
        }
        return true;
    }

    public static bool IsAlbumSaved () {
        return PlayerPrefsX.GetStringArray ("album").Length > 0;
    }

    /// <summary>
    /// When an update is neccesary
    /// </summary>
    public static bool UpdateAlbumNodes (Dictionary<string, AlbumNode> dict) {

        // Overwrites the whole stored album with one JSON string per entry, in the dictionary's
        // enumeration order, so the array length equals the key count.
        string[] serializedList = new string [dict.Keys.Count];
        int index = 0;
        foreach (string key in dict.Keys) {
            if (dict.ContainsKey (key)) {
                string json = JsonUtility.ToJson (dict[key]);
                serializedList[index] = json;
            }
            index++;
        }
        return PlayerPrefsX.SetStringArray ("album", serializedList);
    }

    public static Dictionary<string, AlbumNode> GetAlbumNodes () {
        string[] serializedList = PlayerPrefsX.GetStringArray ("album");
        // An empty stored array gives an empty dictionary. Add throws if two stored nodes share a
        // name, and the cache reference is replaced by the new dictionary.
        if (serializedList == null) {
            return null;
        }
        Dictionary<string, AlbumNode> list = new Dictionary<string, AlbumNode> ();
        for (int i = 0; i < serializedList.Length; i++) {
            AlbumNode an = JsonUtility.FromJson<AlbumNode> (serializedList[i]);
            list.Add (an.Name, an);
        }
        albumNodes = list;
        return albumNodes;
    }

    public static bool UpdateAlbumNode (AlbumNode node) {
        string[] list = PlayerPrefsX.GetStringArray ("album");
        if (list == null) {
            return false;
        }
        // Stops at the first stored entry with the same Name. It replaces that entry's JSON and
        // the cached node only when the cache already holds the name; otherwise the array is
        // written back unchanged.
        for (int i = 0; i < list.Length; i++) {

            AlbumNode current = JsonUtility.FromJson<AlbumNode> (list[i]);
            if (current.Name == node.Name) {
                if (albumNodes.ContainsKey (node.Name)) {
                    string json = JsonUtility.ToJson (node);
                    list[i] = json;
                    albumNodes[node.Name] = node;
                }
                break;
            }
        }
        return PlayerPrefsX.SetStringArray ("album", list);
    }

    public static AlbumNode GetAlbumNode (string name) {
        if (albumNodes.Keys.Count <= 0) {
            GetAlbumNodes ();
        }

        if (albumNodes.ContainsKey (name)) {
            return albumNodes[name];
        }
        return null;
    }

    public static bool UnlockNodePages (string nodeName, bool unlock) {
        AlbumNode node = GetAlbumNode (nodeName);

        // Acts only on a node that exists and is still locked. It queues a notification named
        // after the node, sets unlocked to the given flag and saves. Missing or already unlocked
        // nodes return false; a locked node passed false still gets a notification.
        if (node != null && !node.Unlocked) {

            AddNotification (nodeName);
            node.unlocked = unlock;
            return UpdateAlbumNode (node);

        }
        return false;
    }

    public static bool IsPageUnlocked (string pageName) {
        if (albumNodes.Keys.Count <= 0) {
            GetAlbumNodes ();
        }

        // Returns the Unlocked flag of the first node, in dictionary order, that lists the page;
        // false when no node does.
        foreach (string key in albumNodes.Keys) {
            AlbumNode an = GetAlbumNode (key);
            if (an.HasPage (pageName)) {
                return an.Unlocked;
            }
        }
        return false;
    }

    public static AlbumNode GetAlbumNodeByPage (string pageName) {
        // Reloads from storage on each call, unlike GetAlbumNode, which uses the cache when it is
        // filled.
        Dictionary<string, AlbumNode> list = GetAlbumNodes ();

        foreach (string key in list.Keys) {
            AlbumNode current = list[key];
            if (current.HasPage (pageName)) {
                return current;
            }
        }
        return null;
    }

    public static bool IsAlbumCompleted () {
        List<AlbumNode> nodeList = GetAlbumNodes ().Values.ToList ();
        for (int i = 0; i < nodeList.Count; i++) {
            // A node whose name is "seba" in any letter case is ignored, so the album counts as
            // complete with that node still locked.
            if (!nodeList[i].Unlocked && nodeList[i].name.ToLower () != "seba") {
                return false;
            }
        }

        return true;
    }

    public static bool CompleteAlbum () {
        string sdata = JSONLoader.LoadResourceTextfile ("notebook");
        JSONObject j = new JSONObject (sdata);
        JSONObject nodeList = j.GetField ("pages");

        // Every notebook entry goes through UnlockNodePages, which also queues a notification for
        // each node it newly unlocks.
        for (int i = 0; i < nodeList.list.Count; i++) {
            Debug.Log (nodeList.list[i]["name"].str);
            UnlockNodePages (nodeList.list[i]["name"].str, true);
        }
        return true;
    }

    public static void Reset () {

        // Quests are cleared in ProgressManager before DeleteAll wipes every key. The defaults are
        // then rewritten: fossil index -1, an album rebuilt from the notebook resource, empty
        // notifications and an empty location list.
        ProgressManager.Instance.RemoveAllQuests ();
        ProgressManager.Instance.CurrentQuest = null;

        PlayerPrefs.DeleteAll ();
        SetFossilIndexDefault ();
        ResetAlbum ();
        ResetNotifications ();
        ResetUnlockedLocations ();
    }

    public static void ResetAlbum () {
        // Clearing the cache and storing an empty array makes IsAlbumSaved false, so SetAlbumNodes
        // rebuilds from the resource; with a filled cache its Add calls would throw on existing
        // names.
        albumNodes.Clear ();
        PlayerPrefsX.SetStringArray ("album", new string[0]);
        SetAlbumNodes ();
        GetAlbumNodes ();
    }

    public static void ResetNotifications () {
        pendingNotifications.Clear ();
        PlayerPrefsX.SetStringArray ("pendingNotifications", new string[0]);
        // Writes the now-empty list once more through the setter.
        PendingNotifications = pendingNotifications;
    }

    #endregion

    #region PLAYER OPTIONS
    //Scene route: "Dialog Scene" (DialogScene) - "PlayerSelectionManager;
    /// <summary>
    /// Saves the player select in dialog scene
    /// </summary>
    private static PlayerNode SavePlayerSelected (PlayerNode player) {
        PlayerPrefs.SetString ("player", JsonUtility.ToJson (player));

        return player;
    }
    public static PlayerNode PlayerSaved {
        get {
            if (PlayerPrefs.GetString ("player") != null) {
                return JsonUtility.FromJson<PlayerNode> (PlayerPrefs.GetString ("player"));
            } else {
                return null;
            }

        }

        set {
            SavePlayerSelected (value);
        }
    }

    //Scene route: "Bowling Scene" (BowlingScene)
    /// <summary>
    /// Saves the last position in Map
    /// </summary>
    /// <param name="position"></param>

    public static void SaveMapPosition (Vector3 position) {
        PlayerPrefsX.SetVector3 ("playerMapPosition", position);
    }
    public static Vector3 LastMapPosition () {
        return PlayerPrefsX.GetVector3 ("playerMapPosition");
    }

    /// <summary>
    /// Save the last location selected
    /// </summary>
    /// <param name="currentLocation"></param>
    public static void SaveCurrentLocation (int currentLocation) {
        PlayerPrefs.SetInt ("playerLocation", currentLocation);
    }

    /// <summary>
    /// Save the tool permit
    /// </summary>
    /// <param name="tool"></param>
    public static void SavePermit (string tool) {
        PlayerPrefsX.SetBool (tool, true);
    }
    public static bool GetPermit (string tool) {
        return PlayerPrefsX.GetBool (tool, false);
    }

    /// <summary>
    /// Gets the last location selected
    /// </summary>
    public static int GetLocation () {
        return PlayerPrefs.GetInt ("playerLocation");
    }

    //Scene route: "Formation Scene" (FormationScene)
    /// <summary>
    /// Saves the waypoint index
    /// </summary>
    /// <param name="waypointIndex"></param>
    public static void SaveWaypointIndex (int waypointIndex) {
        PlayerPrefs.SetInt ("waypointIndex", waypointIndex);
    }

    /// <summary>
    /// Gets the waypoint index
    /// </summary>
    public static int GetWaypointIndex () {
        return PlayerPrefs.GetInt ("waypointIndex");
    }

    /// <summary>
    /// Store the locations
    /// </summary>
    /// <param name="nextLocationId"></param>

    public static void UnlockNextLocation (int nextLocationId) {

        // Negative ids are ignored; an id must also be below the stored array length, nine by
        // default, or indexing throws.
        if (nextLocationId >= 0) {
            bool[] list = GetLocationsList ();
            list[nextLocationId] = true;
            PlayerPrefsX.SetBoolArray ("unlockedLocations", list);
        }
    }

    /// <summary>
    /// Reset the locations
    /// </summary>
    static void ResetUnlockedLocations () {
        // An empty array makes the next GetLocationsList call recreate and store the defaults.
        PlayerPrefsX.SetBoolArray ("unlockedLocations", new bool[0]);
    }

    /// <summary>
    /// Gets the state of a location
    /// </summary>
    /// <param name="locationId"></param>
    public static bool IsLocationUnlockedLocked (int locationId) {
        bool isLoc = false;
        bool[] list = GetLocationsList ();

        // locationId must lie within the stored array.
        if (list[locationId])
            isLoc = true;

        return isLoc;
    }


    /// <summary>
    /// Gets a list of locations
    /// </summary>
    public static bool[] GetLocationsList () {

        bool[] list = PlayerPrefsX.GetBoolArray ("unlockedLocations");
        // With nothing stored, builds nine flags where only the index of
        // Location.LocationPoints.Cordobes is true, and stores them, so the first read also saves
        // the defaults.
        if (list.Length == 0) {
            bool[] defaults = new bool[9];

            for (int i = 0; i < 9; i++) {
                defaults[i] = i == (int)Location.LocationPoints.Cordobes;
            }


            list = defaults;
            PlayerPrefsX.SetBoolArray ("unlockedLocations", list);
        }

        return list;

    }

    public static void SetVisitedLocation (int id) {
        bool[] list = GetVisitedLocations ();
        // Sets the flag only when id is a valid index; for example, id 3 sets list[3]. An
        // out-of-range id leaves the flags unchanged, but the array is still written back.
        for (int i = 0; i < list.Length; i++) {
            if (i == id) {
                list[i] = true;
                break;
            }

        }
        PlayerPrefsX.SetBoolArray ("visitedLocations", list);
    }

    public static bool[] GetVisitedLocations () {
        bool[] list = PlayerPrefsX.GetBoolArray ("visitedLocations");
        if (list.Length == 0) {
            // Same nine-slot default as the unlocked list, with only the Montevideo index set.
            bool[] defaults = new bool[9];

            for (int i = 0; i < 9; i++) {
                defaults[i] = i == (int)Location.LocationPoints.Montevideo;
            }
            list = defaults;
            PlayerPrefsX.SetBoolArray ("visitedLocations", list);

        }
        return list;
    }

    public static bool GetVisitedLocation (int id) {
        bool[] list = GetVisitedLocations ();
        // An out-of-range id returns false instead of throwing.
        for (int i = 0; i < list.Length; i++) {
            if (i == id)
                return list[i];

        }
        return false;
    }
    #endregion

    #region SINGLE DIALOGS
    public static bool WasDialogShownOnce (string dialogKey) {
        string[] keys = PlayerPrefsX.GetStringArray ("singleDialogsKeysUsed");
        bool wasUsed = false;
        // A null stored array is treated as no keys shown.
        if (keys != null) {
            for (int i = 0, length = keys.Length; i < length; i++) {
                if (keys[i] == dialogKey) {
                    wasUsed = true;
                    break;
                }
            }
        }
        return wasUsed;
    }

    public static void SaveUsedDialogs (string[] dialogs) {
        // Replaces the whole stored list, so callers pass every key, not only new ones.
        PlayerPrefsX.SetStringArray ("singleDialogsKeysUsed", dialogs);
    }
    public static string[] LoadUsedDialogs () {
        return PlayerPrefsX.GetStringArray ("singleDialogsKeysUsed");
    }
    #endregion

    public static bool WasMinigameTutorialShown () {
        return PlayerPrefsX.GetBool ("minigameTutorialShown");
    }
    public static void SaveMinigameTutorialState (bool state) {
        PlayerPrefsX.SetBool ("minigameTutorialShown", state);
    }

    public static bool WasBushTutorialShown () {
        return PlayerPrefsX.GetBool ("bushTutorialShown");
    }
    public static void SaveBushTutorialState (bool state) {
        PlayerPrefsX.SetBool ("bushTutorialShown", state);
    }

    public static bool WasIntroSkipped () {
        return PlayerPrefsX.GetBool ("introSkipped");
    }
    public static void IntroSkippedState (bool state) {
        PlayerPrefsX.SetBool ("introSkipped", state);
    }

    public static void SetFossilIndexDefault () {
        // Writes -1. FossilIndex reads with PlayerPrefs' default of 0 when the key is absent, so
        // -1 appears only after this runs, as it does in Reset.
        PlayerPrefs.SetInt ("fossilIndex", -1);
    }

    public static int FossilIndex {
        get {
            return PlayerPrefs.GetInt ("fossilIndex");
        }
        set {
            PlayerPrefs.SetInt ("fossilIndex", value);
        }
    }

    public static bool AlreadyPlayed {
        get {
            return PlayerPrefsX.GetBool ("alreadyPlayed");
        }
        set {
            PlayerPrefsX.SetBool ("alreadyPlayed", value);
        }
    }

    #region Settings
    /// <summary>
    /// Output: True = music is on; False = music is off
    /// </summary>
    public static bool IsMusicEnabled () {
        return PlayerPrefsX.GetBool ("isMusicEnabled");
    }

    /// <summary>
    /// Input: True = music is on; False = music is off
    /// </summary>

    public static bool SetMusicEnabled (bool state) {
        return PlayerPrefsX.SetBool ("isMusicEnabled", state);
    }

    /// <summary>
    /// Output: True = sound is on; False = sound is off
    /// </summary>
    public static bool IsSoundEnabled () {
        return PlayerPrefsX.GetBool ("isSoundEnabled");
    }

    /// <summary>
    /// Input: True = sound is on; False = sound is off
    /// </summary>

    public static bool SetSoundEnabled (bool state) {
        return PlayerPrefsX.SetBool ("isSoundEnabled", state);
    }
    #endregion
}
