// The tests' scene helper: it does the host's part, as a scene file and the engine would. It starts each test from
// a fresh engine (empty prefs, the game's static state as at launch), registers the manager prefabs the game loads
// from Resources, builds a scene's objects under inactive roots with their fields set, then activates them, and
// steps frames, taps and presses keys through EngineHost.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Scene
{
    static readonly List<GameObject> roots = new List<GameObject>();

    /// <summary>A new game on a fresh engine: nothing saved, no objects, the manager prefabs registered.</summary>
    public static void Fresh(Action<string> sceneBuilder = null)
    {
        EngineHost.Reset();
        ResetGameStatics();
        roots.Clear();
        EngineHost.PrefsPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-prefs-" + Environment.ProcessId + ".json");
        PlayerPrefs.DeleteAll();
        RegisterManagerPrefabs();
        EngineHost.SceneBuilder = sceneBuilder;
    }

    /// <summary>The game process ends and starts again: a fresh engine and statics, the saved prefs file kept.</summary>
    public static void Restart(Action<string> sceneBuilder = null)
    {
        string saved = System.IO.File.ReadAllText(EngineHost.PrefsPath);
        Fresh(sceneBuilder);
        System.IO.File.WriteAllText(EngineHost.PrefsPath, saved);
        EngineHost.ReloadPrefs();
    }

    static Dictionary<FieldInfo, object> launchStatics;

    /// <summary>What a restart of the game process resets: every static field of the game's own classes goes back
    /// to its value at launch (collections, empty at launch, come back new and empty).</summary>
    public static void ResetGameStatics()
    {
        if (launchStatics == null)
        {
            launchStatics = new Dictionary<FieldInfo, object>();
            foreach (Type t in typeof(ProgressManager).Assembly.GetTypes())
            {
                if ((t.Namespace != null && t.Namespace != "cakeslice") || t.IsGenericTypeDefinition) continue;
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsLiteral && !f.IsInitOnly) launchStatics[f] = f.GetValue(null);
            }
        }
        foreach (var pair in launchStatics)
            pair.Key.SetValue(null, pair.Value is System.Collections.ICollection ? Activator.CreateInstance(pair.Value.GetType()) : pair.Value);
    }

    static void RegisterManagerPrefabs()
    {
        Prefab("Prefabs/Managers/ProgressManager").AddComponent<ProgressManager>();
        Prefab("Prefabs/Managers/SoundManager").AddComponent<SoundManager>();
        FXManager fx = Prefab("Prefabs/Managers/FXManager").AddComponent<FXManager>();
        foreach (FieldInfo f in typeof(FXManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(fx, Resources.Load<AudioClip>("Audio/" + f.Name));
        PopupManager popups = Prefab("Prefabs/Managers/PopupManager").AddComponent<PopupManager>();
        GameObject popup = Ui("PopupPrimary", popups.transform);
        popup.AddComponent<GAui>().moveOutCallback = "OnCloseTimeUp";
        popup.AddComponent<PopupPrimary>().blockUI = Ui("BlockUI", popup.transform);
        Ui("Message", popup.transform).AddComponent<Text>();
        popups.popupPrimaryPrefab = popups.popupSidePrefab = popup;
        GameDialogManager dialogs = Prefab("Prefabs/Managers/GameDialogManager").AddComponent<GameDialogManager>();
        dialogs.characterPortraits = new List<Sprite> { Resources.Load<Sprite>("Portraits/girl"),
            Resources.Load<Sprite>("Portraits/boy"), Resources.Load<Sprite>("Portraits/professor") };
    }

    static GameObject Prefab(string path)
    {
        var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        go.SetActive(false);
        EngineHost.Prefabs[path] = go;
        return go;
    }

    /// <summary>A scene object: top-level ones start inactive until Activate, as a scene under construction.</summary>
    public static GameObject Obj(string name, Transform parent = null, string tag = null)
    {
        var go = new GameObject(name);
        Place(go, parent, tag);
        return go;
    }

    /// <summary>A UI object (with a RectTransform).</summary>
    public static GameObject Ui(string name, Transform parent = null, string tag = null)
    {
        var go = new GameObject(name, typeof(RectTransform));
        Place(go, parent, tag);
        return go;
    }

    static void Place(GameObject go, Transform parent, string tag)
    {
        if (tag != null) go.tag = tag;
        if (parent != null) go.transform.SetParent(parent, false);
        else { go.SetActive(false); roots.Add(go); }
    }

    public static T With<T>(this GameObject go, Action<T> set = null) where T : Component
    {
        T c = go.AddComponent<T>();
        if (set != null) set(c);
        return c;
    }

    /// <summary>Activates the objects built since the last call: Awake and OnEnable run now, Start on the next frame.</summary>
    public static void Activate()
    {
        foreach (GameObject go in roots.ToArray()) if (go) go.SetActive(true);
        roots.Clear();
    }

    /// <summary>The objects every scene holds: the main camera, the scene loader and the dialog box; returns the canvas.</summary>
    public static Transform Basics()
    {
        Obj("Main Camera", null, "MainCamera").With<Camera>();
        Obj("SceneLoader").With<SceneLoader>();
        Transform canvas = Ui("Canvas", null, "Canvas").transform;
        DialogBox(canvas);
        return canvas;
    }

    /// <summary>The scene's "GameDialog" box, laid out as the dialog manager looks for it.</summary>
    public static GameObject DialogBox(Transform parent)
    {
        GameObject box = Ui("GameDialog", parent);
        Ui("txtDialog", Ui("DialogTextImage", box.transform).transform).AddComponent<Text>();
        Ui("txtAvatarName", box.transform).AddComponent<Text>();
        Ui("DialogAvatar", box.transform).AddComponent<Image>();
        foreach (string b in new[] { "yesButton", "noButton", "skipButton" })
        {
            GameObject button = Ui(b, box.transform);
            button.AddComponent<Image>();
            button.AddComponent<Button>();
        }
        return box;
    }

    /// <summary>An animation with the named states, each lasting one second.</summary>
    public static Animation Anim(GameObject go, params string[] states)
    {
        Animation anim = go.AddComponent<Animation>();
        foreach (string s in states) anim.AddClip(new AnimationClip { name = s, length = 1f }, s);
        return anim;
    }

    public static void Step(int frames = 1) { EngineHost.Step(frames); }
    public static void Run(float seconds) { EngineHost.RunFor(seconds); }

    public static string ActiveScene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

    /// <summary>Script exceptions the engine caught and logged; a test fails on any.</summary>
    public static void NoErrors()
    {
        string errors = string.Join("\n", EngineHost.Log.Where(l => l.Contains("Exception")));
        if (errors != "") Assert.Fail(errors);
    }
}
