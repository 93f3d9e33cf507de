/*
 * Checks the museum scene: the fossil gallery opened by tapping a shown fossil, the intro dialog
 * before any quest, and the ending with the cast. Build lays the scene out on the FormationTests
 * stage and leaves fossils, gallery entries, gallery controls, the fade and the cast inactive, so
 * each object a test finds was turned on by MuseumFossils or MuseumModifyer for the saved quest.
 * Museum seeds a save for the given quest, unlocks the megalodon pages and loads the scene through
 * FormationTests, whose helpers also tap, find and close dialogs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MuseumTests
{
    /// <summary>
    /// Each name gets a shown fossil under Fossils and a gallery copy of the same name under
    /// Gallery.
    /// </summary>
    static readonly string[] Shown = { "Megalodon", "Trilobite" };
    /// <summary>
    /// juan comes first, so the ending test can skip it with Skip(1), because juan is a plain
    /// object without Dialogable.
    /// </summary>
    static readonly string[] Cast = { "juan", "lila", "jose", "sol", "mica", "aurelio" };

    // The museum as its scene holds it: the field stage, the level manager with the fossil gallery and the
    // museum modifier, the fossils on show and in the gallery, the fade, and the characters of the ending.
    internal static void Build(string scene)
    {
        Transform canvas = FormationTests.Stage();
        GameObject level = Scene.Obj("LevelManager");
        level.With<LevelManager>(l => l.isMuseum = true);

        Transform shown = Scene.Obj("Fossils").transform;
        Transform gallery = Scene.Obj("Gallery").transform;
        foreach (string name in Shown)
        {
            GameObject fossil = Scene.Obj(name, shown, "Fossil");
            fossil.layer = 13;
            Scene.Obj("FossilPoint", fossil.transform);
            Scene.Obj(name, gallery);
        }
        RotationManager viewer = Scene.Obj("Viewer").With<RotationManager>();
        GameObject close = Scene.Ui("CloseGallery", canvas), background = Scene.Ui("GalleryBackground", canvas);
        Text dinoName = Scene.Ui("DinoName", canvas).With<Text>();
        MuseumFossils museum = level.With<MuseumFossils>(m =>
        {
            m._fossilsContainer = shown;
            m.fossilViewer = viewer;
            m.fossilGallery = gallery;
            m.closeGallery = close.With<Button>();
            m.fossilGalleryBackground = background;
            m.dinoName = dinoName;
            m.backButton = Scene.Ui("backButton", canvas);
        });
        // Tapping CloseGallery runs OnCloseFossilGallery only through this listener.
        museum.closeGallery.onClick.AddListener(museum.OnCloseFossilGallery);

        GameObject fade = Scene.Ui("BlackFade", canvas);
        fade.With<Image>();
        Scene.Ui("Text", fade.transform).With<Text>();
        GameObject seba = FormationTests.Npc<seba>("seba");
        seba.With<SebaPatrol>();
        level.With<MuseumModifyer>(m =>
        {
            m.dra_alana = FormationTests.Npc<dra_alana>("dra_alana");
            m.dra_alana.With<AlanaPatrol>();
            m.seba = seba;
            m.blackFade = fade;
            m.sceneloader = FormationTests.Find<SceneLoader>("SceneLoader");
            // Unlike the rest of the cast, juan is a bare object, so the ending test only checks
            // that it appears.
            m.juan = Scene.Obj("juan");
            m.lila = FormationTests.Npc<lila>("lila");
            m.jose = FormationTests.Npc<jose>("jose");
            m.sol = FormationTests.Npc<sol>("sol");
            m.mica = FormationTests.Npc<mica>("mica");
            m.aurelio = FormationTests.Npc<Aurelio>("aurelio");
        });
        Scene.Activate();
        // All of this is turned off after Activate. GameObject.Find skips inactive objects, so a
        // test that finds one knows the museum code turned it on.
        foreach (Transform t in shown) t.gameObject.SetActive(false);
        foreach (Transform t in gallery) t.gameObject.SetActive(false);
        foreach (GameObject go in new[] { close, background, dinoName.gameObject, fade, seba })
            go.SetActive(false);
        foreach (string name in Cast) FormationTests.Find<Transform>(name).gameObject.SetActive(false);
    }

    static void Museum(int quest)
    {
        FormationTests.Saved(quest);
        // Only the megalodon pages are unlocked, so the first test expects Megalodon shown and
        // Trilobite hidden.
        SaveProgress.UnlockNodePages("megalodon", true);
        FormationTests.Load("museo");
    }

    [Fact]
    public void TappingAShownFossilOpensItsGalleryTypedRotatedAndClosed()
    {
        Museum(3);
        FormationTests.CloseDialogs();
        Assert.True(GameObject.Find("Fossils/Megalodon") && !GameObject.Find("Fossils/Trilobite"));
        PlayerControl player = GameObject.Find("Player").GetComponent<PlayerControl>();

        FormationTests.Tap("Fossils/Megalodon");
        GameObject shown = GameObject.Find("Gallery/Megalodon");
        // The viewer is handed the gallery copy to rotate, not the tapped fossil.
        Assert.Same(shown, GameObject.Find("Viewer").GetComponent<RotationManager>().toRotate);
        Assert.True(GameObject.Find("CloseGallery") && !GameObject.Find("backButton"));
        Text name = GameObject.Find("DinoName").GetComponent<Text>();
        // The name is typed out over time, so it is incomplete right after the tap and complete
        // after 1 s.
        Assert.NotEqual("MEGALODÓN", name.text);
        Scene.Run(1f);
        Assert.Equal("MEGALODÓN", name.text);

        Quaternion before = shown.transform.rotation;
        EngineHost.Tap(shown);
        Scene.Step();
        for (int i = 0; i < 5; i++)
        {
            // Five drags of 30 to the right after tapping the copy must rotate it. While the
            // gallery is open, a tap on the ground must leave the player idle.
            EngineHost.Drag(new Vector2(30f, 0f));
            Scene.Step();
        }
        Assert.NotEqual(before, shown.transform.rotation);
        EngineHost.Tap(GameObject.Find("Ground"), new Vector3(3f, 0f, 3f));
        Scene.Step();
        Assert.Equal(PlayerControl.IDLE, player.CurrentState);

        FormationTests.Tap("CloseGallery");
        Assert.True(!shown.activeSelf && !GameObject.Find("CloseGallery") && GameObject.Find("backButton"));
        Assert.Equal("", name.text);
        EngineHost.Tap(GameObject.Find("Ground"), new Vector3(3f, 0f, 3f));
        Scene.Step();
        // After the gallery closes, the same ground tap makes the player walk again.
        Assert.Equal(PlayerControl.WALKING, player.CurrentState);

        // closed while the name was still being typed, then opened again: the name starts afresh
        FormationTests.Tap("Fossils/Megalodon");
        Scene.Run(0.2f);
        FormationTests.Tap("CloseGallery");
        Scene.Run(0.3f);
        FormationTests.Tap("Fossils/Megalodon");
        Scene.Run(1f);
        Assert.Equal("MEGALODÓN", name.text);

        // while the fossils are missing (quest 13) none shows
        Museum(13);
        Assert.False(GameObject.Find("Fossils/Megalodon"));
        Scene.NoErrors();
    }

    [Fact]
    public void TheIntroShowsBeforeAnyQuestWithSkipAndIsSavedWhenOver()
    {
        Museum(0);
        Assert.True(GameDialogManager.Instance.active && GameObject.Find("skipButton"));
        // Counts the | characters in what CloseDialogs returns, which the test expects to be 4.
        Assert.Equal(4, FormationTests.CloseDialogs().Split('|').Length - 1);
        Assert.True(SaveProgress.WasIntroSkipped() && !GameObject.Find("skipButton"));
        Assert.Null(ProgressManager.Instance.CurrentQuest);

        Museum(0);
        // The second visit taps skipButton after 1 s, which must close the dialog and record the
        // intro as skipped.
        Scene.Run(1f);
        FormationTests.Tap("skipButton");
        Assert.True(!GameDialogManager.Instance.active && SaveProgress.WasIntroSkipped());
        Scene.NoErrors();
    }

    [Fact]
    public void FromQuestFifteenTheEndingFadesEveryoneClapsAndTheGameIsCompleted()
    {
        Museum(15);
        Text text = FormationTests.Find<Text>("Text");
        // Timeline from load: the fade text at 7.5 s, text cleared and cast clapping by 10.5 s,
        // fade gone and dialog open by 14 s. The game is completed 2.1 s after the dialog closes,
        // and the scene changes to WorldMap.
        Scene.Run(7.5f);
        Assert.True(GameObject.Find("BlackFade") && text.text == "UNAS HORAS DESPUÉS...");
        Scene.Run(3f);
        Assert.Equal("", text.text);
        foreach (string name in Cast.Skip(1).Append("dra_alana"))
            Assert.True(GameObject.Find(name).GetComponent<Dialogable>().clapping, name);
        Assert.True(GameObject.Find("aurelio").GetComponent<Animation>().IsPlaying("clapping_aurelio") && GameObject.Find("juan"));
        Scene.Run(3.5f);
        Assert.True(!GameObject.Find("BlackFade") && GameDialogManager.Instance.active);
        Assert.Contains("¡LOS FÓSILES VOLVIERON AL MUSEO!", FormationTests.CloseDialogs());
        Assert.False(SaveProgress.GameCompleted);
        Scene.Run(2.1f);
        Assert.True(SaveProgress.GameCompleted && Scene.ActiveScene == "WorldMap");
        Scene.NoErrors();
    }

    [Fact]
    public void DebugKeyTwoPlaysTheEndingBeforeQuestFifteen()
    {
        Museum(13);
        // Alpha2 starts the ending at quest 13, with the same fade text at 7.5 s.
        EngineHost.Press(KeyCode.Alpha2);
        Scene.Run(7.5f);
        Assert.True(GameObject.Find("BlackFade") && FormationTests.Find<Text>("Text").text == "UNAS HORAS DESPUÉS...");
        Assert.True(GameObject.Find("dra_alana").GetComponent<Dialogable>().clapping);
        Scene.NoErrors();
    }
}
