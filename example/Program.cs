// The host's part for the main menu: it builds the menu scene as the scene file holds it, hands the engine the
// manager prefabs the game loads from Resources, runs the engine loop, presses Play as a player would, and prints
// the log and which board came up.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Program
{
    /// <summary>
    /// Builds an inactive template holding one T and registers it under "Prefabs/Managers/" plus
    /// the name, e.g. "Prefabs/Managers/SoundManager". It is deactivated before AddComponent,
    /// because in Unity a component added to an inactive object gets no Awake until the object is
    /// activated.
    /// </summary>
    static GameObject Prefab<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<T>();
        EngineHost.Prefabs["Prefabs/Managers/" + name] = go;
        return go;
    }

    /// <summary>
    /// Set as EngineHost.SceneBuilder in Main before LoadScene("Menu").
    /// </summary>
    static void BuildMenu(string scene)
    {
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        new GameObject("SceneLoader", typeof(SceneLoader));
        var canvas = new GameObject("Canvas", typeof(RectTransform)) { tag = "Canvas" };
        var ui = new GameObject("UIManager").AddComponent<UIManager>();
        // Each public GAui field of UIManager gets a board named after the field under the Canvas,
        // with a child "Off". The board's new GAui is stored in that field by reflection.
        foreach (FieldInfo f in typeof(UIManager).GetFields().Where(f => f.FieldType == typeof(GAui)))
        {
            var board = new GameObject(f.Name, typeof(RectTransform));
            board.transform.SetParent(canvas.transform);
            new GameObject("Off", typeof(RectTransform)).transform.SetParent(board.transform);
            f.SetValue(ui, board.AddComponent<GAui>());
        }
        ui.backgroundMusic = Resources.Load<AudioClip>("Audio/menu_music");
        ui.quitButton = new GameObject("quitButton", typeof(RectTransform));
    }

    static void Main()
    {
        EngineHost.Reset();
        // Prefs are kept under the temp folder and wiped here, so every run starts as a new player
        // with no saved progress.
        EngineHost.PrefsPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "example-prefs.json");
        PlayerPrefs.DeleteAll();
        Prefab<ProgressManager>("ProgressManager");
        Prefab<SoundManager>("SoundManager");
        var fx = Prefab<FXManager>("FXManager").GetComponent<FXManager>();
        // Each public AudioClip field of FXManager is loaded from "Audio/" plus its own name, so a
        // field named click would load "Audio/click".
        foreach (FieldInfo f in typeof(FXManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(fx, Resources.Load<AudioClip>("Audio/" + f.Name));
        Prefab<PopupManager>("PopupManager");
        EngineHost.SceneBuilder = BuildMenu;
        EngineHost.LoadScene("Menu");
        EngineHost.RunFor(1f);

        Console.WriteLine("Pressing Play...");
        var menu = GameObject.Find("UIManager").GetComponent<UIManager>();
        menu.StartGame();
        // Two seconds outlast the GAui stub's half-second move out, so any board moved out while
        // Play runs has been deactivated before the checks below.
        EngineHost.RunFor(2f);

        Console.WriteLine("log: " + (EngineHost.Log.Count == 0 ? "(nothing logged)" : string.Join("\nlog: ", EngineHost.Log)));
        Console.WriteLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ", progress reset for a new player: " + SaveProgress.AlreadyPlayed);
        foreach (string board in new[] { "mainMenuScreen", "playButton", "continueBoard", "titleSelection", "acceptCharacterButton" })
        {
            // Each name must be a public GAui field of UIManager. An unknown name makes GetField
            // return null, and GetValue then throws.
            var shown = (GAui)typeof(UIManager).GetField(board).GetValue(menu);
            // A board counts as shown only when it is marked shown and is also active in the
            // hierarchy. A board marked shown under an inactive parent prints as hidden.
            Console.WriteLine(board + (shown.isShown && shown.gameObject.activeInHierarchy ? " is shown" : " is hidden"));
        }
        Console.WriteLine("music playing: " + SoundManager.Instance.isMusicPlaying());
    }
}
