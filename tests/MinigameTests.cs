/*
 * Plays the excavation minigame by tapping its block button and then the fossil with each tool,
 * and checks standing rocks, remaining dirt, raised events and the saved result. Build lays out
 * the scene, and Tool stores each tool in the static tools dictionary and hooks its three events
 * into the shared events list, which Minigame clears for each test. Use sets the static current
 * tool, and the block button's listener reads it at each tap. The last two tests build their own
 * scenes for the damage meter and the tutorial hand.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MinigameTests
{
    // The excavation minigame as its scene holds it: the ground "Terreno" with a rock layer for the shovel and
    // hammer and one for the pickaxe, a block with its button, the fossil with its dust prefabs, and the tools.
    static readonly Dictionary<string, BaseTerrainTool> tools = new Dictionary<string, BaseTerrainTool>();
    /// <summary>
    /// The button listener reads this at tap time, not when the listener is added, so Use only has
    /// to set it before tapping.
    /// </summary>
    static BaseTerrainTool current;
    /// <summary>
    /// Static, so it outlives scene rebuilds. Each handler adds one entry per raised event, and the
    /// asserts reduce repeats with Distinct.
    /// </summary>
    static readonly List<string> events = new List<string>();

    static void Build(string scene)
    {
        Scene.Obj("Main Camera", null, "MainCamera").With<Camera>().transform.position = new Vector3(0f, 0f, -10f);
        Transform terrain = Scene.Obj("Terreno").transform;
        terrain.gameObject.With<TerrainGenerator>();
        // Two layers of three rocks each, 0.2 apart on x, so Standing reads 3 for an untouched
        // layer and 0 for a cleared one.
        for (int layer = 0; layer < 2; layer++)
        {
            Transform rocks = Scene.Obj("Layer" + layer, terrain).transform;
            for (int i = 0; i < 3; i++)
                Scene.Obj("Rock", rocks).transform.position = new Vector3(0.2f * i, 0f, 0f);
        }
        GameObject block = Scene.Obj("Block");
        // The closure captures block, so any tool gets the same block object no matter which tool
        // is current.
        Scene.Ui("BlockButton", Scene.Ui("Canvas").transform).With<Button>().onClick.AddListener(() => current.UseTool(block));

        GameObject[] dust = { new GameObject("Dust0"), new GameObject("Dust1") };
        // The dust objects stay inactive and are registered under Prefabs/Dust0 and Prefabs/Dust1,
        // so loading them by those paths returns these objects.
        foreach (GameObject d in dust) { d.SetActive(false); EngineHost.Prefabs["Prefabs/" + d.name] = d; }
        GameObject fossil = Scene.Obj("Fossil", null, "Fossil");
        // Puts the fossil at z 1, behind the rocks at z 0 as seen from the camera at z -10.
        fossil.transform.position = new Vector3(0f, 0f, 1f);
        fossil.With<Collider>();
        fossil.With<Fossil>(f => { f.dustGo = dust; f._name = "Mesosaurus"; });

        tools.Clear();
        Tool<PalaTool>(BaseTerrainTool.ToolTypes.Pala);
        Tool<PicoTool>(BaseTerrainTool.ToolTypes.Pico);
        // Martillo through Spray get the plain BaseTerrainTool. The loop depends on those enum
        // values being consecutive with Spray last, and each tool is keyed by its enum name, e.g.
        // tools["CepilloGrande"].
        for (var t = BaseTerrainTool.ToolTypes.Martillo; t <= BaseTerrainTool.ToolTypes.Spray; t++) Tool<BaseTerrainTool>(t);
        // The spray's _parts start inactive, and the spray test expects them to appear during use
        // and vanish afterwards.
        Scene.Obj("_parts", tools["Spray"].transform).SetActive(false);
        Scene.Activate();
    }

    static void Tool<T>(BaseTerrainTool.ToolTypes type) where T : BaseTerrainTool
    {
        GameObject go = Scene.Obj(type.ToString());
        Scene.Obj("Collider", go.transform);
        T tool = go.With<T>(t => t._type = type);
        tool.OnRocksDestroyed += () => events.Add("rocks");
        tool.OnFossilCleaned += () => events.Add("cleaned");
        tool.OnFossilSprayed += () => events.Add("sprayed");
        tools[go.name] = tool;
    }

    static void Minigame(params string[] inventory)
    {
        Scene.Fresh(Build);
        events.Clear();
        SaveProgress.Reset();
        SaveProgress.PlayerSaved = new PlayerNode("Pato", inventory);
        // Fresh(Build) makes Build lay out the scene, and the inventory seeded just before it
        // decides which brushes the player owns.
        EngineHost.LoadScene("ShovelGame");
        Scene.Step();
    }

    // The block's button with that tool in hand; a cleaning tool then rises over the fossil.
    static void Use(string tool, float after = 2f)
    {
        current = tools[tool];
        EngineHost.Tap(GameObject.Find("BlockButton"));
        // Twenty frames with a fossil tap after each, then after seconds (2 by default) for the
        // tool's effects to finish.
        for (int i = 0; i < 20; i++)
        {
            Scene.Step();
            EngineHost.Tap(GameObject.Find("Fossil"));
        }
        Scene.Run(after);
    }

    static int Standing(int layer)
    {
        // A rock that has gained a Rigidbody counts as knocked down, so only rocks without one are
        // counted as standing.
        return GameObject.Find("Terreno").GetComponent<TerrainGenerator>().GetLayerAt(layer).Cast<Transform>().Count(r => !r.GetComponent<Rigidbody>());
    }

    static int Dirt() { return GameObject.FindGameObjectsWithTag("Dirt").Length; }

    [Fact]
    public void ToolsBlastTheirRocksThenBrushesCleanHalfEachAndTheSprayWashes()
    {
        Minigame("smallbrush", "bigbrush");
        int dirt = Dirt();
        // The scene is expected to hold between 40 and 49 dirt pieces, counted by their Dirt tag.
        Assert.InRange(dirt, 40, 49);

        Use("Pala");
        // The shovel clears only layer 0 and raises no event, and the pickaxe then clears layer 1
        // and raises rocks.
        Assert.True(Standing(0) == 0 && Standing(1) == 3 && events.Count == 0);
        Assert.False(tools["Pala"].gameObject.activeSelf);
        Use("Pico");
        Assert.Equal(0, Standing(1));
        Assert.Equal(new[] { "rocks" }, events.Distinct());

        Use("CepilloGrande");
        // The big brush leaves dirt - dirt / 2, e.g. 45 pieces minus 22 leaves 23, so an odd count
        // loses the smaller half. The small brush then clears the rest.
        Assert.Equal(dirt - dirt / 2, Dirt());
        Use("CepilloChico");
        Assert.Equal(0, Dirt());
        Assert.Equal(new[] { "rocks", "cleaned" }, events.Distinct());

        Use("Spray", 0.1f);
        // GameObject.Find skips inactive objects, so these two asserts see _parts turned on and
        // then off again.
        Assert.True(GameObject.Find("_parts"));
        Scene.Run(2f);
        Assert.False(GameObject.Find("_parts"));
        Assert.Equal(new[] { "rocks", "cleaned", "sprayed" }, events.Distinct());
        Assert.False(tools["Spray"].gameObject.activeSelf);
        // The sprayed fossil's name, in lower case, is queued as the one pending notification.
        Assert.Equal(new[] { "mesosaurus" }, SaveProgress.PendingNotifications);
        Scene.NoErrors();

        // The save carries into the formation scene, where the mesosaurus album node is unlocked
        // and the formation reads as completed.
        Scene.Restart(FormationTests.Build);
        Assert.True(SaveProgress.GetAlbumNode("mesosaurus").Unlocked);
        FormationTests.Load("FormationMangrullo");
        Assert.Equal("FORMACIÓN \nCOMPLETA", FormationTests.Find<Text>("FormationCompleted").text);
        Scene.NoErrors();
    }

    [Fact]
    public void OneBrushCleansAllAndTheHammerBlastsTheShovelLayer()
    {
        Minigame("bigbrush");
        Use("Martillo");
        Assert.True(Standing(0) == 0 && Standing(1) == 3);
        Use("CepilloGrande");
        Assert.Equal(0, Dirt());
        // Exactly one cleaned entry, and no rocks entry from the hammer, which clears layer 0
        // only.
        Assert.Equal(new[] { "cleaned" }, events);
        Scene.NoErrors();
    }

    [Fact]
    public void TheNinthHitBreaksTheFossil()
    {
        Scene.Fresh();
        GameObject meter = Scene.Ui("FossilDamage");
        Text attempts = Scene.Ui("Attempts", meter.transform).With<Text>();
        Image image = meter.With<Image>();
        Sprite[] states = Enumerable.Range(0, 9).Select(i => Resources.Load<Sprite>("Fossils/state" + i)).ToArray();
        FossilDamage damage = meter.With<FossilDamage>(d => d.fossilStates = states);
        Scene.Activate();
        Scene.Step();
        Assert.Equal("0/9", attempts.text);
        for (int hit = 1; hit <= 8; hit++)
        {
            damage.ReceiveDamage();
            // The nine sprites cover 0 to 8 hits, with states[0] shown at start. Hits 1 to 8 each
            // switch the sprite and counter, and the ninth only sets IsBroken.
            Assert.True(image.overrideSprite == states[hit] && !damage.IsBroken && attempts.text == hit + "/9");
        }
        damage.ReceiveDamage();
        Assert.True(damage.IsBroken);
        Scene.NoErrors();
    }

    [Fact]
    public void TheTutorialHandJumpsToTheFirstPointThenMovesPointToPoint()
    {
        Scene.Fresh();
        Transform points = Scene.Ui("Points").transform, hand = Scene.Ui("Hand").transform;
        Vector3[] at = { new Vector3(100f, 50f, 0f), new Vector3(300f, 50f, 0f), new Vector3(300f, 250f, 0f) };
        foreach (Vector3 p in at) Scene.Ui("Point", points).transform.localPosition = p;
        Scene.Ui("_background", hand).With<Image>();
        Transform images = Scene.Ui("_images", hand).transform;
        GameObject plain = Scene.Ui("Hand", images), tap = Scene.Ui("Tap", images);
        GestureTutorial tutorial = hand.gameObject.With<GestureTutorial>(g => g._points = points);
        int arrivals = 0;
        // Each arrival counts and calls MoveNext, so the hand keeps going point to point until
        // none are left.
        tutorial.OnMovementOver += () => { arrivals++; tutorial.MoveNext(); };
        Scene.Activate();
        Scene.Step();

        tutorial.StartWaypoints();
        // The hand jumps to the first point at once. It reaches the second between 1 s and 2.1 s
        // and the third by 4.2 s, and no further arrival follows.
        Assert.True(hand.position == at[0] && tutorial.IsMoving());
        Scene.Run(1f);
        Assert.Equal(0, arrivals);
        Scene.Run(1.1f);
        Assert.True(arrivals == 1 && hand.localPosition == at[1] && tap.activeSelf);
        Scene.Run(2.1f);
        Assert.True(arrivals == 2 && hand.localPosition == at[2]);
        Scene.Run(3f);
        // With no point left, the tap image is off again and the plain hand is shown.
        Assert.True(arrivals == 2 && !tap.activeSelf && plain.activeSelf);
        Scene.NoErrors();
    }
}
