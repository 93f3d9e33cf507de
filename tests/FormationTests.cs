/*
 * Builds each field formation from code and drives the player, bot, characters, dig sites and
 * menus through EngineHost. Build is the scene builder: every scene name starting with "Formation"
 * gets Stage plus the bot, sites dig sites, the formation UI, LevelManager with that scene's
 * modifier and the scene's characters, while "museo" goes to MuseumTests. Saved sets up a fresh
 * save with inventory and quest, Load loads a scene into it, and Enter does both. CloseDialogs
 * taps through dialogs and returns what was read, which most assertions check.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class FormationTests
{
    /// <summary>
    /// Read by Build on every load. xUnit makes a new instance for each test, so the constructor
    /// puts it back to 3 and a test may raise it before its first load.
    /// </summary>
    internal static int sites = 3;

    public FormationTests() { sites = 3; }

    static GameObject Asset(string name)
    {
        // Prefab templates stay inactive and are registered in EngineHost.Prefabs under
        // "Prefabs/<name>"; the dig test finds their copies as tierraExcavada(Clone) and
        // DirtParticles(Clone).
        var go = new GameObject(name);
        go.SetActive(false);
        EngineHost.Prefabs["Prefabs/" + name] = go;
        return go;
    }

    static GameObject Character(string name, string tag, int layer, Transform parent = null)
    {
        GameObject go = Scene.Obj(name, parent, tag);
        go.layer = layer;
        // Every character gets a Collider; Site hands a dig site's Collider to the player's
        // OnTriggerEnter.
        go.With<Collider>();
        return go;
    }

    internal static GameObject Npc<T>(string name) where T : Dialogable
    {
        GameObject go = Character(name, "NPC", 10);
        Scene.Anim(go, "Idle", "Walk", "WalkSeba", "clapping", "clapping_aurelio");
        go.With<NavMeshAgent>();
        go.With<T>();
        return go;
    }

    // A walker (player or bot): motor, agent and the two avatars, Nacho first.
    static T Walker<T>(GameObject go, float speed, bool steps) where T : PlayerControl
    {
        go.With<CharacterMotor>();
        // The player walks with stopping distance 0, so it ends exactly on the tapped point. The
        // bot stops 1.5 short, which is why its test allows up to 1.6 from the point.
        go.With<NavMeshAgent>(a => { a.speed = speed; a.stoppingDistance = steps ? 0f : 1.5f; });
        Transform box = Scene.Obj("AvatarContainer", go.transform).transform;
        var anims = new[] { "Nacho", "Pato" }.Select(n =>
        {
            GameObject avatar = Scene.Obj(n, box);
            Animation anim = Scene.Anim(avatar, "Idle", "Walk", "Digging", "Hammering", "Victory");
            anim["Idle"].wrapMode = anim["Walk"].wrapMode = WrapMode.Loop;
            if (steps) avatar.With<WalkAnimEvents>();
            // A WalkNoise event 0.2 s into Walk is what makes the footstep clip play after
            // Scene.Run(0.2f) in the walking test.
            if (steps) anim["Walk"].clip.AddEvent(new AnimationEvent { functionName = "WalkNoise", time = 0.2f });
            return anim;
        }).ToArray();
        return go.With<T>(p => { p.nachoAnim = anims[0]; p.patoAnim = anims[1]; });
    }

    static Button Btn(string name, Transform parent)
    {
        GameObject go = Scene.Ui(name, parent);
        go.With<Image>();
        return go.With<Button>();
    }

    // What every field scene holds: camera, scene loader, dialog box, ground, the player with avatars, marker, tools.
    internal static Transform Stage()
    {
        // Stage returns the canvas so Build can add the formation UI to it.
        GameObject cam = Scene.Obj("Main Camera", null, "MainCamera");
        cam.With<Camera>();
        cam.With<Camera_in_formation>();
        Scene.Obj("SceneLoader").With<SceneLoader>();
        Transform canvas = Scene.Ui("Canvas", null, "Canvas").transform;
        Scene.DialogBox(canvas);
        Character("Ground", "WorldMap", 8);
        GameObject marker = Asset("Marker");
        marker.AddComponent<PlayerMarker>();
        GameObject player = Character("Player", "Player", 9);
        // The marker prefab carries PlayerMarker; the walking test expects it shown while walking,
        // moving with the walk and hidden on arrival.
        Walker<PlayerControl>(player, 2f, true).markerPrefab = marker;
        Transform tools = Scene.Obj("Tools", player.transform).transform;
        Animation shovel = Scene.Anim(Scene.Obj("shovel", tools), "shovelAnim_mod");
        // AddGroundDirt fires 0.2 s into the shovel animation.
        shovel["shovelAnim_mod"].clip.AddEvent(new AnimationEvent { functionName = "AddGroundDirt", time = 0.2f });
        shovel.gameObject.With<ToolsParticleManager>();
        Scene.Anim(Scene.Obj("hammer", tools), "hammeringAnim_mod");
        tools.gameObject.With<PlayerTools>(t => { t.shovel = tools.Find("shovel"); t.hammer = tools.Find("hammer"); });
        return canvas;
    }

    // A formation: the stage, the bot, dig sites, the formation UI, the level manager with the scene's modifier,
    // Alana, Seba (hidden) and the scene's characters and pickups.
    internal static void Build(string scene)
    {
        // museo is built by MuseumTests and then returns on the next check, since its name lacks
        // the Formation prefix.
        if (scene == "museo") MuseumTests.Build(scene);
        if (!scene.StartsWith("Formation")) return;
        Transform canvas = Stage();
        GameObject bot = Character("BotPlayer", "BotPlayer", 9);
        bot.transform.position = new Vector3(-2f, 0f, 0f);
        Walker<BotPlayerControl>(bot, 2.5f, false);
        GameObject dirt = Asset("tierraExcavada");
        ParticleSystem dirtParticles = Asset("DirtParticles").AddComponent<ParticleSystem>();
        // Sites line up 2 apart on x at z = 5; with 3 sites they sit at x = 0, 2 and 4.
        for (int i = 0; i < sites; i++)
        {
            GameObject site = Character("DigSite" + i, "DigSite", 0);
            site.transform.position = new Vector3(2f * i, 0f, 5f);
            site.With<cuboExcavar>(c => { c.tierraExcavada = dirt; c.dirtParticles = dirtParticles; });
        }

        // Mangrullo asks for the hammer and every other formation asks for the shovel.
        Text tool = Scene.Ui("toolNeeded", canvas).With<Text>(t => t.text = scene == "FormationMangrullo" ? "hammer" : "shovel");
        Button dig = Btn("shovelBtn", canvas);
        GameObject counter = Scene.Ui("FormationCompleted", canvas);
        counter.With<Text>();
        Btn("backButton", canvas).gameObject.With<BackButton>();
        Button pause = Btn("PauseButton", canvas);
        GameObject menu = Scene.Ui("PauseMenu", canvas);
        // The pause menu's GAui names AfterExitAnimation on the pause button as its move-out
        // callback.
        menu.With<GAui>(g => { g.moveOutCallback = "AfterExitAnimation"; g.moveOutCallbackTarget = pause.gameObject; });
        pause.gameObject.With<PauseButton>(p =>
        {
            p._lightbox = Scene.Ui("Lightbox", canvas).With<Image>();
            p._pauseMenu = menu.With<Image>();
            p._continueButton = Btn("Continue", menu.transform);
            p._mapButton = Btn("Map", menu.transform);
            p._exitButton = Btn("Exit", menu.transform);
            p.sceneLoader = Find<SceneLoader>("SceneLoader");
        });

        GameObject level = Scene.Obj("LevelManager");
        level.With<LevelManager>();
        // The dig button calls UIManagerFormation.Dig; With returns the component it adds, so the
        // listener can be taken inline.
        dig.onClick.AddListener(level.With<UIManagerFormation>(u => u.toolNeededInFormation = tool).Dig);
        Npc<dra_alana>("dra_alana").With<AlanaPatrol>();
        GameObject seba = Npc<seba>("seba");
        seba.With<CharacterMotor>();
        seba.With<SebaPatrol>();
        // Seba follows the Player transform; it is found with Find because Build deactivates it
        // after activation.
        seba.With<SebaControl>(c => { c.target = Find<Transform>("Player"); c.anim = seba.GetComponent<Animation>(); });
        Transform pickups = Scene.Obj("ToolsToPickup").transform;

        SceneModifyer modifier = null;
        GameObject tools = pickups.gameObject;
        // Any other Formation name leaves modifier null and the next line throws, so only these
        // six scenes can be loaded.
        switch (scene)
        {
            case "FormationCordobes":
                Npc<lila>("lila");
                Character("ShovelPickaxe", "PickupItem", 11, pickups).With<ShovelPickaxePickup>();
                // Modifiers get the pickups root; the modifier test expects an owned tool's pickup
                // to be gone on load.
                modifier = level.With<CordobesModifyer>(m => m.toolsToPickup = tools);
                break;
            case "FormationMangrullo":
                Npc<jose>("jose");
                Character("Hammer", "PickupItem", 11, pickups).With<hammerPickup>();
                modifier = level.With<MangrulloModifyer>(m => m.toolsToPickup = tools);
                break;
            case "FormationGuichon":
                Npc<Paleontologo>("Paleontologo").GetComponent<Paleontologo>().description = "str_formation_chat_paleontologo";
                Character("BigBrush", "PickupItem", 11, pickups).With<bigbrushPickup>();
                modifier = level.With<GuichonModifyer>(m => m.toolsToPickup = tools);
                break;
            case "FormationColonia": Npc<sol>("sol"); modifier = level.With<ColoniaModifyer>(); break;
            case "FormationValleEden": Npc<mica>("mica"); modifier = level.With<ValleEdenModifyer>(); break;
            case "FormationSauceCanelones":
                Aurelio aurelio = Npc<Aurelio>("aurelio").GetComponent<Aurelio>();
                modifier = level.With<SauceModifyer>(m => m.aurelio = aurelio);
                break;
        }
        modifier.seba = seba;
        modifier.formationCompleted = counter.With<GAui>();
        Scene.Activate();
        // Seba starts hidden; only the Seba test's scene rules or a test's SetActive bring it
        // back.
        seba.SetActive(false);
    }

    internal static T Find<T>(string name) where T : Component
    {
        // FindObjectsOfTypeAll also returns inactive objects, so hidden ones like seba or
        // txtDialog are found. First throws when no object has the name.
        return Resources.FindObjectsOfTypeAll<T>().First(c => c.name == name);
    }

    // A saved game (player, inventory, the quest made current as Continue makes it), then the scene.
    internal static PlayerControl Enter(string scene, int quest, params string[] inventory)
    {
        Saved(quest, inventory);
        return Load(scene);
    }

    internal static void Saved(int quest, params string[] inventory)
    {
        Scene.Fresh(Build);
        SaveProgress.Reset();
        SaveProgress.SetSoundEnabled(true);
        // With no inventory given, the player gets two empty slots.
        SaveProgress.PlayerSaved = new PlayerNode("Nacho", inventory.Length > 0 ? inventory : new string[2]);
        // Quest 0 adds no current quest.
        if (quest > 0) ProgressManager.Instance.AddQuest(SaveProgress.GetQuestById(quest));
    }

    internal static PlayerControl Load(string scene)
    {
        // Load keeps the current save, so reloading a scene within a test carries permits and
        // quests over. It finds the Player only when it is active.
        EngineHost.LoadScene(scene);
        Scene.Step(2);
        return GameObject.Find("Player").GetComponent<PlayerControl>();
    }

    // Taps the dialog box until every dialog has closed; returns the texts shown, each ending in '|'.
    internal static string CloseDialogs()
    {
        string seen = "";
        Text text = Find<Text>("txtDialog");
        GameObject box = Find<Transform>("GameDialog").gameObject;
        // Up to 3000 taps, stopping once no dialog is active.
        for (int i = 0; i < 3000 && GameDialogManager.Instance.active; i++)
        {
            EngineHost.Tap(box);
            string before = text.text;
            Scene.Step();
            // The text shown before a step is recorded when that step closes the dialog or starts
            // a shorter new part. For example, a fully typed "A" followed by a next part showing
            // two characters records "A|", while a tap during typing lengthens the text and
            // records nothing.
            if (!GameDialogManager.Instance.active || text.text.Length < before.Length) seen += before + "|";
        }
        return seen;
    }

    // Counts the loads of that scene from now on.
    internal static System.Func<int> CountLoads(string scene)
    {
        int loads = 0;
        System.Action<string> build = EngineHost.SceneBuilder;
        // Wraps the current builder, which still runs, so the returned function counts every later
        // build of that scene name.
        EngineHost.SceneBuilder = s => { if (s == scene) loads++; build(s); };
        return () => loads;
    }

    internal static void Tap(string name)
    {
        EngineHost.Tap(GameObject.Find(name));
        Scene.Step();
    }

    static bool Playing(string clip)
    {
        // isPlaying needs an active, enabled source, and a non-looping clip counts only for its
        // length, 1 second for these clips.
        return Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip.name.EndsWith(clip));
    }

    /// <summary>
    /// From (4,0,3) the player walks 5 units at speed 2, so 2.5 s. After 4.2 s it is exactly on the
    /// point with the camera offset by (0,4,-4.5). In water, after 1 s it is 3.4 to 3.6 from the
    /// origin, i.e. about 1.5 units covered.
    /// </summary>
    [Fact]
    public void TapOnGroundWalksThePlayerWithCameraBotMarkerAndFootsteps()
    {
        PlayerControl player = Enter("FormationCordobes", 1);
        CloseDialogs();
        Animation anim = player.nachoAnim;
        Transform seba = Find<Transform>("seba");
        seba.gameObject.SetActive(true);
        Vector3 point = new Vector3(4f, 0f, 3f);

        EngineHost.Tap(GameObject.Find("Ground"), point);
        Scene.Step();
        Assert.True(player.CurrentState == PlayerControl.WALKING && anim.IsPlaying("Walk") && player.marker.activeSelf);
        Scene.Run(0.2f);
        Assert.True(Playing("sfxPasosArena"));
        Vector3 markerAt = player.marker.transform.position;
        Scene.Run(1f);
        Assert.NotEqual(markerAt, player.marker.transform.position);

        Scene.Run(3f);
        Assert.Equal(point, player.transform.position);
        Assert.True(player.CurrentState == PlayerControl.IDLE && anim.IsPlaying("Idle") && !player.marker.activeSelf);
        Assert.Equal(point + new Vector3(0f, 4f, -4.5f), GameObject.Find("Main Camera").transform.position);
        Assert.InRange(Vector3.Distance(GameObject.Find("BotPlayer").transform.position, point), 0f, 1.6f);
        Assert.InRange(Vector3.Distance(seba.position, point), 0f, 0.1f);

        // wading: the scene's water slows the walk and the steps splash
        player.InWater = true;
        player.SetSpeedWater();
        EngineHost.Tap(GameObject.Find("Ground"), Vector3.zero);
        Scene.Run(1f);
        Assert.True(anim["Walk"].speed == 1.5f && Playing("sfxPasosAgua"));
        Assert.InRange(Vector3.Distance(Vector3.zero, player.transform.position), 3.4f, 3.6f);

        // the bot, far behind, runs all the way without dropping back to idle each frame
        BotPlayerControl bot = GameObject.Find("BotPlayer").GetComponent<BotPlayerControl>();
        bot.transform.position = new Vector3(-20f, 0f, 0f);
        Scene.Run(1f);
        // Walk time past 1 s shows the bot kept one Walk play running instead of restarting it.
        Assert.True(bot.CurrentState == PlayerControl.WALKING && bot.patoAnim["Walk"].time > 1f);
        Scene.NoErrors();
    }

    /// <summary>
    /// The hammer is refused before José is spoken to, and taken once he has been. Digging stays
    /// idle until a second talk grants the permit and completes quest 2. After a reload, the saved
    /// permit lets the hammer dig the site within 2 s.
    /// </summary>
    [Fact]
    public void JoseGivesTheHammerPermitOnlyOnATalkAfterTheHammerIsTakenAndThenItDigs()
    {
        PlayerControl player = Enter("FormationMangrullo", 1);
        ProgressManager.Instance.CurrentQuest.CompleteQuestDebug();
        CloseDialogs();
        Tap("Hammer");
        Assert.True(CloseDialogs() == "PRIMERO HAY QUE HABLAR CON JOSÉ.|" && !player.HasItem("hammer"));
        Tap("jose");
        Assert.Contains("TÓMENLO Y VUELVAN A HABLAR", CloseDialogs());
        Assert.True(ProgressManager.Instance.CurrentQuest.id == 2 && !player.AllowedToDig && !SaveProgress.GetPermit("hammer"));

        Tap("Hammer");
        Assert.Equal("¡TENEMOS EL MARTILLO!|", CloseDialogs());
        Assert.True(player.HasItem("hammer") && !GameObject.Find("Hammer"));
        // The fossil-free site, entered so the dig button can act; with no permit, the dig leaves
        // it undug and the player idle.
        cuboExcavar site = Site(player, false);
        Tap("shovelBtn");
        Scene.Run(4f);
        Assert.True(!site.Digged && player.CurrentState == PlayerControl.IDLE);

        Tap("jose");
        string shown = CloseDialogs();
        Assert.Contains("YA PUEDEN USAR EL MARTILLO", shown);
        Assert.Contains("TAREA CUMPLIDA", shown);
        Assert.True(player.AllowedToDig && SaveProgress.GetPermit("hammer") && SaveProgress.GetCompletedQuestById(2));

        // back another day, the saved permit still lets the hammer dig
        player = Load("FormationMangrullo");
        CloseDialogs();
        site = Site(player, false);
        DigThere(player);
        Assert.True(player.CurrentState == PlayerControl.HAMMERING && GameObject.Find("hammer").GetComponent<Animation>().IsPlaying("hammeringAnim_mod"));
        Scene.Run(2f);
        Assert.True(site.Digged);
        Scene.NoErrors();
    }

    [Fact]
    public void ShovelAndPickaxeComeOnlyAfterTheTalkWithLila()
    {
        PlayerControl player = Enter("FormationCordobes", 1);
        CloseDialogs();
        Tap("ShovelPickaxe");
        Assert.Equal("PRIMERO HAY QUE HABLAR CON LILA.|", CloseDialogs());
        Assert.True(!player.HasItem("shovel") && GameObject.Find("ShovelPickaxe"));

        Tap("lila");
        CloseDialogs();
        Tap("ShovelPickaxe");
        Assert.StartsWith("¡TENEMOS LA PALA Y EL PICO!|", CloseDialogs());
        // The pickup fills the two empty slots in this order.
        Assert.Equal(new[] { "shovel", "pickaxe" }, SaveProgress.PlayerSaved.inventory);
        Assert.True(SaveProgress.GetAlbumNode("shovel").Unlocked && SaveProgress.GetAlbumNode("pickaxe").Unlocked);
        Assert.True(!GameObject.Find("ShovelPickaxe") && SaveProgress.GetCompletedQuestById(1));
        Scene.NoErrors();
    }

    [Fact]
    public void PaleontologoGivesTheBigBrushPermitAndLaterNamesTheSuspect()
    {
        // Quest 4 is current, so no opening dialog precedes the tap on BigBrush.
        PlayerControl player = Enter("FormationGuichon", 4);
        Tap("BigBrush");
        Assert.Equal("PRIMERO HAY QUE HABLAR CON EL PALEONTÓLOGO.|", CloseDialogs());
        Tap("Paleontologo");
        Assert.Contains("TÓMENLA Y VUELVAN", CloseDialogs());
        Tap("Paleontologo");
        Assert.True(CloseDialogs().Contains("TODAVÍA NO TIENEN LA BROCHA") && !player.AllowedToDig);
        Tap("BigBrush");
        Assert.StartsWith("¡TENEMOS LA BROCHA GRANDE!|", CloseDialogs());
        Tap("Paleontologo");
        Assert.Contains("YA PUEDEN EXCAVAR EN GUICHÓN", CloseDialogs());
        Assert.True(player.AllowedToDig && SaveProgress.GetPermit("bigbrush") && SaveProgress.GetCompletedQuestById(4));

        // quest 5 won, quest 12 on: the thanks, then a suspect drawn and saved
        string shown = Talk("FormationGuichon", 12, 5, "Paleontologo");
        string guilty = SaveProgress.TheftGuilty;
        Assert.Contains(guilty, new[] { "lila", "sol", "aurelio" });
        Assert.Contains("GRACIAS POR LLEVAR LOS DINOSAURIOS", shown);
        Assert.True(shown.Contains("CREO QUE FUE " + guilty.ToUpper()) && ProgressManager.Instance.CurrentQuest.actionEnd.name == guilty);
        Scene.NoErrors();
    }

    static string Talk(string scene, int quest, int won, string npc)
    {
        Saved(quest);
        // The won quest is stashed as completed before loading, which changes what the character
        // says.
        if (won > 0) SaveProgress.StashCompletedQuest(SaveProgress.GetQuestById(won));
        Load(scene);
        CloseDialogs();
        Tap(npc);
        return CloseDialogs();
    }

    [Fact]
    public void TalksShowTheirLinesUnlockPagesAndFollowLilaMicaSolAndAurelioRules()
    {
        // Lila's line unlocks and notifies her page but not the atomizer. On quest 7 the same talk
        // puts the atomizer in the inventory. Mica's and Sol's lines change once their own quests
        // (9 and 8) are won.
        Assert.Equal("LILA: ¡HOLA! AQUÍ HAY TRILOBITES. SI NECESITAN HERRAMIENTAS, PÍDANMELAS.|", Talk("FormationCordobes", 1, 0, "lila"));
        Assert.Equal("PROFE", Find<Text>("txtAvatarName").text);
        Assert.True(ProgressManager.Instance.CurrentQuest.IsActionCompleted(new GameAction("lila", "talk")));
        Assert.True(SaveProgress.GetAlbumNode("lila").Unlocked && SaveProgress.PendingNotifications.Contains("lila"));
        Assert.False(SaveProgress.GetAlbumNode("atomizer").Unlocked);
        Assert.StartsWith("LILA: ¡HOLA!", Talk("FormationCordobes", 7, 0, "lila"));
        Assert.True(GameObject.Find("Player").GetComponent<PlayerControl>().HasItem("atomizer"));
        Assert.StartsWith("MICA: EN VALLE EDÉN", Talk("FormationValleEden", 9, 0, "mica"));
        Assert.StartsWith("MICA: ¡GRACIAS POR SU AYUDA!", Talk("FormationValleEden", 9, 9, "mica"));
        Assert.StartsWith("SOL: EN COLONIA", Talk("FormationColonia", 8, 0, "sol"));
        Assert.StartsWith("SOL: ¡GRACIAS!", Talk("FormationColonia", 8, 8, "sol"));

        // Aurelio's talk completes quest 10 at once. Digging forced on is turned off again within
        // a frame, while quest 11 allows digging.
        string shown = Talk("FormationSauceCanelones", 10, 0, "aurelio");
        Assert.StartsWith("AURELIO: ESTE CAMPO ES MÍO.", shown);
        Assert.Contains("TAREA CUMPLIDA", shown);
        Assert.True(SaveProgress.GetCompletedQuestById(10) && SaveProgress.GetAlbumNode("aurelio").Unlocked);
        PlayerControl player = GameObject.Find("Player").GetComponent<PlayerControl>();
        player.AllowedToDig = true;
        Scene.Step();
        Assert.False(player.AllowedToDig);
        Assert.True(Enter("FormationSauceCanelones", 11).AllowedToDig);
        Scene.NoErrors();
    }

    [Fact]
    public void AlanaAsksToLeaveAndGivesTheSmallBrushAfterQuestOne()
    {
        // Quest 1 is completed before loading; within a second the small brush is in the saved
        // inventory.
        Saved(1);
        ProgressManager.Instance.CurrentQuest.CompleteQuestDebug();
        PlayerControl player = Load("FormationCordobes");
        CloseDialogs();
        Scene.Run(1f);
        Assert.Contains("smallbrush", SaveProgress.PlayerSaved.inventory);

        Tap("dra_alana");
        Scene.Run(3f);
        Assert.True(Find<Image>("yesButton").enabled);
        Tap("noButton");
        Assert.False(GameDialogManager.Instance.active);
        Tap("dra_alana");
        Scene.Run(3f);
        Tap("dra_alana");
        // Counting starts just before "yes", so exactly one WorldMap load must follow.
        System.Func<int> maps = CountLoads("WorldMap");
        Tap("yesButton");
        Assert.True(Scene.ActiveScene == "WorldMap" && maps() == 1);
        Scene.NoErrors();
    }

    [Fact]
    public void SebaHidesAwayFromTheSuspectsFormationAndIsFound()
    {
        bool here = false, away = false;
        // Each seed is set again before every load, so each seed's outcome is repeatable. With
        // lila guilty, Seba is never present in Cordobés, while across 8 seeds Colonia must both
        // show and hide him.
        for (int seed = 0; seed < 8; seed++)
        {
            Saved(14);
            SaveProgress.TheftGuilty = "lila";
            Random.InitState(seed);
            Load("FormationCordobes");
            Assert.False(Find<Transform>("seba").gameObject.activeSelf);
            Random.InitState(seed);
            Load("FormationColonia");
            if (GameObject.Find("seba")) here = true; else away = true;
        }
        Assert.True(here && away);

        // The last Colonia load is reused; Seba is forced active in case that seed hid him.
        Find<Transform>("seba").gameObject.SetActive(true);
        CloseDialogs();
        Tap("seba");
        Assert.StartsWith("SEBA: ¡ME ENCONTRARON!", CloseDialogs());
        Assert.True(SaveProgress.FoundSeba && SaveProgress.GetAlbumNode("seba").Unlocked && SaveProgress.GetCompletedQuestById(14));
        Scene.NoErrors();
    }

    static cuboExcavar Site(PlayerControl player, bool fossil)
    {
        // The first site with or without a fossil, entered by sending its Collider to
        // OnTriggerEnter. First throws when no site matches.
        cuboExcavar site = Object.FindObjectsOfType<cuboExcavar>().First(c => c.HasFossil == fossil);
        player.gameObject.SendMessage("OnTriggerEnter", site.GetComponent<Collider>());
        Scene.Step();
        return site;
    }

    static void DigThere(PlayerControl player)
    {
        Tap("shovelBtn");
        // Steps until the player leaves GO_DIG, at most 200 frames.
        for (int i = 0; i < 200 && player.CurrentState == PlayerControl.GO_DIG; i++) Scene.Step();
    }

    [Fact]
    public void DigAtASiteDigsTheCellAndABuriedFossilLeadsToTheMinigame()
    {
        // Four sites are loaded here, one more than the default.
        sites = 4;
        PlayerControl player = Enter("FormationCordobes", 1, "shovel", "pickaxe");
        CloseDialogs();
        Button dig = GameObject.Find("shovelBtn").GetComponent<Button>();
        // The dig button is off until the player stands at a site. Digging there moves the player
        // onto the site and plays both digging animations. After 1 s the cell is dug, the dirt
        // copy exists and the button is off again; 0.5 s later dust shows and the player is idle.
        Assert.False(dig.interactable);
        cuboExcavar empty = Site(player, false);
        Assert.True(dig.interactable);
        DigThere(player);
        Assert.Equal(0f, Vector3.Distance(player.transform.position, empty.transform.position), 2);
        Assert.True(player.nachoAnim.IsPlaying("Digging"));
        Assert.True(GameObject.Find("shovel").GetComponent<Animation>().IsPlaying("shovelAnim_mod"));
        Scene.Run(1f);
        Assert.True(empty.Digged && GameObject.Find("tierraExcavada(Clone)") && !dig.interactable);
        Scene.Run(0.5f);
        Assert.True(GameObject.Find("DirtParticles(Clone)"));
        Assert.Equal(PlayerControl.IDLE, player.CurrentState);

        cuboExcavar buried = Site(player, true);
        DigThere(player);
        Scene.Run(1f);
        Assert.True(buried.Digged);
        // A buried fossil shows this dialog, and one frame after it closes the ShovelGame scene is
        // active.
        Assert.Equal("¡ENCONTRAMOS HUESOS! VAMOS A SACARLOS CON CUIDADO.|", CloseDialogs());
        Scene.Step();
        Assert.Equal("ShovelGame", Scene.ActiveScene);
        Scene.NoErrors();
    }

    [Fact]
    public void FossilsAreBuriedByTheLastWeather()
    {
        sites = 12;
        foreach (var weather in new[] { Location.WeatherTypes.Rain, Location.WeatherTypes.Sunny, Location.WeatherTypes.Cloudy })
        {
            Saved(1);
            ProgressManager.Instance.LastWeather = weather;
            Load("FormationCordobes");
            // With 12 sites, rain leaves 4 fossils and sun or clouds leave 3.
            Assert.Equal(weather == Location.WeatherTypes.Rain ? 4 : 3, Object.FindObjectsOfType<cuboExcavar>().Count(c => c.HasFossil));
        }
        Scene.NoErrors();
    }

    [Fact]
    public void ModifiersCountFossilsHideOwnedToolsAndRuleTheDigging()
    {
        Saved(4);
        SaveProgress.UnlockNodePages("uruguaysuchus", true);
        SaveProgress.UnlockNodePages("iguanodon", true);
        Load("FormationGuichon");
        GAui counter = Find<GAui>("FormationCompleted");
        // Guichon counts 2 of 4 fossils unlocked. The counter starts hidden and shows within a
        // second.
        Assert.Equal("FÓSILES: 2/4", counter.GetComponent<Text>().text);
        Assert.True(!counter.isShown && GameObject.Find("BigBrush"));
        Scene.Run(1f);
        Assert.True(counter.isShown);

        Saved(3, "bigbrush");
        SaveProgress.UnlockNodePages("trilobite", true);
        Load("FormationGuichon");
        // Owning the big brush hides its pickup. Cordobés, with trilobite unlocked, reads
        // complete, yet its shovel pickup stays because the shovel isn't owned.
        Assert.False(GameObject.Find("BigBrush"));
        Load("FormationCordobes");
        Assert.Equal("FORMACIÓN \nCOMPLETA", Find<Text>("FormationCompleted").text);
        Assert.True(GameObject.Find("ShovelPickaxe"));

        // Colonia digging needs both quest 6 and the atomizer.
        Assert.False(Enter("FormationColonia", 6).AllowedToDig);
        Assert.False(Enter("FormationColonia", 5, "atomizer").AllowedToDig);
        Assert.True(Enter("FormationColonia", 6, "atomizer").AllowedToDig);
        Scene.NoErrors();
    }

    [Fact]
    public void BackButtonAsksAlanaYesLeavesForTheMapNoLetsItAskAgain()
    {
        Enter("FormationCordobes", 1);
        CloseDialogs();
        // Back asks through the dialog. No keeps the formation and lets Back ask again, while yes
        // loads WorldMap.
        Tap("backButton");
        Scene.Run(2f);
        Assert.Equal("¿QUIEREN VOLVER AL MAPA?", Find<Text>("txtDialog").text);
        Tap("noButton");
        Assert.True(!GameDialogManager.Instance.active && Scene.ActiveScene == "FormationCordobes");
        Tap("backButton");
        Scene.Run(2f);
        Tap("yesButton");
        Assert.Equal("WorldMap", Scene.ActiveScene);
        Scene.NoErrors();
    }

    [Fact]
    public void PauseStopsTimeAndResumesOrLeavesForMapOrMenu()
    {
        PlayerControl player = Enter("FormationCordobes", 1);
        CloseDialogs();
        EngineHost.Tap(GameObject.Find("Ground"), new Vector3(0f, 0f, 4f));
        Scene.Step();
        Tap("PauseButton");
        Vector3 at = player.transform.position;
        Scene.Run(1f);
        // With timeScale 0 the walk freezes, and the menu, lightbox and Exit show. Continue
        // restores 1 and the walk goes on. Map and Exit each leave with timeScale back at 1.
        Assert.True(Time.timeScale == 0f && at == player.transform.position);
        Assert.True(Find<GAui>("PauseMenu").isShown && Find<Image>("Lightbox").enabled && Find<Image>("Exit").enabled);

        Tap("Continue");
        Scene.Run(1f);
        Assert.True(Time.timeScale == 1f && !Find<Image>("Lightbox").enabled && at != player.transform.position);
        Assert.False(Find<Image>("Exit").enabled);
        Tap("PauseButton");
        System.Func<int> maps = CountLoads("WorldMap");
        Tap("Map");
        Assert.True(Scene.ActiveScene == "WorldMap" && Time.timeScale == 1f && maps() == 1);

        Load("FormationCordobes");
        Tap("PauseButton");
        Tap("Exit");
        Assert.True(Scene.ActiveScene == "Menu" && Time.timeScale == 1f);
        Scene.NoErrors();
    }
}
