/*
 * Tests the main menu's character selection in a scene built by hand. Selection lays out two
 * characters on the Player layer with their cards and card targets, a camera with a target per
 * character, a begin button and two working bots. It then activates everything and steps one
 * frame. Tests tap objects through EngineHost and run time forward. They check where the marker,
 * cards and camera end up, what accepting saves, and that the bots keep animating and spawning
 * particles.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SelectionTests
{
    // The character selection of the main menu: the two characters on the "Player" layer with their cards, the
    // camera that turns to the chosen one, the begin button, and the two bots digging and hammering beside them.
    static CharacterSelectionManager Selection()
    {
        Scene.Fresh();
        Scene.Obj("SceneLoader").With<SceneLoader>();
        Transform canvas = Scene.Ui("Canvas", null, "Canvas").transform;
        GameObject camera = Scene.Obj("Main Camera", null, "MainCamera");
        camera.AddComponent<Camera>();
        // The two camera targets differ only in x (2 for Pato, -2 for Nacho), so the camera's end
        // position shows which character was chosen.
        camera.transform.position = new Vector3(0, 1, -10);
        camera.With<CameraCharacterSelection>(c =>
        {
            c.patoSelectedPos = Scene.Obj("CamPato").transform;
            c.patoSelectedPos.position = new Vector3(2, 1, -6);
            c.nachoSelectedPos = Scene.Obj("CamNacho").transform;
            c.nachoSelectedPos.position = new Vector3(-2, 1, -6);
        });
        GameObject selection = Scene.Obj("CharacterSelectionManager");
        GameObject marker = Scene.Obj("Marker", selection.transform);
        // The marker starts inactive; AcceptingWithNothingChosenOrAfterAMissDoesNothing checks
        // that it stays that way after a miss.
        marker.SetActive(false);
        CharacterSelectionManager manager = selection.With<CharacterSelectionManager>(m => m.marker = marker);
        foreach (string who in new[] { "Nacho", "Pato" })
        {
            // Nacho stands at x -2 and Pato at x 2. Each card rests at (x, 2, 0), and its selected
            // position is (x, 2, -3).
            float x = who == "Nacho" ? -2 : 2;
            GameObject character = Scene.Obj(who);
            character.layer = LayerMask.NameToLayer("Player");
            character.AddComponent<Collider>();
            character.transform.position = new Vector3(x, 0, 0);
            Transform selectedPos = Scene.Obj(who + "CardSelected").transform;
            selectedPos.position = new Vector3(x, 2, -3);
            GameObject card = Scene.Obj(who + "Card");
            card.transform.position = new Vector3(x, 2, 0);
            card.With<CardBehaviour>(c => { c.name = who; c.cardSelectedPos = selectedPos; c.rotationDirection = 1; });
        }
        Scene.Ui("BeginButton", canvas).With<Image>();
        // The first test checks that the button's image takes this sprite's name once a character
        // is tapped.
        canvas.Find("BeginButton").gameObject.With<BeginButton>(b => b.characterSelected = Resources.Load<Sprite>("UI/begin_selected"));
        Bot<BotNachoSelectionScreen, ToolsManagerNachoSelection>("BotNacho", "ToolNacho", "Digging", "shovelAnim_mod", "ShootShovelParticles");
        Bot<BotPatoSelectionControl, ToolsManagerPatoSelection>("BotPato", "ToolPato", "Hammering", "hammeringAnim_mod", "ShootHammerParticles");
        Scene.Activate();
        Scene.Step();
        return manager;
    }

    // A bot with its tools: the tool's clip sends its particles event half-way, to the tools manager beside it.
    static void Bot<TBot, TTools>(string name, string tools, string work, string toolClip, string particlesEvent)
        where TBot : PlayerControl where TTools : ToolsParticleManager
    {
        GameObject bot = Scene.Obj(name);
        bot.AddComponent<CharacterMotor>();
        Animation anim = Scene.Anim(bot, "Idle", work);
        bot.With<TBot>(b => b.anim = anim);
        PlayerTools toolSet = Scene.Obj(tools).With<PlayerTools>();
        foreach (string tool in new[] { "shovel", "hammer" })
        {
            GameObject t = Scene.Obj(tool, toolSet.transform);
            // Both tools get a clip named for the tool. Only the clip matching toolClip gets the
            // particles event at 0.5 s and a tools manager beside it.
            AnimationClip clip = new AnimationClip { name = tool == "shovel" ? "shovelAnim_mod" : "hammeringAnim_mod" };
            t.AddComponent<Animation>().AddClip(clip, clip.name);
            if (clip.name == toolClip)
            {
                clip.AddEvent(new AnimationEvent { functionName = particlesEvent, time = 0.5f });
                GameObject particles = new GameObject("Particles");
                particles.SetActive(false);
                // The particles prefab is registered inactive under "Particles/" plus the tool
                // name, for example "Particles/shovel" for the digging bot.
                EngineHost.Prefabs["Particles/" + tool] = particles;
                // Both particle fields point at the one system, so either event finds it.
                t.With<TTools>(m => m.shovelParticles = m.hammerParticles = particles.AddComponent<ParticleSystem>());
            }
        }
        toolSet.shovel = toolSet.transform.Find("shovel");
        toolSet.hammer = toolSet.transform.Find("hammer");
        // Substring(3) drops the "Bot" prefix, so "BotNacho" gives "ParticlesGeneratorNacho",
        // placed at (0, 0, 5).
        Scene.Obj("ParticlesGenerator" + name.Substring(3)).transform.position = new Vector3(0, 0, 5);
    }

    /// <summary>
    /// Only active objects are found, so the inactive prefabs registered in Bot are not counted.
    /// </summary>
    static int ParticlesShot() { return Object.FindObjectsOfType<ParticleSystem>().Length; }

    [Fact]
    public void TappingACharacterMovesMarkerCardsCameraAndAcceptingSavesAndLoadsIntro()
    {
        CharacterSelectionManager manager = Selection();
        Transform camera = Camera.main.transform;
        Transform nachoCard = GameObject.Find("NachoCard").transform, patoCard = GameObject.Find("PatoCard").transform;
        // After the tap and 1.5 s, the marker sits at (-2, 0.8, 0), Nacho's card is at its
        // selected position and the camera is at Nacho's target.
        EngineHost.Tap(GameObject.Find("Nacho"));
        Scene.Run(1.5f);
        Assert.True(manager.marker.activeSelf);
        Assert.Equal(new Vector3(-2, 0.8f, 0), manager.marker.transform.position);
        Assert.Equal(new Vector3(-2, 2, -3), nachoCard.position);
        Assert.Equal(new Vector3(-2, 1, -6), camera.position);
        Assert.Equal("begin_selected", GameObject.Find("BeginButton").GetComponent<Image>().sprite.name);
        // a finger dragged after the tap selects nothing again
        int selections = 0;
        manager.CharacterSelected += c => selections++;
        // Five 4-unit drags, each followed by a frame, must raise no CharacterSelected event.
        for (int i = 0; i < 5; i++) { EngineHost.Drag(new Vector2(4f, 0f)); Scene.Step(); }
        Assert.Equal(0, selections);

        // Switching to Pato puts the marker at (2, 1.1, 0), a different height from Nacho's, and
        // sends Nacho's card back to (-2, 2, 0).
        EngineHost.Tap(GameObject.Find("Pato"));
        Scene.Run(1.5f);
        Assert.Equal(new Vector3(2, 1.1f, 0), manager.marker.transform.position);
        Assert.Equal(new Vector3(-2, 2, 0), nachoCard.position);
        Assert.Equal(new Vector3(2, 2, -3), patoCard.position);
        Assert.Equal(new Vector3(2, 1, -6), camera.position);

        // Accepting saves Pato with a two-item inventory and makes "intro" the active scene.
        manager.AcceptCharacter();
        Scene.Step();
        Scene.NoErrors();
        Assert.Equal("Pato", SaveProgress.PlayerSaved.name);
        Assert.Equal(2, SaveProgress.PlayerSaved.inventory.Length);
        Assert.Equal("intro", Scene.ActiveScene);
    }

    [Fact]
    public void AcceptingWithNothingChosenOrAfterAMissDoesNothing()
    {
        CharacterSelectionManager manager = Selection();
        // Tapping the card or the begin button selects no character. Accepting afterwards saves no
        // player and loads no scene.
        EngineHost.Tap(GameObject.Find("NachoCard"));
        Scene.Step();
        EngineHost.Tap(GameObject.Find("BeginButton"));
        Scene.Step();
        manager.AcceptCharacter();
        Scene.Step();
        Scene.NoErrors();
        Assert.False(manager.marker.activeSelf);
        Assert.Null(SaveProgress.PlayerSaved);
        Assert.Equal("", Scene.ActiveScene);
    }

    [Fact]
    public void SelectionBotsKeepDiggingAndHammeringWithTheirTools()
    {
        Selection();
        Animation nacho = GameObject.Find("BotNacho").GetComponent<Animation>();
        Animation pato = GameObject.Find("BotPato").GetComponent<Animation>();
        // One more frame passes before the bots are expected to play their work clips with the
        // matching tool active.
        Scene.Step();
        Assert.True(nacho.IsPlaying("Digging") && pato.IsPlaying("Hammering"));
        Assert.True(GameObject.Find("ToolNacho/shovel").activeSelf && GameObject.Find("ToolPato/hammer").activeSelf);
        Scene.Run(3);
        Scene.NoErrors();
        Assert.True(nacho.IsPlaying("Digging") && pato.IsPlaying("Hammering"));
        // After three seconds at least four particle systems are active, and the digging bot
        // reports state 2.
        Assert.True(ParticlesShot() >= 4);
        Assert.Equal(2, GameObject.Find("BotNacho").GetComponent<BotNachoSelectionScreen>().CurrentState);
    }
}
