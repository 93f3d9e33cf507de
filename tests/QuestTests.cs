/*
 * Drives the quest chain through the game's managers the way a player would. Each test starts a
 * fresh engine with Build as its scene builder, so every scene it loads gets the basic objects and
 * a quest board. Tests then load scenes, send GameActions to ProgressManager and step frames
 * between steps. Visit plays a level's start, TapThroughDialogs clears queued dialogs, and Restart
 * keeps only the saved prefs, so a test can check what survives a relaunch. Assertions read the
 * current quest, the saved progress and the board's rows.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class QuestTests
{
    /// <summary>The quest board as a scene holds it: a row template (text and tick), the title, the call button.</summary>
    public static QuestProgress Board()
    {
        // Every object here is built by Scene.Ui, which leaves top-level objects inactive until
        // Scene.Activate. The fields set below are therefore in place before any of these
        // components wakes.
        Scene.Ui("GSui_Object").AddComponent<GSui>();
        GameObject call = Scene.Ui("questCallButton");
        call.AddComponent<Image>();
        GameObject board = Scene.Ui("QuestProgress");
        board.AddComponent<GAui>();
        GameObject row = Scene.Ui("ActionRow", board.transform);
        row.AddComponent<GAui>();
        QuestActionUI ui = row.AddComponent<QuestActionUI>();
        ui.actionDescription = Scene.Ui("Text", row.transform).AddComponent<Text>();
        ui.FinishedSign = Scene.Ui("Tick", row.transform);
        // QuestProgress is added after the row exists so that actionTemplate can point at it. Rows
        // later filters this template out of the listed rows by reference.
        QuestProgress progress = board.AddComponent<QuestProgress>();
        progress.name = Scene.Ui("Title", board.transform).AddComponent<Text>();
        progress.actionTemplate = row;
        // The call button's GAui goes on the same object that already holds the Image.
        progress.questCallButton = call.AddComponent<GAui>();
        return progress;
    }

    // A scene as the quests meet it: the basics and the quest board.
    static void Build(string scene) { Scene.Basics(); Board(); Scene.Activate(); }

    /// <summary>
    /// The single frame after the load lets objects of the new scene reach Start before the test
    /// acts.
    /// </summary>
    static void Load(string scene)
    {
        EngineHost.LoadScene(scene);
        Scene.Step();
    }

    // What a scene's LevelManager.Start does: binds the dialog box, reports the visit.
    static void Visit(string scene)
    {
        Load(scene);
        GameDialogManager.Instance.Initialize();
        // Lowercasing gives the name the visit action carries: "FormationCordobes" becomes
        // "formationcordobes", the same string FirstQuestWaitsWhileTheMinigameIsOn sends directly.
        Send(scene.ToLower(), "visit");
    }

    static void Send(string name, string type, string description = "")
    {
        // Every action is followed by one frame, so an assertion right after a Send sees whatever
        // the manager did on its next update.
        ProgressManager.Instance.SendAction(new GameAction(name, type, description));
        Scene.Step();
    }

    // Taps through every dialog shown; returns their texts.
    static string[] TapThroughDialogs()
    {
        var texts = new System.Collections.Generic.List<string>();
        Transform box = GameObject.Find("Canvas").transform.Find("GameDialog");
        // The loop ends only when the dialog manager reports no active dialog. Each pass runs six
        // seconds of game time, reads the shown text, taps the box and steps two frames before
        // checking again.
        while (GameDialogManager.Instance.active)
        {
            Scene.Run(6);
            texts.Add(box.Find("DialogTextImage/txtDialog").GetComponent<Text>().text);
            EngineHost.Tap(box.gameObject);
            Scene.Step(2);
        }
        return texts.ToArray();
    }

    static Quest Current { get { return ProgressManager.Instance.CurrentQuest; } }

    [Fact]
    public void QuestOneStartsEndsWithPopupAndSaveAndTheNextStartActionLoadsQuestTwo()
    {
        Scene.Fresh(Build);
        Visit("FormationCordobes");
        // The visit both starts quest 1 and ticks its first action.
        Assert.Equal(1, Current.id);
        Assert.True(Current.milestones[0].actions[0].done);

        // The two remaining actions complete the quest. The assertions then show it saved as
        // completed, its id as the only completed one, and two locations unlocked.
        Send("lila", "talk", "str_formation_chat_lila");
        Send("shovelpickaxe", "taken");
        Assert.True(Current.CheckQuestCompleted());
        Assert.Equal(new[] { 1 }, SaveProgress.GetCompletedQuests());
        Assert.True(SaveProgress.QuestSaved.CheckQuestCompleted());
        Assert.True(SaveProgress.IsLocationUnlockedLocked((int)Location.LocationPoints.Colonia));
        Assert.True(SaveProgress.IsLocationUnlockedLocked((int)Location.LocationPoints.Cordobes));
        // One more frame passes before the popup is looked for under the tagged canvas.
        Scene.Step();
        PopupPrimary popup = GameObject.FindWithTag("Canvas").GetComponentInChildren<PopupPrimary>();
        Assert.Equal("LA PALA Y EL PICO", popup.transform.Find("Message").GetComponent<Text>().text);

        // Three dialogs come in order: the welcome, the character's line, then the task-complete
        // message.
        string[] shown = TapThroughDialogs();
        Assert.Equal(3, shown.Length);
        Assert.StartsWith("¡BIENVENIDOS A CORDOBÉS!", shown[0]);
        Assert.StartsWith("LILA:", shown[1]);
        Assert.StartsWith("¡TAREA CUMPLIDA!", shown[2]);
        // A destroyed object compares as false, so this passes once the popup's object has been
        // removed.
        Assert.False(popup); // it moved out after 4 s and was removed, so the next popup can show

        // the end action again shows nothing more
        Send("shovelpickaxe", "taken");
        Assert.False(GameDialogManager.Instance.active);

        // This scene is loaded without Visit. The second quest's start action alone makes quest 2
        // current, drops quest 1's name from Quests and saves id 2.
        Load("FormationMangrullo");
        GameDialogManager.Instance.Initialize();
        Send("jose", "talk", "str_formation_chat_jose");
        Assert.Equal(2, Current.id);
        Assert.True(Current.IsActionCompleted(new GameAction("jose", "talk")));
        Assert.False(ProgressManager.Instance.Quests.ContainsKey("La pala y el pico"));
        Assert.Equal(2, SaveProgress.QuestSaved.id);
        Scene.NoErrors();
    }

    [Fact]
    public void NextQuestLoadsOnlyAfterCompletionFromItsStartActionInItsScene()
    {
        Scene.Fresh(Build);
        Visit("FormationCordobes");
        Assert.True(SaveProgress.IsLocationUnlockedLocked((int)Location.LocationPoints.Cordobes));
        // Quest 2's start action is sent twice: once before quest 1 completes, and once after it
        // but still in quest 1's scene. Quest 1 stays current both times.
        Send("lila", "talk", "str_formation_chat_lila");
        // quest 2's start action before quest 1 is complete, then in the wrong scene
        Send("jose", "talk", "str_formation_chat_jose");
        Send("shovelpickaxe", "taken");
        Send("jose", "talk", "str_formation_chat_jose");
        Assert.Equal(1, Current.id);
        // quest 2 from its start, then quest 3: its one visit both starts and ends it
        Load("FormationMangrullo");
        Send("jose", "talk", "str_formation_chat_jose");
        Send("hammer", "taken");
        Send("hammerpickup", "pickup");
        Assert.Equal(new[] { 1, 2 }, SaveProgress.GetCompletedQuests());
        // A single visit to "museo" both starts quest 3 and completes it, adding 3 to the
        // completed list and unlocking Guichon.
        Visit("museo");
        Assert.Equal(3, Current.id);
        Assert.True(Current.CheckQuestCompleted());
        Assert.Equal(new[] { 1, 2, 3 }, SaveProgress.GetCompletedQuests());
        Assert.True(SaveProgress.IsLocationUnlockedLocked((int)Location.LocationPoints.Guichon));
        Assert.Contains(TapThroughDialogs(), t => t.StartsWith("¡TAREA CUMPLIDA!"));
        Scene.NoErrors();
    }

    [Fact]
    public void FirstQuestWaitsWhileTheMinigameIsOn()
    {
        Scene.Fresh(Build);
        // With the minigame scene loaded, the visit action does not start quest 1 within three
        // frames.
        Load("ShovelGame");
        Send("formationcordobes", "visit");
        Scene.Step(3);
        Assert.Null(Current);
        // Quest 1 becomes current once the formation scene loads, without a second visit being
        // sent.
        Load("FormationCordobes");
        Scene.Step();
        Assert.Equal(1, Current.id);

        // the next quest asked for during the minigame loads once it is over, and just that one
        TapThroughDialogs();
        Load("ShovelGame");
        // The request made during the minigame takes effect after returning: the id is 2, so
        // exactly one quest was loaded.
        ProgressManager.Instance.LoadNextQuest = true;
        Scene.Step(3);
        Load("FormationCordobes");
        Scene.Step();
        Assert.Equal(2, Current.id);
        Scene.NoErrors();
    }

    [Fact]
    public void ProgressSurvivesARestartAndDebugKeyOneJumpsToQuestThirteen()
    {
        Scene.Fresh(Build);
        Visit("FormationCordobes");
        Send("lila", "talk", "str_formation_chat_lila");
        Send("shovelpickaxe", "taken");

        // The restart keeps only the prefs file. The restored quest is quest 1, already marked
        // complete, and its completion was saved.
        Restart();
        Assert.Equal(1, Current.id);
        Assert.True(Current.CheckQuestCompleted());
        Load("FormationMangrullo");
        GameDialogManager.Instance.Initialize();
        Send("jose", "talk", "str_formation_chat_jose");
        Assert.Equal(2, Current.id);
        Assert.Contains(1, SaveProgress.GetCompletedQuests());

        // The Alpha1 key press adds 13 to the completed quests and leaves every location unlocked.
        EngineHost.Press(KeyCode.Alpha1);
        Scene.Step();
        Assert.Contains(13, SaveProgress.GetCompletedQuests());
        Assert.All(SaveProgress.GetLocationsList(), unlocked => Assert.True(unlocked));

        // the saved quest is now quest 13, yet to be done in the museum
        Restart();
        // After a second restart quest 13 is current. A museum visit completes it, and the world
        // map visit loads 14.
        Assert.Equal(13, Current.id);
        Visit("museo");
        Assert.True(Current.CheckQuestCompleted());
        Visit("WorldMap");
        Assert.Equal(14, Current.id);
        Scene.NoErrors();
    }

    static QuestActionUI[] Rows
    {
        get
        {
            QuestProgress board = GameObject.Find("QuestProgress").GetComponent<QuestProgress>();
            // Including inactive children also returns the template row itself, so it is excluded
            // by reference to actionTemplate.
            return board.GetComponentsInChildren<QuestActionUI>(true).Where(r => r.gameObject != board.actionTemplate).ToArray();
        }
    }
    /// <summary>
    /// The sign's own active flag is read rather than its hierarchy state, so ticks are seen even
    /// while the board is hidden.
    /// </summary>
    static bool Ticked(QuestActionUI row) { return row.FinishedSign.activeSelf; }

    [Fact]
    public void BoardListsTheQuestsStepsTicksThemAndOpensOnACompletedStep()
    {
        Scene.Fresh(Build);
        Load("FormationCordobes");
        QuestProgress board = GameObject.Find("QuestProgress").GetComponent<QuestProgress>();
        // The panel is closed first, so the test can tell whether it opens again.
        board.CloseQuestPanel();
        GameDialogManager.Instance.Initialize();
        Send("formationcordobes", "visit");
        Assert.Equal("LA PALA Y EL PICO", board.name.text);
        Assert.Equal(new[] { "VIAJA A CORDOBÉS", "HABLA CON LILA", "TOMA LA PALA Y EL PICO" },
            Rows.Select(r => r.actionDescription.text));
        // Only the visit row is ticked, and the board stays closed while the quest's dialogs are
        // up.
        Assert.Equal(new[] { true, false, false }, Rows.Select(Ticked));
        Assert.False(board.questBoardOpened);
        TapThroughDialogs();
        // The board opens only after the last dialog has been tapped away.
        Assert.True(board.questBoardOpened);

        // With the panel closed, row 1 is not shown. Completing the talk ticks that row at once,
        // but the board waits for the dialogs again and then shows the row.
        board.CloseQuestPanel();
        Scene.Run(1);
        Assert.False(Rows[1].GetComponent<GAui>().isShown);
        Send("lila", "talk", "str_formation_chat_lila");
        Assert.True(Ticked(Rows[1]));
        Scene.Run(1);
        Assert.False(board.questBoardOpened);
        TapThroughDialogs();
        Assert.True(board.questBoardOpened);
        Assert.True(Rows[1].GetComponent<GAui>().isShown);
        Scene.NoErrors();
    }

    [Fact]
    public void BoardShowsTheSavedTicksAfterARestartAndOpensOnTheNextQuestsRows()
    {
        Scene.Fresh(Build);
        Visit("FormationCordobes");
        Send("lila", "talk", "str_formation_chat_lila");

        // Two of the three actions are done before the restart. The ticks come back from the save
        // as true, true, false.
        Restart();
        Load("FormationCordobes");
        Assert.Equal(new[] { true, true, false }, Rows.Select(Ticked));
        Send("shovelpickaxe", "taken");
        Load("FormationMangrullo");
        QuestProgress board = GameObject.Find("QuestProgress").GetComponent<QuestProgress>();
        board.CloseQuestPanel();
        GameDialogManager.Instance.Initialize();
        Send("jose", "talk", "str_formation_chat_jose");
        Scene.Step();
        // Starting quest 2 replaces the rows with its own three steps, only the first ticked.
        Assert.Equal(new[] { "HABLA CON JOSÉ", "TOMA EL MARTILLO", "PIDE PERMISO A JOSÉ" },
            Rows.Select(r => r.actionDescription.text));
        Assert.Equal(new[] { true, false, false }, Rows.Select(Ticked));
        TapThroughDialogs();
        Assert.True(board.questBoardOpened);
        Scene.NoErrors();
    }

    // The game process ends and starts again; the main menu's continue restores the saved quest.
    static void Restart()
    {
        Scene.Restart(Build);
        // The object is made inactive before UIManager is added, so neither its Awake nor its
        // Start runs. Only SetCurrentQuest is called.
        GameObject menu = new GameObject("UIManager");
        menu.SetActive(false);
        menu.AddComponent<UIManager>().SetCurrentQuest();
    }
}
