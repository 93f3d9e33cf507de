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
    static BaseTerrainTool current;
    static readonly List<string> events = new List<string>();

    static void Build(string scene)
    {
        Scene.Obj("Main Camera", null, "MainCamera").With<Camera>().transform.position = new Vector3(0f, 0f, -10f);
        Transform terrain = Scene.Obj("Terreno").transform;
        terrain.gameObject.With<TerrainGenerator>();
        for (int layer = 0; layer < 2; layer++)
        {
            Transform rocks = Scene.Obj("Layer" + layer, terrain).transform;
            for (int i = 0; i < 3; i++)
                Scene.Obj("Rock", rocks).transform.position = new Vector3(0.2f * i, 0f, 0f);
        }
        GameObject block = Scene.Obj("Block");
        Scene.Ui("BlockButton", Scene.Ui("Canvas").transform).With<Button>().onClick.AddListener(() => current.UseTool(block));

        GameObject[] dust = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            dust[i] = new GameObject("Dust" + i);
            dust[i].SetActive(false);
            EngineHost.Prefabs["Prefabs/Dust" + i] = dust[i];
        }
        GameObject fossil = Scene.Obj("Fossil", null, "Fossil");
        fossil.transform.position = new Vector3(0f, 0f, 1f);
        fossil.With<Collider>();
        fossil.With<Fossil>(f => { f.dustGo = dust; f._name = "Megalodon"; });

        tools.Clear();
        Tool<PalaTool>("Pala", BaseTerrainTool.ToolTypes.Pala);
        Tool<PicoTool>("Pico", BaseTerrainTool.ToolTypes.Pico);
        Tool<BaseTerrainTool>("Martillo", BaseTerrainTool.ToolTypes.Martillo);
        Tool<BaseTerrainTool>("CepilloGrande", BaseTerrainTool.ToolTypes.CepilloGrande);
        Tool<BaseTerrainTool>("CepilloChico", BaseTerrainTool.ToolTypes.CepilloChico);
        GameObject water = Scene.Obj("_parts", Tool<BaseTerrainTool>("Spray", BaseTerrainTool.ToolTypes.Spray).transform);
        water.SetActive(false);
        Scene.Activate();
    }

    static BaseTerrainTool Tool<T>(string name, BaseTerrainTool.ToolTypes type) where T : BaseTerrainTool
    {
        GameObject go = Scene.Obj(name);
        Scene.Obj("Collider", go.transform);
        T tool = go.With<T>(t => t._type = type);
        tool.OnRocksDestroyed += () => events.Add("rocks");
        tool.OnFossilCleaned += () => events.Add("cleaned");
        tool.OnFossilSprayed += () => events.Add("sprayed");
        tools[name] = tool;
        return tool;
    }

    static void Minigame(params string[] inventory)
    {
        Scene.Fresh(Build);
        events.Clear();
        SaveProgress.PlayerSaved = new PlayerNode("Pato", inventory);
        EngineHost.LoadScene("ShovelGame");
        Scene.Step();
    }

    // The block's button with that tool in hand; a cleaning tool then rises over the fossil.
    static void Use(string tool)
    {
        current = tools[tool];
        EngineHost.Tap(GameObject.Find("BlockButton"));
        Scene.Step();
        for (int i = 0; i < 20; i++)
        {
            EngineHost.Tap(GameObject.Find("Fossil"));
            Scene.Step();
        }
        Scene.Run(2f);
    }

    static int Standing(int layer)
    {
        return GameObject.Find("Terreno").GetComponent<TerrainGenerator>().GetLayerAt(layer).Cast<Transform>().Count(r => !r.GetComponent<Rigidbody>());
    }

    static int Dirt() { return GameObject.FindGameObjectsWithTag("Dirt").Length; }

    [Fact]
    public void ToolsBlastTheirRocksThenBrushesCleanHalfEachAndTheSprayWashes()
    {
        Minigame("smallbrush", "bigbrush");
        int dirt = Dirt();
        Assert.InRange(dirt, 40, 49);

        Use("Pala");
        Assert.Equal(0, Standing(0));
        Assert.Equal(3, Standing(1));
        Assert.False(tools["Pala"].gameObject.activeSelf);
        Assert.Empty(events);
        Use("Pico");
        Assert.Equal(0, Standing(1));
        Assert.Equal(new[] { "rocks" }, events.Distinct());

        Use("CepilloGrande");
        Assert.Equal(dirt - dirt / 2, Dirt());
        Use("CepilloChico");
        Assert.Equal(0, Dirt());
        Assert.Equal(new[] { "rocks", "cleaned" }, events.Distinct());

        current = tools["Spray"];
        EngineHost.Tap(GameObject.Find("BlockButton"));
        for (int i = 0; i < 20; i++)
        {
            Scene.Step();
            EngineHost.Tap(GameObject.Find("Fossil"));
        }
        Assert.True(GameObject.Find("_parts"));
        Scene.Run(2f);
        Assert.False(GameObject.Find("_parts"));
        Assert.Equal(new[] { "rocks", "cleaned", "sprayed" }, events.Distinct());
        Assert.False(tools["Spray"].gameObject.activeSelf);
        Scene.NoErrors();
    }

    [Fact]
    public void OneBrushCleansAllAndTheHammerBlastsTheShovelLayer()
    {
        Minigame("bigbrush");
        Use("Martillo");
        Assert.Equal(0, Standing(0));
        Assert.Equal(3, Standing(1));
        Use("CepilloGrande");
        Assert.Equal(0, Dirt());
        Assert.Equal(new[] { "cleaned" }, events);
        Scene.NoErrors();
    }

    [Fact]
    public void TheNinthHitBreaksTheFossil()
    {
        Scene.Fresh();
        GameObject meter = Scene.Ui("FossilDamage");
        Scene.Ui("Attempts", meter.transform).With<Text>();
        Image image = meter.With<Image>();
        Sprite[] states = Enumerable.Range(0, 9).Select(i => Resources.Load<Sprite>("Fossils/state" + i)).ToArray();
        FossilDamage damage = meter.With<FossilDamage>(d => d.fossilStates = states);
        Scene.Activate();
        Scene.Step();
        Assert.Equal("0/9", meter.transform.Find("Attempts").GetComponent<Text>().text);
        for (int hit = 1; hit <= 8; hit++)
        {
            damage.ReceiveDamage();
            Assert.Same(states[hit], image.overrideSprite);
        }
        Assert.False(damage.IsBroken);
        damage.ReceiveDamage();
        Assert.True(damage.IsBroken);
        Scene.NoErrors();
    }

    [Fact]
    public void TheTutorialHandJumpsToTheFirstPointThenMovesPointToPoint()
    {
        Scene.Fresh();
        Transform canvas = Scene.Ui("Canvas").transform;
        Transform points = Scene.Ui("Points", canvas).transform;
        Vector3[] at = { new Vector3(100f, 50f, 0f), new Vector3(300f, 50f, 0f), new Vector3(300f, 250f, 0f) };
        foreach (Vector3 p in at) Scene.Ui("Point", points).transform.localPosition = p;
        GameObject hand = Scene.Ui("Hand", canvas);
        Scene.Ui("_background", hand.transform).With<Image>();
        Transform images = Scene.Ui("_images", hand.transform).transform;
        Scene.Ui("Hand", images);
        Scene.Ui("Tap", images);
        GestureTutorial tutorial = hand.With<GestureTutorial>(g => g._points = points);
        int arrivals = 0;
        tutorial.OnMovementOver += () => { arrivals++; tutorial.MoveNext(); };
        Scene.Activate();
        Scene.Step();

        tutorial.StartWaypoints();
        Assert.Equal(at[0], hand.transform.position);
        Assert.True(tutorial.IsMoving());
        Scene.Run(1f);
        Assert.Equal(0, arrivals);
        Scene.Run(1.1f);
        Assert.Equal(1, arrivals);
        Assert.Equal(at[1], hand.transform.localPosition);
        Assert.True(images.Find("Tap").gameObject.activeSelf);
        Scene.Run(2.1f);
        Assert.Equal(2, arrivals);
        Assert.Equal(at[2], hand.transform.localPosition);
        Scene.Run(3f);
        Assert.Equal(2, arrivals);
        Assert.False(images.Find("Tap").gameObject.activeSelf);
        Assert.True(images.Find("Hand").gameObject.activeSelf);
        Scene.NoErrors();
    }
}
