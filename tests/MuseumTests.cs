using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MuseumTests
{
    static readonly string[] Shown = { "Megalodon", "Trilobite" };
    static readonly string[] Cast = { "juan", "lila", "jose", "sol", "mica", "aurelio" };

    // The museum as its scene holds it: the field stage, the level manager with the fossil gallery and the
    // museum modifier, the fossils on show and in the gallery, the fade, and the characters of the ending.
    static void Build(string scene)
    {
        if (scene != "museo") return;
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
        GameObject close = Scene.Ui("CloseGallery", canvas);
        GameObject background = Scene.Ui("GalleryBackground", canvas);
        Text dinoName = Scene.Ui("DinoName", canvas).With<Text>();
        GameObject back = Scene.Ui("backButton", canvas);
        MuseumFossils museum = level.With<MuseumFossils>(m =>
        {
            m._fossilsContainer = shown;
            m.fossilViewer = viewer;
            m.fossilGallery = gallery;
            m.closeGallery = close.With<Button>();
            m.fossilGalleryBackground = background;
            m.dinoName = dinoName;
            m.backButton = back;
        });
        museum.closeGallery.onClick.AddListener(museum.OnCloseFossilGallery);

        GameObject fade = Scene.Ui("BlackFade", canvas);
        fade.With<Image>();
        Scene.Ui("Text", fade.transform).With<Text>();
        GameObject alana = FormationTests.Npc<dra_alana>("dra_alana");
        alana.With<AlanaPatrol>();
        GameObject seba = FormationTests.Npc<seba>("seba");
        seba.With<SebaPatrol>();
        MuseumModifyer modifier = level.With<MuseumModifyer>(m =>
        {
            m.dra_alana = alana;
            m.seba = seba;
            m.blackFade = fade;
            m.sceneloader = FormationTests.Find<SceneLoader>("SceneLoader");
            m.juan = Scene.Obj("juan");
            m.lila = FormationTests.Npc<lila>("lila");
            m.jose = FormationTests.Npc<jose>("jose");
            m.sol = FormationTests.Npc<sol>("sol");
            m.mica = FormationTests.Npc<mica>("mica");
            m.aurelio = FormationTests.Npc<Aurelio>("aurelio");
        });
        Scene.Activate();
        foreach (Transform t in shown) t.gameObject.SetActive(false);
        foreach (Transform t in gallery) t.gameObject.SetActive(false);
        foreach (GameObject go in new[] { close, background, dinoName.gameObject, fade, seba })
            go.SetActive(false);
        foreach (string name in Cast) FormationTests.Find<Transform>(name).gameObject.SetActive(false);
    }

    static void Museum(int quest)
    {
        Scene.Fresh(Build);
        SaveProgress.Reset();
        SaveProgress.SetSoundEnabled(true);
        SaveProgress.PlayerSaved = new PlayerNode("Pato", new string[2]);
        if (quest > 0) ProgressManager.Instance.AddQuest(SaveProgress.GetQuestById(quest));
        SaveProgress.UnlockNodePages("megalodon", true);
        EngineHost.LoadScene("museo");
        Scene.Step(2);
    }

    [Fact]
    public void TappingAShownFossilOpensItsGalleryTypedRotatedAndClosed()
    {
        Museum(3);
        FormationTests.CloseDialogs();
        Assert.True(GameObject.Find("Fossils/Megalodon"));
        Assert.False(GameObject.Find("Fossils/Trilobite"));
        PlayerControl player = GameObject.Find("Player").GetComponent<PlayerControl>();

        FormationTests.Tap("Fossils/Megalodon");
        GameObject shown = GameObject.Find("Gallery/Megalodon");
        Assert.Same(shown, GameObject.Find("Viewer").GetComponent<RotationManager>().toRotate);
        Assert.True(GameObject.Find("CloseGallery"));
        Assert.False(GameObject.Find("backButton"));
        Text name = GameObject.Find("DinoName").GetComponent<Text>();
        Assert.NotEqual("MEGALODÓN", name.text);
        Scene.Run(1f);
        Assert.Equal("MEGALODÓN", name.text);

        Quaternion before = shown.transform.rotation;
        EngineHost.Tap(shown);
        Scene.Step();
        for (int i = 0; i < 5; i++)
        {
            EngineHost.Drag(new Vector2(30f, 0f));
            Scene.Step();
        }
        Assert.NotEqual(before, shown.transform.rotation);
        EngineHost.Tap(GameObject.Find("Ground"), new Vector3(3f, 0f, 3f));
        Scene.Step();
        Assert.Equal(PlayerControl.IDLE, player.CurrentState);

        FormationTests.Tap("CloseGallery");
        Assert.False(shown.activeSelf);
        Assert.False(GameObject.Find("CloseGallery"));
        Assert.True(GameObject.Find("backButton"));
        Assert.Equal("", name.text);
        EngineHost.Tap(GameObject.Find("Ground"), new Vector3(3f, 0f, 3f));
        Scene.Step();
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
        Assert.True(GameDialogManager.Instance.active);
        Assert.True(GameObject.Find("skipButton"));
        Assert.Equal(4, FormationTests.CloseDialogs().Split('|').Length - 1);
        Assert.True(SaveProgress.WasIntroSkipped());
        Assert.False(FormationTests.Find<Transform>("skipButton").gameObject.activeSelf);
        Assert.Null(ProgressManager.Instance.CurrentQuest);

        Museum(0);
        Scene.Run(1f);
        FormationTests.Tap("skipButton");
        Assert.False(GameDialogManager.Instance.active);
        Assert.True(SaveProgress.WasIntroSkipped());
        Scene.NoErrors();
    }

    [Fact]
    public void FromQuestFifteenTheEndingFadesEveryoneClapsAndTheGameIsCompleted()
    {
        Museum(15);
        Text text = FormationTests.Find<Text>("Text");
        Scene.Run(7.5f);
        Assert.True(GameObject.Find("BlackFade"));
        Assert.Equal("UNAS HORAS DESPUÉS...", text.text);
        Scene.Run(3f);
        Assert.Equal("", text.text);
        foreach (string name in Cast.Skip(1).Append("dra_alana"))
            Assert.True(GameObject.Find(name).GetComponent<Dialogable>().clapping, name);
        Assert.True(GameObject.Find("aurelio").GetComponent<Animation>().IsPlaying("clapping_aurelio"));
        Assert.True(GameObject.Find("juan"));
        Scene.Run(3.5f);
        Assert.False(GameObject.Find("BlackFade"));
        Assert.True(GameDialogManager.Instance.active);
        Assert.Contains("¡LOS FÓSILES VOLVIERON AL MUSEO!", FormationTests.CloseDialogs());
        Assert.False(SaveProgress.GameCompleted);
        Scene.Run(2.1f);
        Assert.True(SaveProgress.GameCompleted);
        Assert.Equal("WorldMap", Scene.ActiveScene);
        Scene.NoErrors();
    }
}
