using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class FormationTests
{
    // A formation scene as its scene file holds it: camera, player (with its avatars, tools and marker), the
    // helper bot, the level manager with the formation UI, dig sites, the scene's characters and pickups.
    internal static int sites = 3;

    public FormationTests() { sites = 3; }

    static GameObject Asset(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        EngineHost.Prefabs["Prefabs/" + name] = go;
        return go;
    }

    static GameObject Avatars(GameObject owner, bool walkEvents)
    {
        Transform box = Scene.Obj("AvatarContainer", owner.transform).transform;
        foreach (string n in new[] { "Nacho", "Pato" })
        {
            GameObject avatar = Scene.Obj(n, box);
            Animation anim = Scene.Anim(avatar, "Idle", "Walk", "Digging", "Hammering", "Victory");
            anim["Idle"].wrapMode = anim["Walk"].wrapMode = WrapMode.Loop;
            if (walkEvents) avatar.With<WalkAnimEvents>();
        }
        return box.gameObject;
    }

    static GameObject Character(string name, string tag, int layer)
    {
        GameObject go = Scene.Obj(name, null, tag);
        go.layer = layer;
        go.With<Collider>();
        return go;
    }

    static GameObject Npc<T>(string name) where T : Dialogable
    {
        GameObject go = Character(name, "NPC", 10);
        Scene.Anim(go, "Idle", "Walk", "WalkSeba", "clapping", "clapping_aurelio");
        go.With<NavMeshAgent>();
        go.With<T>();
        return go;
    }

    internal static void Build(string scene)
    {
        if (!scene.StartsWith("Formation")) return;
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
        player.With<CharacterMotor>();
        player.With<NavMeshAgent>(a => a.speed = 2f);
        Transform avatars = Avatars(player, true).transform;
        player.With<PlayerControl>(p =>
        {
            p.nachoAnim = avatars.Find("Nacho").GetComponent<Animation>();
            p.patoAnim = avatars.Find("Pato").GetComponent<Animation>();
            p.markerPrefab = marker;
        });
        GameObject tools = Scene.Obj("Tools", player.transform);
        GameObject shovel = Scene.Obj("shovel", tools.transform);
        Scene.Anim(shovel, "shovelAnim_mod");
        shovel.With<ToolsParticleManager>();
        GameObject hammer = Scene.Obj("hammer", tools.transform);
        Scene.Anim(hammer, "hammeringAnim_mod");
        tools.With<PlayerTools>(t => { t.shovel = shovel.transform; t.hammer = hammer.transform; });

        GameObject bot = Character("BotPlayer", "BotPlayer", 9);
        bot.transform.position = new Vector3(-2f, 0f, 0f);
        bot.With<CharacterMotor>();
        bot.With<NavMeshAgent>(a => { a.speed = 2.5f; a.stoppingDistance = 1.5f; });
        Transform botAvatars = Avatars(bot, false).transform;
        bot.With<BotPlayerControl>(b =>
        {
            b.nachoAnim = botAvatars.Find("Nacho").GetComponent<Animation>();
            b.patoAnim = botAvatars.Find("Pato").GetComponent<Animation>();
        });

        GameObject dirt = Asset("tierraExcavada");
        for (int i = 0; i < sites; i++)
        {
            GameObject site = Character("DigSite" + i, "DigSite", 0);
            site.transform.position = new Vector3(2f * i, 0f, 5f);
            site.With<cuboExcavar>(c => c.tierraExcavada = dirt);
        }

        string tool = scene == "FormationMangrullo" ? "hammer" : "shovel";
        Text toolNeeded = Scene.Ui("toolNeeded", canvas).With<Text>(t => t.text = tool);
        GameObject dig = Scene.Ui("shovelBtn", canvas);
        dig.With<Image>();
        Button digButton = dig.With<Button>();
        GameObject counter = Scene.Ui("FormationCompleted", canvas);
        counter.With<Text>();
        GameObject back = Scene.Ui("backButton", canvas);
        back.With<Button>();
        back.With<BackButton>();

        GameObject pause = Scene.Ui("PauseButton", canvas);
        pause.With<Image>();
        pause.With<Button>();
        Image lightbox = Scene.Ui("Lightbox", canvas).With<Image>();
        GameObject menu = Scene.Ui("PauseMenu", canvas);
        Image menuImage = menu.With<Image>();
        menu.With<GAui>();
        pause.With<PauseButton>(p =>
        {
            p._lightbox = lightbox;
            p._pauseMenu = menuImage;
            p._continueButton = PauseMenuButton("Continue", menu);
            p._mapButton = PauseMenuButton("Map", menu);
            p._exitButton = PauseMenuButton("Exit", menu);
            p.sceneLoader = GameObject.FindObjectsOfType<SceneLoader>().FirstOrDefault() ?? Find<SceneLoader>("SceneLoader");
        });

        GameObject level = Scene.Obj("LevelManager");
        level.With<LevelManager>();
        UIManagerFormation ui = level.With<UIManagerFormation>(u => u.toolNeededInFormation = toolNeeded);
        digButton.onClick.AddListener(ui.Dig);

        GameObject alana = Npc<dra_alana>("dra_alana");
        alana.With<AlanaPatrol>();
        GameObject seba = Npc<seba>("seba");
        seba.With<CharacterMotor>();
        seba.With<SebaPatrol>();
        seba.With<SebaControl>(c => { c.target = player.transform; c.anim = seba.GetComponent<Animation>(); });
        GameObject pickups = Scene.Obj("ToolsToPickup");

        SceneModifyer modifier = null;
        switch (scene)
        {
            case "FormationCordobes":
                Npc<lila>("lila");
                Pickup<ShovelPickaxePickup>("ShovelPickaxe", pickups);
                modifier = level.With<CordobesModifyer>(m => m.toolsToPickup = pickups);
                break;
            case "FormationMangrullo":
                Npc<jose>("jose");
                Pickup<hammerPickup>("Hammer", pickups);
                modifier = level.With<MangrulloModifyer>(m => m.toolsToPickup = pickups);
                break;
            case "FormationGuichon":
                Npc<Paleontologo>("Paleontologo").GetComponent<Paleontologo>().description = "str_formation_chat_paleontologo";
                Pickup<bigbrushPickup>("BigBrush", pickups);
                modifier = level.With<GuichonModifyer>(m => m.toolsToPickup = pickups);
                break;
            case "FormationColonia":
                Npc<sol>("sol");
                modifier = level.With<ColoniaModifyer>();
                break;
            case "FormationValleEden":
                Npc<mica>("mica");
                modifier = level.With<ValleEdenModifyer>();
                break;
            case "FormationSauceCanelones":
                Aurelio aurelio = Npc<Aurelio>("aurelio").GetComponent<Aurelio>();
                modifier = level.With<SauceModifyer>(m => m.aurelio = aurelio);
                break;
        }
        modifier.seba = seba;
        modifier.formationCompleted = counter.With<GAui>();
        Scene.Activate();
        seba.SetActive(false);
    }

    static Button PauseMenuButton(string name, GameObject menu)
    {
        GameObject go = Scene.Ui(name, menu.transform);
        go.With<Image>();
        return go.With<Button>();
    }

    static void Pickup<T>(string name, GameObject parent) where T : PickupItem
    {
        GameObject go = Scene.Obj(name, parent.transform, "PickupItem");
        go.layer = 11;
        go.With<Collider>();
        go.With<T>();
    }

    static T Find<T>(string name) where T : Component
    {
        return Resources.FindObjectsOfTypeAll<T>().First(c => c.name == name);
    }

    /// <summary>A saved game with that inventory, the quest current (as Continue makes it), then the scene.</summary>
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
        SaveProgress.PlayerSaved = new PlayerNode("Nacho", inventory.Length > 0 ? inventory : new string[2]);
        if (quest > 0) ProgressManager.Instance.AddQuest(SaveProgress.GetQuestById(quest));
    }

    internal static PlayerControl Load(string scene)
    {
        EngineHost.LoadScene(scene);
        Scene.Step(2);
        return GameObject.Find("Player").GetComponent<PlayerControl>();
    }

    /// <summary>Taps the dialog box until every dialog shown so far has closed; returns the keys' texts seen.</summary>
    internal static string CloseDialogs()
    {
        string seen = "";
        Text text = Find<Text>("txtDialog");
        GameObject box = Find<Transform>("GameDialog").gameObject;
        for (int i = 0; i < 3000 && GameDialogManager.Instance.active; i++)
        {
            EngineHost.Tap(box);
            string before = text.text;
            Scene.Step();
            if (!GameDialogManager.Instance.active || text.text.Length < before.Length) seen += before + "|";
        }
        return seen;
    }

    static bool Playing(string clip)
    {
        return Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip.name.EndsWith(clip));
    }

    [Fact]
    public void TapOnGroundWalksThePlayerWithCameraBotMarkerAndFootsteps()
    {
        PlayerControl player = Enter("FormationCordobes", 1);
        CloseDialogs();
        Animation anim = player.nachoAnim;
        Transform cam = GameObject.Find("Main Camera").transform;
        Transform bot = GameObject.Find("BotPlayer").transform;
        Transform seba = Find<Transform>("seba");
        seba.gameObject.SetActive(true);
        Vector3 point = new Vector3(4f, 0f, 3f);

        EngineHost.Tap(GameObject.Find("Ground"), point);
        Scene.Step();
        Assert.Equal(PlayerControl.WALKING, player.CurrentState);
        Assert.True(anim.IsPlaying("Walk"));
        Assert.True(player.marker.activeSelf);
        Assert.Equal(point.x, player.marker.transform.position.x, 3);
        player.nachoAnim.gameObject.SendMessage("WalkNoise");
        Assert.True(Playing("sfxPasosArena"));
        Vector3 markerAt = player.marker.transform.position;
        Scene.Run(1f);
        Assert.NotEqual(markerAt, player.marker.transform.position);

        Scene.Run(3f);
        Assert.Equal(0f, Vector3.Distance(point, player.transform.position), 2);
        Assert.Equal(PlayerControl.IDLE, player.CurrentState);
        Assert.True(anim.IsPlaying("Idle"));
        Assert.False(player.marker.activeSelf);
        Assert.Equal(point + new Vector3(0f, 4f, -4.5f), cam.position);
        Assert.True(Vector3.Distance(bot.position, point) < 1.6f);
        Assert.True(Vector3.Distance(seba.position, point) < 0.1f);
        Assert.False(player.nachoAnim.transform.parent.Find("Pato").gameObject.activeSelf);

        // wading: the scene's water slows the walk and the steps splash
        player.InWater = true;
        player.SetSpeedWater();
        EngineHost.Tap(GameObject.Find("Ground"), Vector3.zero);
        Scene.Run(1f);
        Assert.Equal(1.5f, anim["Walk"].speed);
        Assert.InRange(Vector3.Distance(Vector3.zero, player.transform.position), 3.4f, 3.6f);
        player.nachoAnim.gameObject.SendMessage("WalkNoise");
        Assert.True(Playing("sfxPasosAgua"));
        System.IO.File.AppendAllLines("/tmp/cde/log.txt", EngineHost.Log.Where(l => !l.StartsWith("Log")).Prepend("=== " + new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name));
        Scene.NoErrors();
    }

    static void Tap(string name)
    {
        EngineHost.Tap(GameObject.Find(name));
        Scene.Step();
    }

    [Fact]
    public void TappingLilaSendsHerTalkShowsHerDialogAndUnlocksHerPage()
    {
        PlayerControl player = Enter("FormationCordobes", 1);
        CloseDialogs();
        Tap("lila");
        Assert.True(GameDialogManager.Instance.active);
        Assert.Equal("LILA: ¡HOLA! AQUÍ HAY TRILOBITES. SI NECESITAN HERRAMIENTAS, PÍDANMELAS.|", CloseDialogs());
        Assert.Equal("PROFE", Find<Text>("txtAvatarName").text);
        Assert.True(ProgressManager.Instance.CurrentQuest.IsActionCompleted(new GameAction("lila", "talk")));
        Assert.True(SaveProgress.GetAlbumNode("lila").Unlocked);
        Assert.Contains("lila", SaveProgress.PendingNotifications);
        Assert.Equal(PlayerControl.IDLE, player.CurrentState);
        System.IO.File.AppendAllLines("/tmp/cde/log.txt", EngineHost.Log.Where(l => !l.StartsWith("Log")).Prepend("=== " + new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name));
        Scene.NoErrors();
    }

    [Fact]
    public void JoseGivesTheHammerPermitOnlyOnATalkAfterTheHammerIsTaken()
    {
        PlayerControl player = Enter("FormationMangrullo", 1);
        ProgressManager.Instance.CurrentQuest.CompleteQuestDebug();
        CloseDialogs();
        Assert.False(player.AllowedToDig);
        Tap("Hammer");
        Assert.Contains("PRIMERO HAY QUE HABLAR CON JOSÉ", CloseDialogs());
        Assert.False(player.HasItem("hammer"));

        Tap("jose");
        Assert.Contains("TÓMENLO Y VUELVAN A HABLAR", CloseDialogs());
        Assert.Equal(2, ProgressManager.Instance.CurrentQuest.id);
        Assert.False(player.AllowedToDig);
        Assert.False(SaveProgress.GetPermit("hammer"));

        Tap("Hammer");
        Assert.Contains("¡TENEMOS EL MARTILLO!", CloseDialogs());
        Assert.True(player.HasItem("hammer"));
        Assert.False(GameObject.Find("Hammer"));

        Tap("jose");
        string shown = CloseDialogs();
        Assert.Contains("YA PUEDEN USAR EL MARTILLO", shown);
        Assert.Contains("TAREA CUMPLIDA", shown);
        Assert.True(player.AllowedToDig);
        Assert.True(SaveProgress.GetPermit("hammer"));
        Assert.True(SaveProgress.GetCompletedQuestById(2));
        System.IO.File.AppendAllLines("/tmp/cde/log.txt", EngineHost.Log.Where(l => !l.StartsWith("Log")).Prepend("=== " + new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name));
        Scene.NoErrors();
    }

    [Fact]
    public void ShovelAndPickaxeComeOnlyAfterTheTalkWithLila()
    {
        PlayerControl player = Enter("FormationCordobes", 1);
        CloseDialogs();
        Tap("ShovelPickaxe");
        Assert.Equal("PRIMERO HAY QUE HABLAR CON LILA.|", CloseDialogs());
        Assert.False(player.HasItem("shovel"));
        Assert.True(GameObject.Find("ShovelPickaxe"));

        Tap("lila");
        CloseDialogs();
        Tap("ShovelPickaxe");
        Assert.StartsWith("¡TENEMOS LA PALA Y EL PICO!|", CloseDialogs());
        Assert.Equal(new[] { "shovel", "pickaxe" }, SaveProgress.PlayerSaved.inventory);
        Assert.True(SaveProgress.GetAlbumNode("shovel").Unlocked);
        Assert.True(SaveProgress.GetAlbumNode("pickaxe").Unlocked);
        Assert.False(GameObject.Find("ShovelPickaxe"));
        Assert.True(SaveProgress.GetCompletedQuestById(1));
        Scene.NoErrors();
    }

    [Fact]
    public void PaleontologoGivesTheBigBrushPermitAndLaterNamesTheSuspect()
    {
        PlayerControl player = Enter("FormationGuichon", 4);
        Tap("BigBrush");
        Assert.Equal("PRIMERO HAY QUE HABLAR CON EL PALEONTÓLOGO.|", CloseDialogs());
        Tap("Paleontologo");
        Assert.Contains("TÓMENLA Y VUELVAN", CloseDialogs());
        Tap("Paleontologo");
        Assert.Contains("TODAVÍA NO TIENEN LA BROCHA", CloseDialogs());
        Assert.False(player.AllowedToDig);
        Tap("BigBrush");
        Assert.StartsWith("¡TENEMOS LA BROCHA GRANDE!|", CloseDialogs());
        Assert.True(player.HasItem("bigbrush"));
        Tap("Paleontologo");
        Assert.Contains("YA PUEDEN EXCAVAR EN GUICHÓN", CloseDialogs());
        Assert.True(player.AllowedToDig);
        Assert.True(SaveProgress.GetPermit("bigbrush"));
        Assert.True(SaveProgress.GetCompletedQuestById(4));

        // quest 5 won, quest 12 on: the thanks, then a suspect drawn and saved
        Enter("FormationGuichon", 12, "bigbrush");
        SaveProgress.StashCompletedQuest(SaveProgress.GetQuestById(5));
        CloseDialogs();
        Tap("Paleontologo");
        string shown = CloseDialogs();
        string guilty = SaveProgress.TheftGuilty;
        Assert.Contains(guilty, new[] { "lila", "sol", "aurelio" });
        Assert.Contains("GRACIAS POR LLEVAR LOS DINOSAURIOS", shown);
        Assert.Contains("CREO QUE FUE " + guilty.ToUpper(), shown);
        Assert.Equal(guilty, ProgressManager.Instance.CurrentQuest.actionEnd.name);
        Scene.NoErrors();
    }

    static string Talk(string scene, int quest, int won, string npc)
    {
        Saved(quest);
        if (won > 0) SaveProgress.StashCompletedQuest(SaveProgress.GetQuestById(won));
        Load(scene);
        CloseDialogs();
        Tap(npc);
        return CloseDialogs();
    }

    [Fact]
    public void LilaMicaSolAndAurelioFollowTheirQuestRules()
    {
        Assert.StartsWith("LILA: ¡HOLA!", Talk("FormationCordobes", 7, 0, "lila"));
        Assert.True(GameObject.Find("Player").GetComponent<PlayerControl>().HasItem("atomizer"));
        Assert.True(SaveProgress.GetAlbumNode("atomizer").Unlocked);

        Assert.StartsWith("MICA: EN VALLE EDÉN", Talk("FormationValleEden", 9, 0, "mica"));
        Assert.StartsWith("MICA: ¡GRACIAS POR SU AYUDA!", Talk("FormationValleEden", 9, 9, "mica"));
        Assert.StartsWith("SOL: EN COLONIA", Talk("FormationColonia", 8, 0, "sol"));
        Assert.StartsWith("SOL: ¡GRACIAS!", Talk("FormationColonia", 8, 8, "sol"));

        string shown = Talk("FormationSauceCanelones", 10, 0, "aurelio");
        Assert.StartsWith("AURELIO: ESTE CAMPO ES MÍO.", shown);
        Assert.Contains("TAREA CUMPLIDA", shown);
        Assert.True(SaveProgress.GetCompletedQuestById(10));
        Assert.True(SaveProgress.GetAlbumNode("aurelio").Unlocked);
        PlayerControl player = GameObject.Find("Player").GetComponent<PlayerControl>();
        player.AllowedToDig = true;
        Scene.Step();
        Assert.False(player.AllowedToDig);
        player = Enter("FormationSauceCanelones", 11);
        Assert.True(player.AllowedToDig);
        Scene.NoErrors();
    }

    [Fact]
    public void AlanaAsksToLeaveAndGivesTheSmallBrushAfterQuestOne()
    {
        Saved(1);
        ProgressManager.Instance.CurrentQuest.CompleteQuestDebug();
        PlayerControl player = Load("FormationCordobes");
        CloseDialogs();
        Scene.Run(1f);
        Assert.True(player.HasItem("smallbrush"));
        Assert.Contains("smallbrush", SaveProgress.PlayerSaved.inventory);

        Tap("dra_alana");
        Scene.Run(3f);
        Assert.True(Find<Image>("yesButton").enabled);
        Tap("noButton");
        Assert.False(GameDialogManager.Instance.active);
        Assert.Equal("FormationCordobes", Scene.ActiveScene);
        Tap("dra_alana");
        Scene.Run(3f);
        Tap("yesButton");
        Assert.Equal("WorldMap", Scene.ActiveScene);
        Scene.NoErrors();
    }

    [Fact]
    public void SebaFoundIsSavedAndEndsTheSearch()
    {
        Saved(14);
        SaveProgress.TheftGuilty = "lila";
        PlayerControl player = Load("FormationColonia");
        GameObject seba = Find<Transform>("seba").gameObject;
        seba.SetActive(true);
        CloseDialogs();
        Tap("seba");
        Assert.StartsWith("SEBA: ¡ME ENCONTRARON!", CloseDialogs());
        Assert.True(SaveProgress.FoundSeba);
        Assert.True(SaveProgress.GetCompletedQuestById(14));
        Assert.True(SaveProgress.GetAlbumNode("seba").Unlocked);
        Scene.NoErrors();
    }

    static cuboExcavar Site(bool fossil)
    {
        return Object.FindObjectsOfType<cuboExcavar>().First(c => c.HasFossil == fossil);
    }

    static void Reach(PlayerControl player, cuboExcavar site)
    {
        player.gameObject.SendMessage("OnTriggerEnter", site.GetComponent<Collider>());
        Scene.Step();
    }

    [Fact]
    public void DigAtASiteDigsTheCellAndABuriedFossilLeadsToTheMinigame()
    {
        sites = 4;
        PlayerControl player = Enter("FormationCordobes", 1, "shovel", "pickaxe");
        CloseDialogs();
        Button dig = GameObject.Find("shovelBtn").GetComponent<Button>();
        Assert.False(dig.interactable);

        cuboExcavar empty = Site(false);
        Reach(player, empty);
        Assert.True(dig.interactable);
        Tap("shovelBtn");
        Assert.Equal(PlayerControl.GO_DIG, player.CurrentState);
        Scene.Run(4f);
        Assert.True(empty.Digged);
        Assert.Equal(PlayerControl.IDLE, player.CurrentState);
        Assert.Equal(0f, Vector3.Distance(player.transform.position, empty.transform.position), 2);
        Assert.True(GameObject.Find("tierraExcavada(Clone)"));
        Assert.False(dig.interactable);

        cuboExcavar buried = Site(true);
        Reach(player, buried);
        Tap("shovelBtn");
        for (int i = 0; i < 200 && player.CurrentState == PlayerControl.GO_DIG; i++) Scene.Step();
        Assert.Equal(PlayerControl.DIGGING, player.CurrentState);
        Assert.True(player.nachoAnim.IsPlaying("Digging"));
        Assert.True(GameObject.Find("shovel").GetComponent<Animation>().IsPlaying("shovelAnim_mod"));
        Scene.Run(4f);
        Assert.True(buried.Digged);
        Assert.Equal("FormationCordobes", Scene.ActiveScene);
        Assert.Equal("¡ENCONTRAMOS HUESOS! VAMOS A SACARLOS CON CUIDADO.|", CloseDialogs());
        Scene.Step();
        Assert.Equal("ShovelGame", Scene.ActiveScene);
        Scene.NoErrors();
    }

    [Fact]
    public void TheHammerDigsOnlyWithJosesPermit()
    {
        PlayerControl player = Enter("FormationMangrullo", 2, "hammer");
        CloseDialogs();
        cuboExcavar site = Site(false);
        Reach(player, site);
        Assert.False(player.AllowedToDig);
        Tap("shovelBtn");
        Scene.Run(4f);
        Assert.False(site.Digged);
        Assert.Equal(PlayerControl.IDLE, player.CurrentState);

        Saved(2, "hammer");
        SaveProgress.SavePermit("hammer");
        player = Load("FormationMangrullo");
        CloseDialogs();
        site = Site(false);
        Reach(player, site);
        Assert.True(GameObject.Find("shovelBtn").GetComponent<Button>().interactable);
        Tap("shovelBtn");
        for (int i = 0; i < 200 && player.CurrentState == PlayerControl.GO_DIG; i++) Scene.Step();
        Assert.Equal(PlayerControl.HAMMERING, player.CurrentState);
        Assert.True(GameObject.Find("hammer").GetComponent<Animation>().IsPlaying("hammeringAnim_mod"));
        Scene.Run(2f);
        Assert.True(site.Digged);
        Assert.Equal(PlayerControl.IDLE, player.CurrentState);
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
        Assert.Equal("FÓSILES: 2/4", counter.GetComponent<Text>().text);
        Assert.False(counter.isShown);
        Scene.Run(1f);
        Assert.True(counter.isShown);
        Assert.True(GameObject.Find("BigBrush"));

        Saved(3, "bigbrush");
        SaveProgress.UnlockNodePages("trilobite", true);
        Load("FormationGuichon");
        Assert.False(GameObject.Find("BigBrush"));
        Load("FormationCordobes");
        Assert.Equal("FORMACIÓN \nCOMPLETA", Find<Text>("FormationCompleted").text);
        Assert.True(GameObject.Find("ShovelPickaxe"));

        Assert.False(Enter("FormationColonia", 6).AllowedToDig);
        Assert.False(Enter("FormationColonia", 5, "atomizer").AllowedToDig);
        Assert.True(Enter("FormationColonia", 6, "atomizer").AllowedToDig);
        Scene.NoErrors();
    }

    [Fact]
    public void SebaHidesAwayFromTheSuspectsFormation()
    {
        bool here = false, away = false;
        for (int seed = 0; seed < 8; seed++)
        {
            Saved(14);
            SaveProgress.TheftGuilty = "lila";
            Random.InitState(seed);
            Load("FormationCordobes");
            Assert.False(Find<Transform>("seba").gameObject.activeSelf);
            Random.InitState(seed);
            Load("FormationColonia");
            if (Find<Transform>("seba").gameObject.activeSelf) here = true; else away = true;
        }
        Assert.True(here && away);
        Scene.NoErrors();
    }

    [Fact]
    public void BackButtonAsksAlanaYesLeavesForTheMapNoLetsItAskAgain()
    {
        Enter("FormationCordobes", 1);
        CloseDialogs();
        Tap("backButton");
        Scene.Run(2f);
        Assert.Equal("¿QUIEREN VOLVER AL MAPA?", Find<Text>("txtDialog").text);
        Tap("noButton");
        Assert.False(GameDialogManager.Instance.active);
        Assert.Equal("FormationCordobes", Scene.ActiveScene);

        Tap("backButton");
        Assert.True(GameDialogManager.Instance.active);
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
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(at, player.transform.position);
        Assert.True(Find<GAui>("PauseMenu").isShown);
        Assert.True(Find<Image>("Lightbox").enabled);
        Assert.True(Find<Image>("Exit").enabled);

        Tap("Continue");
        Scene.Run(1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Find<Image>("Lightbox").enabled);
        Assert.NotEqual(at, player.transform.position);

        Tap("PauseButton");
        Tap("Map");
        Assert.Equal("WorldMap", Scene.ActiveScene);
        Assert.Equal(1f, Time.timeScale);

        Load("FormationCordobes");
        Tap("PauseButton");
        Tap("Exit");
        Assert.Equal("Menu", Scene.ActiveScene);
        Assert.Equal(1f, Time.timeScale);
        Scene.NoErrors();
    }
}
