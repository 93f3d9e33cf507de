/*
 * Drives the main menu through its public button handlers and checks what is shown, what is saved
 * in the static SaveProgress, and which audio plays. Each menu test builds the scene with Menu,
 * which can seed a save through a delegate that runs after the scene reset but before activation,
 * then advances simulated time with Scene.Run or Scene.Step before asserting. A test that passes
 * restart gets Scene.Restart instead of Scene.Fresh, so what an earlier menu saved is still there.
 * The quit and version tests build their own small scenes instead of the menu.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    // The main menu scene: its boards start hidden but the main screen; saved is what the player left before launch.
    static UIManager Menu(System.Action saved = null, bool restart = false)
    {
        // SwitchedOffMusicStaysOffAfterARestart relies on this branch to carry settings from one
        // menu into the next.
        if (restart) Scene.Restart();
        else Scene.Fresh();
        // Runs after the reset, so the seeded save is not wiped, and before Activate, so it is
        // already in place when the menu starts.
        if (saved != null) saved();
        Transform canvas = Scene.Basics();
        UIManager ui = Scene.Obj("UIManager").With<UIManager>();
        // Reflection gives every public GAui field of UIManager its own board, so a board field
        // added later is filled here without changes. The child named Off is each board's
        // GetChild(0), which the music and fx asserts read as the switched-off mark.
        foreach (var f in typeof(UIManager).GetFields())
            if (f.FieldType == typeof(GAui))
            {
                GameObject board = Scene.Ui(f.Name, canvas);
                Scene.Ui("Off", board.transform);
                board.SetActive(f.Name == "mainMenuScreen");
                f.SetValue(ui, board.AddComponent<GAui>());
            }
        // a board's buttons take taps again once it has moved in
        foreach (GAui board in new[] { ui.continueBoard, ui.confirmResetBoard })
        {
            // The callback is held as a method name in a string, so renaming that UIManager method
            // would not be caught at compile time.
            board.moveInCallback = "SetButtonsAvailables";
            board.moveInCallbackTarget = ui.gameObject;
        }
        ui.backgroundMusic = Resources.Load<AudioClip>("Audio/menu");
        ui.quitButton = Scene.Ui("quitButton", canvas);
        // One Step after Activate lets start-up code run, so the settings test can expect the
        // background music already playing when Menu returns.
        Scene.Activate();
        Scene.Step();
        return ui;
    }

    /// <summary>
    /// A returning player's save, with both sounds on, player Pato with two tools and quest 3.
    /// Tests read Pato and quest 3 to tell whether this save was kept or cleared.
    /// </summary>
    static void SavedGame()
    {
        SaveProgress.AlreadyPlayed = true;
        SaveProgress.SetMusicEnabled(true);
        SaveProgress.SetSoundEnabled(true);
        SaveProgress.PlayerSaved = new PlayerNode("Pato", new[] { "shovel", "pickaxe" });
        SaveProgress.SaveQuest(SaveProgress.GetQuestById(3));
    }

    /// <summary>
    /// Both checks are needed: a board flagged shown under an inactive parent, or an active board
    /// not flagged shown, does not count.
    /// </summary>
    static bool Shown(GAui board) { return board.isShown && board.gameObject.activeInHierarchy; }

    static bool Playing(AudioClip clip)
    {
        // Looks through every AudioSource in the scene, so it does not matter which object plays
        // the clip.
        return Object.FindObjectsOfType<AudioSource>().Any(s => s.clip == clip && s.isPlaying);
    }

    [Fact]
    public void PlayWithoutSavedPlayerShowsCharacterSelection()
    {
        // A quest is stored with no player, and the asserts below expect StartGame to treat that
        // as no save: it drops QuestSaved, sets AlreadyPlayed and opens title selection.
        UIManager ui = Menu(() => SaveProgress.SaveQuest(SaveProgress.GetQuestById(3)));
        ui.StartGame();
        Scene.Run(2);
        Scene.NoErrors();
        Assert.True(ui.titleSelection.gameObject.activeSelf);
        Assert.False(ui.mainMenuScreen.gameObject.activeSelf);
        Assert.True(SaveProgress.AlreadyPlayed);
        Assert.Null(SaveProgress.QuestSaved);
    }

    [Fact]
    public void PlayWithSavedPlayerShowsContinueBoardAndKeepsTheSave()
    {
        UIManager ui = Menu(SavedGame);
        ui.StartGame();
        // A second StartGame must neither open title selection nor touch the save.
        ui.StartGame();
        Scene.Run(2);
        Scene.NoErrors();
        Assert.True(Shown(ui.continueBoard));
        Assert.False(Shown(ui.titleSelection));
        Assert.Equal("Pato", SaveProgress.PlayerSaved.name);
        Assert.Equal(3, SaveProgress.QuestSaved.id);
    }

    [Fact]
    public void ContinueMakesTheSavedQuestCurrentAndLoadsTheWorldMap()
    {
        UIManager ui = Menu(() =>
        {
            SavedGame();
            Quest saved = SaveProgress.GetQuestById(3);
            // Marks the first action done before saving, so the Done assert below shows that
            // Continue brings back this saved state.
            saved.milestones[0].actions[0].done = true;
            SaveProgress.SaveQuest(saved);
        });
        ui.StartGame();
        Scene.Run(2);
        ui.OnContinuePressed();
        Scene.Step();
        Scene.NoErrors();
        Assert.Equal(3, ProgressManager.Instance.CurrentQuest.id);
        Assert.True(ProgressManager.Instance.CurrentQuest.milestones[0].actions[0].Done);
        Assert.Equal("WorldMap", Scene.ActiveScene);
    }

    [Fact]
    public void NewGameOverSavedOneAsksThenCancelKeepsItAndConfirmResets()
    {
        UIManager ui = Menu(SavedGame);
        ui.StartGame();
        Scene.Run(2);
        ui.OnNewGamePressed();
        Scene.Run(2);
        Assert.True(Shown(ui.confirmResetBoard));
        Assert.False(Shown(ui.continueBoard));

        ui.OnCancelResetPressed();
        Scene.Run(2);
        Assert.True(Shown(ui.continueBoard));
        Assert.False(Shown(ui.confirmResetBoard));
        Assert.Equal("Pato", SaveProgress.PlayerSaved.name);

        ui.OnNewGamePressed();
        Scene.Run(2);
        // Sound is switched off before confirming, so the asserts can show the reset clears player
        // and quest but keeps AlreadyPlayed and both sound settings.
        ui.OnFxButtonPressed();
        ui.OnConfirmResetPressed();
        Scene.Run(2);
        Scene.NoErrors();
        Assert.Null(SaveProgress.PlayerSaved);
        Assert.Null(SaveProgress.QuestSaved);
        Assert.True(SaveProgress.AlreadyPlayed);
        Assert.True(SaveProgress.IsMusicEnabled());
        Assert.False(SaveProgress.IsSoundEnabled());
        Assert.True(Shown(ui.titleSelection));
        Assert.False(Shown(ui.confirmResetBoard));
    }

    [Fact]
    public void SettingsSwitchMusicAndSoundAndOpenAndCloseCredits()
    {
        UIManager ui = Menu();
        Assert.True(Playing(ui.backgroundMusic));
        ui.OnSettingsPressed();
        Scene.Run(1);
        Assert.True(Shown(ui.musicButton) && Shown(ui.fxButton) && Shown(ui.creditsButton));

        ui.OnMusicButtonPressed();
        Scene.Step();
        Assert.False(Playing(ui.backgroundMusic));
        Assert.False(SaveProgress.IsMusicEnabled());
        Assert.True(ui.musicButton.transform.GetChild(0).gameObject.activeSelf);
        ui.OnMusicButtonPressed();
        Scene.Step();
        Assert.True(Playing(ui.backgroundMusic));
        Assert.True(SaveProgress.IsMusicEnabled());

        Scene.Run(1.5f);
        ui.OnFxButtonPressed();
        Scene.Step();
        Assert.False(SaveProgress.IsSoundEnabled());
        Assert.False(Playing(FXManager.Instance.sfxTap));
        // With sound off, playing the tap effect must not start it; after switching sound back on,
        // the same call must.
        FXManager.Instance.Play(FXManager.SFX.TAP);
        Scene.Step();
        Assert.False(Playing(FXManager.Instance.sfxTap));
        ui.OnFxButtonPressed();
        FXManager.Instance.Play(FXManager.SFX.TAP);
        Scene.Step();
        Assert.True(Playing(FXManager.Instance.sfxTap));

        ui.OnCreditsButtonPressed();
        Scene.Run(1);
        Assert.True(Shown(ui.creditsPopup));
        Assert.False(ui.quitButton.activeSelf);
        Assert.False(ui.musicButton.gameObject.activeSelf);
        // Settings pressed while credits are open must not bring the music button back.
        ui.OnSettingsPressed();
        Scene.Run(1);
        Assert.False(ui.musicButton.gameObject.activeSelf);
        ui.OnCreditsCloseButtonPressed();
        Scene.Run(1.5f);
        Scene.NoErrors();
        Assert.False(ui.creditsPopup.gameObject.activeSelf);
    }

    [Fact]
    public void SwitchedOffMusicStaysOffAfterARestart()
    {
        UIManager ui = Menu(SavedGame);
        ui.OnMusicButtonPressed();
        ui.OnFxButtonPressed();
        Scene.Step();

        // No seed is passed, so only what the first menu saved can leave music and sound off here.
        ui = Menu(null, true);
        Scene.Run(1);
        Scene.NoErrors();
        Assert.False(Playing(ui.backgroundMusic));
        Assert.True(ui.musicButton.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(ui.fxButton.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(SaveProgress.IsSoundEnabled());
    }

    static QuitGame QuitScene()
    {
        Scene.Fresh();
        // The confirm board sits under the canvas beside the quit button, and QuitGame gets it as
        // confirmButtons.
        GAui confirm = Scene.Ui("ConfirmQuit", Scene.Basics()).AddComponent<GAui>();
        QuitGame quit = Scene.Ui("quitButton", confirm.transform.parent).With<QuitGame>(q => q.confirmButtons = confirm);
        Scene.Activate();
        Scene.Step();
        return quit;
    }

    [Fact]
    public void QuitAsksAndQuitsOnlyOnConfirmation()
    {
        QuitGame quit = QuitScene();
        Assert.False(quit.confirmButtons.gameObject.activeSelf);
        quit.Quit();
        Scene.Run(1);
        Assert.True(Shown(quit.confirmButtons));
        quit.CancelQuit();
        Scene.Run(1);
        Assert.False(quit.confirmButtons.gameObject.activeSelf);
        Assert.False(EngineHost.QuitRequested);

        quit.Quit();
        Scene.Run(1);
        // A second Quit while the confirmation shows closes it instead of quitting, so quitting
        // needs Quit and then ConfirmQuit.
        quit.Quit();
        Scene.Run(1);
        Assert.False(quit.confirmButtons.gameObject.activeSelf);
        Assert.False(EngineHost.QuitRequested);

        quit.Quit();
        Scene.Run(1);
        quit.ConfirmQuit();
        Scene.NoErrors();
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void TwoBackPressesQuitOnlyWithinASecond()
    {
        QuitScene();
        _ = PopupManager.Instance; // the back-key watcher, made as the game makes it
        Scene.Run(2);
        // The second press comes 1.5 s after the first, too late to quit, and shows the toast. The
        // third comes 0.5 s after the second and quits, so the one-second window counts from the
        // latest press.
        EngineHost.Press(KeyCode.Escape);
        Scene.Run(1.5f);
        EngineHost.Press(KeyCode.Escape);
        Scene.Step();
        Assert.False(EngineHost.QuitRequested);
        Assert.Equal("presione ATRÁS otra vez para salir", ToastMessageScript.lastMessage);

        Scene.Run(0.5f);
        EngineHost.Press(KeyCode.Escape);
        Scene.Step();
        Scene.NoErrors();
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void VersionLabelReadsTheGameVersion()
    {
        Scene.Fresh();
        Text label = Scene.Ui("Version", Scene.Basics()).AddComponent<Text>();
        // The label is the parent of the AppVersion object and is also handed to it as version.
        Scene.Ui("AppVersion", label.transform).With<AppVersion>(v => v.version = label);
        Scene.Activate();
        Scene.Step();
        Scene.NoErrors();
        Assert.Equal("Versión 1.0", label.text);
    }
}
