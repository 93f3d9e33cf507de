/*
 * Builds the world map scenes in code and checks them through taps, frame steps and saved
 * progress. WorldMap and CarMap assemble the two map variants: a truck that follows waypoints, and
 * a physics car that drives to a tapped point. Load resets progress, applies optional saved steps
 * and loads the map. Helpers such as CloseDialogs, Travel and DriveTo then act on it. Tests depend
 * on the shared Places order: Point(i), the unlock indices and the waypoint numbering all use it.
 * The welcome dialog must be closed before taps on map points count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using F = Location.Formations;

public class MapTests
{
    // The map points in the index order of the saved unlocked-locations array (each the formation of that name), and
    // the points of the route ends in the order MapManager numbers its waypoints.
    static readonly string[] Places = { "colonia", "guichon", "valleeden", "sangregorio", "mangrullo", "cordobes", "raigon", "sauce", "montevideo" };
    /// <summary>
    /// Waypoint ends are created in this order, so saved waypoint index k means
    /// Places[RouteEnds[k]]. For example, index 1 gives RouteEnds[1] = 5 (cordobes) and index 0
    /// gives 8 (montevideo); the trip test checks exactly these.
    /// </summary>
    static readonly int[] RouteEnds = { 8, 5, 4, 0, 1, 2, 3, 6, 7 };
    /// <summary>
    /// Indices into Places: Museum is montevideo's slot, 8.
    /// </summary>
    const int Cordobes = 5, Colonia = 0, Museum = 8;

    /// <summary>
    /// Spreads the points along z = 20 with x from -32 (i = 0) to 32 (i = 8), so i = 4 sits at x =
    /// 0.
    /// </summary>
    static Vector3 PointAt(int i) { return new Vector3(i * 8 - 32, 0, 20); }
    /// <summary>
    /// The road stop for a point lies 10 units nearer the camera, at z = 10. For example, RoadAt(5)
    /// = (8, 0, 10).
    /// </summary>
    static Vector3 RoadAt(int i) { return PointAt(i) - new Vector3(0, 0, 10); }

    // What the scene file holds in a script's private serialized field.
    static void Set(object o, string field, object value)
    {
        // Reads only non-public instance fields. If the name does not match, GetField returns null
        // and SetValue throws, so a renamed field fails the test during setup.
        o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
    }

    static Button UiButton(string name, Transform parent)
    {
        GameObject go = Scene.Ui(name, parent);
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    /// <summary>
    /// Parts both map variants share. The camera sits at (0, 25, -15) looking toward z = 15, so it
    /// sees every point at z = 20. DialogBox places the dialog on this canvas, which is where Box
    /// looks for "GameDialog".
    /// </summary>
    static Camera Basics(out Transform canvas)
    {
        Camera cam = Scene.Obj("Main Camera", null, "MainCamera").With<Camera>();
        cam.transform.position = new Vector3(0, 25, -15);
        cam.transform.LookAt(new Vector3(0, 0, 15));
        Scene.Obj("SceneLoader").With<SceneLoader>();
        canvas = Scene.Ui("Canvas", null, "Canvas").transform;
        Scene.DialogBox(canvas);
        return cam;
    }

    /// <summary>
    /// The tests tap this button once to pause and again to resume; the continue, map and exit
    /// buttons hang under the pause menu image.
    /// </summary>
    static PauseButton Pause(Transform canvas)
    {
        return UiButton("PauseButton", canvas).gameObject.With<PauseButton>(p =>
        {
            p.currentlyOnMap = true;
            p._lightbox = Scene.Ui("Lightbox", canvas).AddComponent<Image>();
            p._pauseMenu = Scene.Ui("PauseMenu", canvas).AddComponent<Image>();
            p._continueButton = UiButton("Continue", p._pauseMenu.transform);
            p._mapButton = UiButton("Map", p._pauseMenu.transform);
            p._exitButton = UiButton("Exit", p._pauseMenu.transform);
        });
    }

    // The map points, each with its looks: new, visited, all dug.
    static Transform MapPoints(bool locked)
    {
        // Children are added in Places order, which Point(i) and the banner test rely on.
        Transform points = Scene.Obj("NavigationPoints").transform;
        for (int i = 0; i < Places.Length; i++)
        {
            GameObject point = Scene.Obj(Places[i], points, "MapPoints");
            point.transform.position = PointAt(i);
            point.AddComponent<SphereCollider>();
            point.AddComponent<MeshRenderer>();
            Location location = point.AddComponent<Location>();
            location._id = i;
            location._asignedLocation = Places[i];
            // Texture order is new, visited, dug; MapShowsSavedProgressAndTheWelcome checks the
            // names of these textures.
            location._locationStates = new[] { "new", "visited", "dug" }.Select(s => Resources.Load<Texture>("Map/" + s)).ToArray();
            // The formation is parsed case-insensitively from the lower-case name, so "cordobes"
            // becomes F.Cordobes.
            Set(location, "_currentFormation", Enum.Parse(typeof(F), Places[i], true));
            Set(location, "_initialyLocked", locked);
        }
        return points;
    }

    // The world map as its scene holds it.
    static void WorldMap()
    {
        Camera cam = Basics(out Transform canvas);
        GameObject truck = Scene.Obj("Truck", null, "Player");
        // The truck starts at montevideo's road stop, RoadAt(8) = (32, 0, 10).
        truck.transform.position = RoadAt(Museum);
        cam.gameObject.With<CameraManager>(c => c.target = truck.transform);
        Transform points = MapPoints(true);

        // A star of waypoints: the hub is given no position, and each end links both ways to it.
        // Every trip therefore runs end, hub, end, and the trip tests expect the path to pass
        // within 1 unit of the origin.
        Transform cluster = Scene.Obj("Waypoints").transform;
        WayPoint hub = Scene.Obj("Crossroads", cluster).With<WayPoint>();
        var ends = new List<WayPoint>();
        foreach (int i in RouteEnds)
        {
            WayPoint end = Scene.Obj("wp" + Places[i], cluster).With<WayPoint>();
            end.transform.position = RoadAt(i);
            end.outs.Add(new WayPoint.Connection { waypoint = hub });
            hub.outs.Add(new WayPoint.Connection { waypoint = end });
            ends.Add(end);
        }

        GameObject status = Scene.Obj("LocationStatus");
        // The box's resting place; the first test checks it returns here after No.
        status.transform.position = new Vector3(0, -20, 0);
        LocationBox box = status.With<LocationBox>(b =>
        {
            b.locationName = Scene.Obj("Name", status.transform).AddComponent<TextMesh>();
            b.locationWeather = Scene.Obj("Weather", status.transform).AddComponent<TextMesh>();
            b.boxQuestion = Scene.Obj("Question", status.transform).AddComponent<TextMesh>();
            b.yesButton = Scene.Obj("btnYes", status.transform).AddComponent<SpriteRenderer>();
            b.noButton = Scene.Obj("btnNo", status.transform).AddComponent<SpriteRenderer>();
            b._climates = Scene.Obj("Climates", status.transform).transform;
        });
        // Colliders let taps on the yes and no sprites register.
        box.yesButton.gameObject.AddComponent<Collider>();
        box.noButton.gameObject.AddComponent<Collider>();
        // Icon children in the order Sunny, Cloudy, PartlyCloudy, Rain; the first test expects
        // icon indices 0 to 3 in this order.
        foreach (string icon in new[] { "Sunny", "Cloudy", "PartlyCloudy", "Rain" }) Scene.Obj(icon, box._climates);

        GameObject widget = Scene.Ui("WeatherWidget", canvas);
        GameObject text = Scene.Ui("_text", Scene.Ui("_bg", widget.transform).transform);
        text.AddComponent<Text>();
        text.AddComponent<ScrollWeather>();
        WeatherManager weather = Scene.Obj("WeatherManager").With<WeatherManager>(w =>
        {
            w.rainParticles = Scene.Obj("Rain", w.transform).AddComponent<ParticleSystem>();
            w.cloudsParticle = Scene.Obj("Clouds", w.transform).AddComponent<ParticleSystem>();
            w.weatherBackground = Scene.Ui("WeatherBackground", canvas).AddComponent<Image>();
            // The banner reads the same navigation points as the map.
            w.widget = widget.With<WeatherWidget>(ww => ww.navigationPoints = points);
        });
        // Rain and the weather overlay start hidden; the first test expects them shown only for
        // rain or cloud.
        weather.rainParticles.gameObject.SetActive(false);
        weather.weatherBackground.gameObject.SetActive(false);

        Button album = UiButton("AlbumButton", canvas);
        GameObject badge = Scene.Ui("NewItems", album.transform);
        badge.AddComponent<GAui>();
        Scene.Ui("itemQuantity", badge.transform).AddComponent<Text>();
        album.gameObject.With<AlbumButton>(b => b._newItemIcon = badge);
        Scene.Obj("NotebookManager").With<NotebookManager>();
        PauseButton pause = Pause(canvas);
        QuestProgress board = QuestTests.Board();

        Scene.Obj("MapManager").With<MapManager>(m =>
        {
            m.car = truck.transform; m.navigationPoints = points; m.mainCamera = cam;
            m.waypointsCluster = cluster; m.locationsWaypoints = ends;
            m._albumButton = album; m._pauseButton = pause; m.locationStatus = status;
            m.weatherManager = weather; m.questProgress = board; m.backgroundMusic = Resources.Load<AudioClip>("Audio/map");
        });
    }

    // Loads the world map over the progress saved before (a new game's reset, then what the player did).
    static void Load(Action build, Action saved = null)
    {
        // Only the scene named "WorldMap" runs the builder, and "notebook" gets a bare object;
        // Activate runs for every scene name.
        Scene.Fresh(name => { if (name == "WorldMap") build(); else if (name == "notebook") Scene.Obj("notebook"); Scene.Activate(); });
        // Seeding Unity's generator makes random draws after this point repeat between runs.
        UnityEngine.Random.InitState(7);
        // Reset comes before the saved steps, so each test starts from a new game plus only what
        // its saved action adds.
        SaveProgress.Reset();
        if (saved != null)
        {
            SaveProgress.GetLocationsList();
            saved();
        }
        EngineHost.LoadScene("WorldMap");
        Scene.Step();
    }

    /// <summary>
    /// Unlocks every index 0 to 8, the museum included.
    /// </summary>
    static void UnlockAll() { for (int i = 0; i < Places.Length; i++) SaveProgress.UnlockNextLocation(i); }

    static Transform Box { get { return GameObject.Find("Canvas").transform.Find("GameDialog"); } }
    static string DialogText { get { return Box.Find("DialogTextImage/txtDialog").GetComponent<Text>().text; } }

    /// <summary>
    /// Taps the dialog at most 10 times, waiting 5 units before each tap, and stops as soon as the
    /// manager is inactive. A dialog that never closes ends the loop without failing here.
    /// </summary>
    static void CloseDialogs()
    {
        for (int i = 0; i < 10 && GameDialogManager.Instance.active; i++)
        {
            Scene.Run(5);
            EngineHost.Tap(Box.gameObject);
            Scene.Step();
        }
    }

    /// <summary>
    /// Child i matches Places[i] only because MapPoints added the children in that order.
    /// </summary>
    static Location Point(int i) { return GameObject.Find("NavigationPoints").transform.GetChild(i).GetComponent<Location>(); }

    static void Tap(GameObject go)
    {
        EngineHost.Tap(go);
        Scene.Step();
    }

    [Fact]
    public void TouchingALocationShowsItsNameWeatherEffectsAndCameraAndNoPutsAllBack()
    {
        Load(WorldMap, UnlockAll);
        CloseDialogs();
        LocationBox box = GameObject.Find("LocationStatus").GetComponent<LocationBox>();
        Transform cam = Camera.main.transform;
        Quaternion mainRotation = cam.rotation;
        WeatherManager weather = GameObject.Find("WeatherManager").GetComponent<WeatherManager>();
        GameObject rain = weather.rainParticles.gameObject;
        Image overlay = weather.weatherBackground;
        // Per weather type, the expected label, the active climate icon index, and whether rain
        // and the cloud overlay show.
        var expected = new Dictionary<Location.WeatherTypes, (string text, int icon, bool rain, bool clouds)>
        {
            { Location.WeatherTypes.Sunny, ("SOLEADO", 0, false, false) },
            { Location.WeatherTypes.Cloudy, ("NUBLADO", 1, false, true) },
            { Location.WeatherTypes.PartlyCloudy, ("SEMI NUBLADO", 2, false, false) },
            { Location.WeatherTypes.Rain, ("LLUVIA", 3, true, true) },
        };
        var seen = new HashSet<Location.WeatherTypes>();
        for (int i = 0; i < Places.Length; i++)
        {
            Location location = Point(i);
            // Indexing throws KeyNotFoundException for a weather type outside these four.
            var want = expected[location.GetWeatherType];
            seen.Add(location.GetWeatherType);
            Tap(location.gameObject);
            Scene.Step(2);
            Assert.Equal(location.Name, box.locationName.text);
            Assert.Equal(want.text, box.locationWeather.text);
            // The museum asks a different question from every formation.
            Assert.Equal(i == Museum ? "¿DESEAS VIAJAR\nHASTA AQUÍ?" : "¿DESEAS VIAJAR A\nESTA LOCACIÓN?", box.boxQuestion.text);
            // Exactly one of the four icons may be active, and it must be the expected one.
            Assert.Equal(new[] { want.icon }, Enumerable.Range(0, 4).Where(c => box._climates.GetChild(c).gameObject.activeSelf));
            Assert.Equal(want.rain, rain.activeSelf);
            Assert.Equal(want.clouds, overlay.gameObject.activeSelf);
            Assert.Equal(location.GetWeatherType, ProgressManager.Instance.LastWeather);
            // The touched point hides while its box is up; No must show it again.
            Assert.False(location.gameObject.activeSelf);
            // A dot product between 0.9998 and 1 means the camera looks at the point within about
            // 1.15 degrees (acos 0.9998 ≈ 0.02 rad). The bound of 1.0001 leaves room for float
            // rounding.
            Assert.InRange(Vector3.Dot(cam.forward, (location.transform.position - cam.position).normalized), 0.9998f, 1.0001f);

            Tap(GameObject.Find("LocationStatus/btnNo"));
            Scene.Run(2);
            Assert.True(location.gameObject.activeSelf);
            Assert.False(rain.activeSelf || overlay.gameObject.activeSelf);
            Assert.Equal(new Vector3(0, -20, 0), box.transform.position);
        }
        // a cloudy place touched while the last one's overlay still fades out keeps the overlay shown
        Location[] cloudy = Enumerable.Range(0, Places.Length).Select(Point).Where(l => expected[l.GetWeatherType].clouds).ToArray();
        Tap(cloudy[0].gameObject);
        Scene.Run(3);
        Tap(GameObject.Find("LocationStatus/btnNo"));
        // The second cloudy point is tapped right after No, while the first overlay is still
        // fading out.
        Tap(cloudy[1].gameObject);
        Scene.Run(3);
        // Exact float comparison: the overlay must be back at exactly 0.3 alpha.
        Assert.True(overlay.gameObject.activeSelf && overlay.color.a == 0.3f);
        Tap(GameObject.Find("LocationStatus/btnNo"));
        Scene.Run(10);
        Scene.NoErrors();
        // All four weather types must have turned up across the nine points.
        Assert.Equal(4, seen.Count);
        // After the last No, the camera is back within 1 degree of its starting rotation.
        Assert.InRange(Quaternion.Angle(mainRotation, cam.rotation), 0f, 1f);
    }

    /// <summary>
    /// Records the truck's position once per step, for at most 600 steps, until another scene
    /// becomes active. path[0] is the position after the Yes tap's step.
    /// </summary>
    static List<Vector3> Travel(string place)
    {
        Tap(GameObject.Find("NavigationPoints/" + place));
        Tap(GameObject.Find("LocationStatus/btnYes"));
        var path = new List<Vector3>();
        for (int i = 0; i < 600 && Scene.ActiveScene == "WorldMap"; i++)
        {
            path.Add(GameObject.Find("Truck").transform.position);
            Scene.Step();
        }
        return path;
    }

    static float Closest(List<Vector3> path, Vector3 to) { return path.Min(p => Vector3.Distance(p, to)); }

    [Fact]
    public void YesDrivesTheTruckAlongTheRouteSavesTheTripAndTheNextStartsThere()
    {
        Load(WorldMap, () => SaveProgress.UnlockNextLocation(Museum));
        CloseDialogs();
        List<Vector3> path = Travel("cordobes");
        // The route passes through the hub at the origin.
        Assert.True(Closest(path, Vector3.zero) <= 1f);
        Assert.Equal("FormationCordobes", Scene.ActiveScene);
        Assert.Equal(1, SaveProgress.GetWaypointIndex());
        // The saved stop is cordobes's road point, (8, 0, 10).
        Assert.InRange(Vector3.Distance(SaveProgress.LastMapPosition(), RoadAt(Cordobes)), 0f, 1f);
        Assert.Equal((int)F.Cordobes, SaveProgress.GetLocation());
        Assert.True(SaveProgress.GetVisitedLocation(Cordobes));

        EngineHost.LoadScene("WorldMap");
        Scene.Step();
        CloseDialogs();
        Vector3 stopped = SaveProgress.LastMapPosition();
        path = Travel("montevideo");
        Scene.NoErrors();
        // After reloading the map, the next trip starts from the saved stop and again passes the
        // hub.
        Assert.True(path[0] == stopped && Closest(path, Vector3.zero) <= 1f);
        Assert.Equal("museo", Scene.ActiveScene);
        // Index 0 is montevideo, the first of RouteEnds.
        Assert.Equal(0, SaveProgress.GetWaypointIndex());
    }

    [Fact]
    public void MapShowsSavedProgressAndTheWelcome()
    {
        Load(WorldMap, () =>
        {
            SaveProgress.UnlockNextLocation(Colonia);
            SaveProgress.UnlockNextLocation(1);
            SaveProgress.SetVisitedLocation(Colonia);
            SaveProgress.UnlockNodePages("trilobite", true);
            // A saved map position overrides the truck's start at RoadAt(Museum).
            SaveProgress.SaveMapPosition(new Vector3(5, 0, 5));
        });
        Scene.Run(4);
        Scene.NoErrors();
        Assert.True(GameDialogManager.Instance.active);
        Assert.StartsWith("ESTE ES EL MAPA", DialogText);
        Assert.Equal(new Vector3(5, 0, 5), GameObject.Find("Truck").transform.position);
        // Expected texture name per point, where null means no texture. Points with null must also
        // have their collider and renderer disabled.
        var looks = new[] { "visited", "new", null, null, null, "dug", null, null, null };
        for (int i = 0; i < Places.Length; i++)
        {
            Location point = Point(i);
            Texture look = point.GetComponent<Renderer>().material.mainTexture;
            // Unity's bool conversion of the texture treats a missing or destroyed texture as
            // none.
            Assert.Equal(looks[i], look ? look.name : null);
            Assert.Equal(looks[i] != null, point.GetComponent<SphereCollider>().enabled);
            Assert.Equal(looks[i] != null, point.GetComponent<MeshRenderer>().enabled);
        }
    }

    [Fact]
    public void LockedPointsAndTapsUnderTheWelcomeOrThePauseAreIgnored()
    {
        Load(WorldMap);
        // This tap comes while the welcome is open and must not select cordobes.
        Tap(Point(Cordobes).gameObject);
        Assert.True(Point(Cordobes).gameObject.activeSelf);
        CloseDialogs();
        // Colonia is still locked after the reset, so its tap is ignored.
        Tap(Point(Colonia).gameObject);
        Assert.True(Point(Colonia).gameObject.activeSelf);
        Tap(GameObject.Find("Canvas/PauseButton"));
        Tap(Point(Cordobes).gameObject);
        Assert.True(Point(Cordobes).gameObject.activeSelf);
        // The second tap on the pause button resumes play, after which the cordobes tap must take
        // effect.
        Tap(GameObject.Find("Canvas/PauseButton"));
        Tap(Point(Cordobes).gameObject);
        Scene.NoErrors();
        Assert.False(Point(Cordobes).gameObject.activeSelf);
    }

    [Fact]
    public void WeatherBannerListsUnlockedLocationsAndScrollsOnlyWhenTooWide()
    {
        Load(WorldMap);
        Text text = GameObject.Find("WeatherWidget/_bg/_text").GetComponent<Text>();
        Location cordobes = Point(Cordobes);
        // With no saved steps, the banner lists only cordobes, and text this short must not scroll
        // or gain a copy.
        Assert.Equal("FORMACIÓN CORDOBÉS - " + cordobes.Temperature + " C / " + cordobes.Weather + " ... ", text.text);
        RectTransform rect = (RectTransform)text.transform;
        Vector2 start = rect.anchoredPosition;
        Scene.Run(1);
        Assert.Equal(start, rect.anchoredPosition);
        Assert.Equal(0, text.transform.childCount);

        Load(WorldMap, UnlockAll);
        text = GameObject.Find("WeatherWidget/_bg/_text").GetComponent<Text>();
        rect = (RectTransform)text.transform;
        start = rect.anchoredPosition;
        string[] entries = text.text.Split(new[] { " ... " }, StringSplitOptions.RemoveEmptyEntries);
        // The banner lists the first eight points in order, so montevideo, index 8, never appears.
        Assert.Equal(Enumerable.Range(0, 8).Select(i => Point(i).Name), entries.Select(e => e.Substring(0, e.IndexOf(" - "))));
        Scene.Run(1);
        Scene.NoErrors();
        Assert.True(rect.anchoredPosition.x < start.x);
        // Once the text scrolls, a child text holds a copy of the same string.
        Assert.Equal(text.text, text.transform.GetChild(0).GetComponent<Text>().text);
    }

    // The map driven by car: open map points, the car on four wheels (front ones ahead of its middle), the pause button.
    static void CarMap()
    {
        // Wheels are created front (z = 1.5) before rear, left before right. Children 0 and 1 are
        // the front wheels, and 2 is the left rear wheel, used by the tests for steering and
        // braking checks.
        Camera cam = Basics(out Transform canvas);
        Pause(canvas);
        GameObject car = Scene.Obj("Car", null, "Player");
        car.transform.position = new Vector3(0, 0, -10);
        car.AddComponent<Rigidbody>().centerOfMass = new Vector3(0, 0.3f, 0);
        foreach (float z in new[] { 1.5f, -1.5f })
            foreach (float x in new[] { -1f, 1f })
            {
                GameObject wheel = Scene.Obj("Wheel", car.transform);
                wheel.transform.localPosition = new Vector3(x, 0, z);
                wheel.AddComponent<WheelCollider>().sprungMass = 250;
            }
        GameObject shape = new GameObject("WheelShape");
        shape.SetActive(false);
        // The shape is registered under "Prefabs/WheelShape" and kept inactive. The test at the
        // wheel check expects each wheel's first child at the wheel's own position.
        EngineHost.Prefabs["Prefabs/WheelShape"] = shape;
        car.With<RearWheelDrive>(d => d.wheelShape = shape);
        car.AddComponent<EasySuspension>();
        cam.gameObject.With<CameraManager>(c => c.target = car.transform);
        // Points start unlocked on this map, so no saved unlocks are needed.
        Transform points = MapPoints(false);
        Scene.Obj("GoLocations").With<GoLocations>(g => g.navPointsTree = points);
    }

    // The physics the stand-in leaves to the host: the car rolls toward the point at that speed.
    static void Roll(Transform car, Vector3 to, float speed)
    {
        // The velocity is set as well as the position, so code that reads the rigidbody sees the
        // car moving. MoveTowards never passes the target.
        car.GetComponent<Rigidbody>().velocity = (to - car.position).normalized * speed;
        car.position = Vector3.MoveTowards(car.position, to, speed * Time.deltaTime);
        Scene.Step();
    }

    // Taps a point, rolls the car there until it brakes, then lets it slow down: the question comes up.
    static WheelCollider[] DriveTo(Location point)
    {
        Transform car = GameObject.Find("Car").transform;
        WheelCollider[] wheels = car.GetComponentsInChildren<WheelCollider>();
        Tap(point.gameObject);
        // Rolls at speed 6 for at most 900 steps, until the rear wheel gets brake torque. It then
        // takes one slow step at 0.5 and waits 5 units for the question to appear.
        for (int i = 0; i < 900 && wheels[2].brakeTorque == 0; i++) Roll(car, point.transform.position, 6);
        Roll(car, point.transform.position, 0.5f);
        Scene.Run(5);
        return wheels;
    }

    [Fact]
    public void CarDrivesToATappedPointBrakesAsksAndYesLoadsTheFormation()
    {
        Load(CarMap);
        Assert.True(GameDialogManager.Instance.active);
        CloseDialogs();
        Transform car = GameObject.Find("Car").transform;
        WheelCollider[] wheels = car.GetComponentsInChildren<WheelCollider>();
        foreach (WheelCollider w in wheels)
        {
            // After load, every wheel must carry the same spring, damper, travel and force point
            // values.
            Assert.Equal(25000f, w.suspensionSpring.spring, 2);
            Assert.Equal(4000f, w.suspensionSpring.damper, 2);
            Assert.Equal(0.1962f, w.suspensionDistance, 4);
            Assert.Equal(0.77f, w.forceAppPointDistance, 4);
        }

        Location colonia = Point(Colonia);
        Tap(colonia.gameObject);
        Scene.Step();
        // Colonia, at (-32, 0, 20), lies to the car's left from (0, 0, -10), so the front wheels
        // steer negative and the rear stays straight and unbraked.
        Assert.True(wheels[0].steerAngle < 0 && wheels[1].steerAngle < 0 && wheels[2].steerAngle == 0);
        Assert.Equal(0f, wheels[2].brakeTorque);
        Assert.All(wheels, w => Assert.True(w.transform.position == w.transform.GetChild(0).position));
        float facing = Vector3.Dot(car.forward, (colonia.transform.position - car.position).normalized);
        Scene.Run(1);
        // The car must face Colonia more closely after one unit of time than just after the tap.
        Assert.True(Vector3.Dot(car.forward, (colonia.transform.position - car.position).normalized) > facing);

        wheels = DriveTo(colonia);
        Assert.Equal(500f, wheels[2].brakeTorque);
        Assert.True(GameDialogManager.Instance.active);
        Assert.Equal("¿QUIEREN BUSCAR FÓSILES EN ESTA FORMACIÓN?", DialogText);
        Tap(Box.Find("yesButton").gameObject);
        Scene.NoErrors();
        // Yes leaves the map for the formation scene. It stores Colonia's formation as the current
        // location and leaves no temporary key.
        Assert.Equal("FormationCordobes", Scene.ActiveScene);
        Assert.Equal((int)F.Colonia, PlayerPrefs.GetInt("Current Location"));
        Assert.False(PlayerPrefs.HasKey("Temp Location"));
    }

    [Fact]
    public void CarWelcomeShowsOnceNoStaysAndPausedTapsAreIgnored()
    {
        Load(CarMap);
        CloseDialogs();
        EngineHost.LoadScene("WorldMap");
        Scene.Step();
        // After the welcome was closed once, reloading the map shows no dialog.
        Assert.False(GameDialogManager.Instance.active);

        Tap(GameObject.Find("Canvas/PauseButton"));
        Tap(Point(Colonia).gameObject);
        Scene.Run(1);
        // While paused, the car neither moves from its start nor steers.
        Assert.Equal(new Vector3(0, 0, -10), GameObject.Find("Car").transform.position);
        Assert.Equal(0f, GameObject.Find("Car").GetComponentInChildren<WheelCollider>().steerAngle);
        Tap(GameObject.Find("Canvas/PauseButton"));

        DriveTo(Point(Colonia));
        Tap(Box.Find("noButton").gameObject);
        Scene.Run(1);
        Scene.NoErrors();
        Assert.False(GameDialogManager.Instance.active);
        Assert.Equal("WorldMap", Scene.ActiveScene);
        // No keeps the map loaded and stores Colonia only under the temporary key.
        Assert.Equal((int)F.Colonia, PlayerPrefs.GetInt("Temp Location"));
    }
}
