/*
 * Exercises GameDialogManager on a bare scene. Load builds only the basics, plus an optional extra
 * builder, loads the named scene through EngineHost and steps one frame. Each test calls
 * Initialize and subscribes to the manager's events. It shows a dialog by key, then taps the box
 * or its buttons while reading the typed text through Shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogTests
{
    // A scene with the basics (camera, scene loader, canvas with the dialog box), loaded as the game loads it.
    public static void Load(string scene, System.Action build = null)
    {
        // The builder ignores the scene name, so whichever scene is loaded gets this same layout.
        Scene.Fresh(name => { Scene.Basics(); if (build != null) build(); Scene.Activate(); });
        EngineHost.LoadScene(scene);
        Scene.Step();
    }

    /// <summary>
    /// Transform.Find also reaches inactive children, so the box can be checked after it closes.
    /// </summary>
    static Transform Box { get { return GameObject.Find("Canvas").transform.Find("GameDialog"); } }
    static string Shown { get { return Box.Find("DialogTextImage/txtDialog").GetComponent<Text>().text; } }

    [Fact]
    public void KeyedDialogTypesOutGoesOnPartByPartAndClosesOnTap()
    {
        Load("WorldMap");
        GameDialogManager dialogs = GameDialogManager.Instance;
        dialogs.Initialize();
        int over = 0;
        dialogs.OnDialogOver += () => over++;

        // After three frames only 1 to 5 characters are typed. A tap shows more text but stays on
        // the same part, and a later tap moves on to "CADA LUGAR". OnDialogOver fires once, only
        // when the final tap closes the box.
        dialogs.ShowDialog("str_wm_welcome_1", true);
        Scene.Step(3);
        Assert.True(Box.gameObject.activeSelf);
        int typed = Shown.Length;
        Assert.InRange(typed, 1, 5);
        EngineHost.Tap(Box.gameObject);
        Scene.Step(3);
        Assert.True(Shown.Length > typed);

        Scene.Run(5);
        Assert.Equal("ESTE ES EL MAPA DE URUGUAY. TOQUEN UNA FORMACIÓN PARA VIAJAR.", Shown);
        Assert.Equal("PROFE", Box.Find("txtAvatarName").GetComponent<Text>().text);
        // The profe's portrait is expected at index 2 of characterPortraits.
        Assert.Same(dialogs.characterPortraits[2], Box.Find("DialogAvatar").GetComponent<Image>().sprite);

        EngineHost.Tap(Box.gameObject);
        Scene.Run(5);
        Assert.StartsWith("CADA LUGAR", Shown);
        Assert.Equal(0, over);

        EngineHost.Tap(Box.gameObject);
        Scene.Step();
        Assert.False(Box.gameObject.activeSelf);
        Assert.False(dialogs.active);
        Assert.Equal(1, over);
        Scene.NoErrors();
    }

    /// <summary>
    /// The tap after typing leaves the dialog open with the yes button showing. "No" is reported
    /// once and closes the box.
    /// </summary>
    [Fact]
    public void QuestionWaitsForItsAnswerAndReportsItOnce()
    {
        Load("WorldMap");
        GameDialogManager dialogs = GameDialogManager.Instance;
        dialogs.Initialize();
        var answers = new List<bool>();
        dialogs.OnQuestionOver += answer => answers.Add(answer);
        dialogs.ShowDialog("ask_fossils_formation", true);
        Scene.Run(5);
        EngineHost.Tap(Box.gameObject);
        Scene.Step();
        Assert.True(dialogs.active);
        Assert.True(Box.Find("yesButton").GetComponent<Image>().enabled);

        EngineHost.Tap(Box.Find("noButton").gameObject);
        Scene.Step();
        Assert.Equal(new[] { false }, answers);
        Assert.False(Box.gameObject.activeSelf);

        // the next question has new listeners: the old one hears nothing more
        var later = new List<bool>();
        dialogs.ShowDialog("ask_fossils_formation", true);
        // A listener added after ShowDialog is still heard for that question.
        dialogs.OnQuestionOver += answer => later.Add(answer);
        Scene.Run(5);
        EngineHost.Tap(Box.Find("yesButton").gameObject);
        Scene.Step();
        // A second tap after the box has closed must report nothing: later stays a single true.
        EngineHost.Tap(Box.Find("yesButton").gameObject);
        Scene.Step();
        Assert.Equal(new[] { false }, answers);
        Assert.Equal(new[] { true }, later);
        Scene.NoErrors();
    }

    [Fact]
    public void TalkActionShowsItsDialogOnceAndADialogAskedMeanwhileWaitsItsTurn()
    {
        Load("FormationCordobes");
        GameDialogManager dialogs = GameDialogManager.Instance;
        dialogs.Initialize();
        int over = 0;
        dialogs.OnDialogOver += () => over++;

        // The talk dialog shows first while the one asked meanwhile waits. OnDialogOver stays at 0
        // when the first part ends and fires once after both.
        ProgressManager.Instance.SendAction(new GameAction("lila", "talk", "str_formation_chat_lila"));
        dialogs.ShowDialog("str_fm_found_bones", true);
        Scene.Run(5);
        Assert.StartsWith("LILA: ¡HOLA!", Shown);

        EngineHost.Tap(Box.gameObject);
        Scene.Run(5);
        Assert.StartsWith("¡ENCONTRAMOS HUESOS!", Shown);
        Assert.Equal("PATO", Box.Find("txtAvatarName").GetComponent<Text>().text);
        Assert.Equal(0, over);

        EngineHost.Tap(Box.gameObject);
        Scene.Step();
        Assert.False(dialogs.active);
        Assert.Equal(1, over);
        Scene.NoErrors();
    }
}
