/*
 * Runs the world map. Tapping an unlocked point shows the LocationBox above its navigation point.
 * "btnYes" saves the formation, builds a waypoint route, and moves the car along it frame by
 * frame. When the car arrives, the waypoint and car position are saved and that formation's scene
 * loads, while "btnNo" cancels. The flags `_waitingAnswer` and `_carMovingToPoint` gate input:
 * Update either moves the car or reads taps, and does neither while paused. Children of
 * `navigationPoints` are matched by sibling index to the camera targets and to the saved
 * unlocked-locations array.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class MapManager : MonoBehaviour
{
    #region Properties

    [Header("Main Settings")] public Transform car;
    public Transform navigationPoints;
    public Camera mainCamera;

    [Header("Waypoints")] 
    public Transform waypointsCluster;
    public WayPoint target;
    public List<WayPoint> locationsWaypoints;

    [Header("GUI Management")] 
    public Text _debugText;
    public Button _albumButton;
    public PauseButton _pauseButton;
    public GameObject locationStatus;

    private Vector3 _nextPosition;
    private List<Transform> _locations;
    private Location currentLocation;
    private Location _previousLocation;
    private bool _carMovingToPoint;
    private bool _waitingAnswer;
    private CameraManager _camManager;
    private SceneLoader sceneLoader;
    private Vector3 _locationStatusStartPosition;
    private List<WayPoint> _currentRouteWp;

    private int _locationRouteIndex;
    private int _currentWpIndex;

    [Header("Car Settings")]
    public float carSpeed = 5f;
    public float carRotationSpeed = 10f;
    public AudioClip backgroundMusic;

    public WeatherManager weatherManager;
    public QuestProgress questProgress;
    /// <summary>
    /// A waypoint counts as reached within this distance.
    /// </summary>
    private readonly float _waypointRange = 1f;

	#endregion

	void Awake()
    {
        _camManager = mainCamera.GetComponent<CameraManager>();
    }

    void Start()
    {
        GUIAnimSystem.Instance.MoveIn(_albumButton.transform, true);
        GUIAnimSystem.Instance.MoveIn(_pauseButton.transform, true);
        GameDialogManager.Instance.Initialize();
        GameDialogManager.Instance.ShowDialog("str_wm_welcome_1", true);

        _locationStatusStartPosition = locationStatus.transform.position;
        _locationRouteIndex = 0;
        SetupLocations();

        ProgressManager.Instance.SendAction(new GameAction(SceneManager.GetActiveScene().name.ToLower(), "visit", string.Empty));

        if (backgroundMusic != null)
        {
            SoundManager.Instance.playMusic(backgroundMusic);
            SoundManager.Instance.SetBackgroundMusicVolume(0.5f);
            FXManager.Instance.Play(FXManager.SFX.AMBIENTE_MAPA, true, 0.5f);
        }
    }

    void Update()
    {
        if (_pauseButton.GamePaused)
            return;

        if (_carMovingToPoint) MoveCar();
        else if (!UICheck.IsTouchingUI()) checkLocationTouched();
    }

    #region Methods

    private void GetWaypointsRoute(WayPoint to)
    {
        // The route starts at the last saved waypoint, not wherever the car currently is.
        var lastWaypoint = SaveProgress.GetWaypointIndex();
        target = locationsWaypoints[lastWaypoint];
        _currentRouteWp = FindRouteTo(target, to);
        
        if (_currentRouteWp.Count > 0) 
            _carMovingToPoint = true;
    }

    /// <summary>
    /// Breadth-first search along each waypoint's `outs`, recording who first reached each node,
    /// then walking back from End to Start. This gives the path with the fewest hops, both ends
    /// included. Example: A→B→C gives `visited` {A:null, B:A, C:B}, then [C], [B,C], [A,B,C].
    /// </summary>
    public List<WayPoint> FindRouteTo(WayPoint Start, WayPoint End)
    {
        Dictionary<WayPoint, WayPoint> visited = new Dictionary<WayPoint, WayPoint>();
        visited.Add(Start, null);
        Queue<WayPoint> toVisit = new Queue<WayPoint>();
        toVisit.Enqueue(Start);

        while (toVisit.Count > 0)
        {
            var current = toVisit.Dequeue();
            if (current == null) continue;

            foreach (var neighbour in current.outs)
            {
                if (!visited.ContainsKey(neighbour.waypoint))
                {
                    toVisit.Enqueue(neighbour.waypoint);
                    visited.Add(neighbour.waypoint, current);
                }
            }
        }

        List<WayPoint> path = new List<WayPoint>();
        var pathNode = End;
        
        while (pathNode != null)
        {
            // Inserting at the front reverses the back-walk, so the path runs from Start to End.
            path.Insert(0, pathNode);
            pathNode = visited[pathNode];
        }

        return path;
    }

    void MoveCar()
    {
        // Index 0 is the start waypoint itself, where the car normally already stands, so it is
        // passed right away.
        _nextPosition = GetWaypointPosition();

        var remainingDistance = Vector3.Distance(_nextPosition, car.position);
        
        car.position = Vector3.MoveTowards(car.position, _nextPosition, Time.deltaTime * carSpeed);
        Quaternion targetRotation = Quaternion.LookRotation(_nextPosition - car.position);
        // Distance is measured before the move. Dividing by it makes the car turn faster as it
        // nears the waypoint.
        car.rotation = Quaternion.Slerp(car.rotation, targetRotation, Time.deltaTime * carRotationSpeed / remainingDistance);

        // With a 3-waypoint route the index goes 0→1→2→3, and reaching 3 (past Count-1) means
        // arrival.
        if (remainingDistance <= _waypointRange)
        {
            _locationRouteIndex++;
            if (_locationRouteIndex > _currentRouteWp.Count - 1)
            {
                OnTruckArrive();
                _locationRouteIndex = 0;
            }
        }
    }

    void OnTruckArrive()
    {
        _carMovingToPoint = false;
        _locationRouteIndex = 0;
        // Saving the destination index makes the next route start from here.
        SaveProgress.SaveWaypointIndex(_currentWpIndex);
        SaveProgress.SaveMapPosition(car.position);
        ResetEverything();
        LoadLocationScene();
    }

    void ResetEverything()
    {
        HideLocationStatus();
        // Shows again the point that SetTarget hid.
        currentLocation.gameObject.SetActive(true);
        _camManager.ResetPosition();
        _waitingAnswer = false;
        weatherManager.OnLocationTouched(null);
    }

    void checkLocationTouched()
    {
        Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        
        if (Input.GetMouseButtonDown(0) && !GameDialogManager.Instance.active)
        {
            if (Physics.Raycast(ray, out hit, 100f))
            {
                // While an answer is pending, taps on map points fall through to the name switch.
                // No map point is named "btnYes" or "btnNo", so those taps do nothing.
                if (hit.collider.CompareTag("MapPoints") && !_waitingAnswer)
                {
                    var go = hit.collider.gameObject;
                    if (go && !_carMovingToPoint)
                    {
                        FXManager.Instance.Play(FXManager.SFX.TAP, false, 0.5f);
                        var location = go.GetComponent<Location>();
                        weatherManager.OnLocationTouched(location);
                        SetTarget(go);
                    }
                }
                else
                {
                    switch (hit.collider.name)
                    {
                        case "btnYes":
                            FXManager.Instance.Play(FXManager.SFX.TAP, false, 0.5f);
                            OnGoLocationButton();
                            // The car is already moving by now, so further map-point taps are
                            // ignored until it arrives.
                            _waitingAnswer = false;
                            break;
						case "btnNo":
							FXManager.Instance.Play(FXManager.SFX.TAP_ERROR, false, 0.5f);
                            ResetEverything();
							break;
                    }
                }
            }
        }
    }
    

    IEnumerator PlayEngineLoop()
    {
        yield return new WaitForSeconds(0.5f);
        FXManager.Instance.Play(FXManager.SFX.CAMION_LOOP, true, 0.5f);
    }

    void OnGoLocationButton()
    {
        currentLocation.gameObject.SetActive(true);
        SaveProgress.SaveCurrentLocation((int)currentLocation.currentFormation);
        _camManager.ResetTarget();
        HideLocationStatus();
        _camManager.SetState(CameraManager.CameraStates.FollowingPlayer);
        GoToNavigationPoint();
        FXManager.Instance.Play(FXManager.SFX.CAMION_START, false, 0.5f);
        StartCoroutine(PlayEngineLoop());
    }

    void GoToNavigationPoint()
    {
        // Maps each formation to an index in `locationsWaypoints`; this order is not the enum
        // order. A formation not listed keeps the previous index.
        switch (currentLocation.currentFormation)
        {
            case Location.Formations.Cordobes:
                _currentWpIndex = 1;
                break;
            case Location.Formations.Mangrullo:
                _currentWpIndex = 2;
                break;
            case Location.Formations.Colonia:
                _currentWpIndex = 3;
                break;
            case Location.Formations.Guichon:
                _currentWpIndex = 4;
                break;
            case Location.Formations.ValleEden:
                _currentWpIndex = 5;
                break;
            case Location.Formations.SanGregorio:
                _currentWpIndex = 6;
                break;
            case Location.Formations.Raigon:
                _currentWpIndex = 7;
                break;
            case Location.Formations.Sauce:
                _currentWpIndex = 8;
                break;
            case Location.Formations.Montevideo:
                _currentWpIndex = 0;
                break;
        }
        GetWaypointsRoute(locationsWaypoints[_currentWpIndex]);
    }

    private Location GetPrevLocation()
    {
        return _previousLocation;
    } 

    void SetTarget(GameObject go)
    {
        // The old selection is kept before a null check, so tapping a point without a Location
        // still replaces `currentLocation` with null.
        _previousLocation = currentLocation;
        currentLocation = go.GetComponent<Location>();
        if (currentLocation == null) return;

        // Hides the tapped point while the box shows; ResetEverything or OnGoLocationButton shows
        // it again.
        go.SetActive(false);

        _waitingAnswer = true;
        _camManager.ChangeTarget(navigationPoints.GetChild(currentLocation.transform.GetSiblingIndex()));
        ShowLocationStatus();
        _camManager.SetState(CameraManager.CameraStates.FollowingPlayer);

        questProgress.CloseQuestPanel();
    }

    void LoadLocationScene()
    {
        // Stays -1 if the saved formation matches no case below.
        var sceneToLoad = (SceneLoader.Scenes)(-1);
        // The scene comes from the formation saved in OnGoLocationButton. The visited mark uses
        // `currentLocation`'s id.
        var savedFormation = SaveProgress.GetLocation();

        // Looks up the SceneLoader by name once, then reuses it.
        if (!sceneLoader) sceneLoader = GameObject.Find("SceneLoader").GetComponent<SceneLoader>();
        
        switch ((Location.Formations)savedFormation)
        {
            case Location.Formations.Colonia:
                sceneToLoad = SceneLoader.Scenes.Map_1_Colonia;
                break;
            case Location.Formations.Guichon:
                sceneToLoad = SceneLoader.Scenes.Map_2_Guichon;
                break;
            case Location.Formations.ValleEden:
                sceneToLoad = SceneLoader.Scenes.Map_5_ValleEden;
                break;
            case Location.Formations.SanGregorio:
                sceneToLoad = SceneLoader.Scenes.Map_3_SanGregorio;
                break;
            case Location.Formations.Mangrullo:
                sceneToLoad = SceneLoader.Scenes.Map_6_Mangrullo;
                break;
            case Location.Formations.Cordobes:
                sceneToLoad = SceneLoader.Scenes.Map_4_Cordobes;
                break;
            case Location.Formations.Raigon:
                sceneToLoad = SceneLoader.Scenes.Map_7_Raigon;
                break;
            case Location.Formations.Sauce:
                sceneToLoad = SceneLoader.Scenes.Map_8_Sauce;
                break;
            case Location.Formations.Montevideo:
                sceneToLoad = SceneLoader.Scenes.Map_9_Montevideo;
                break;
        }
        
        SaveProgress.SetVisitedLocation(currentLocation._id);
        NotebookManager.Instance.ShowAlbum(false);
        sceneLoader.ChangeSceneByName(sceneToLoad);

    }

    void ShowLocationStatus()
    {
        var statusTransform = locationStatus.transform;
        var navigationPoint = navigationPoints.GetChild(currentLocation.transform.GetSiblingIndex());
        // Places the box 3 units above and 3 units along +z from the point.
        statusTransform.position = new Vector3(navigationPoint.position.x, navigationPoint.position.y + 3, navigationPoint.position.z + 3);
        locationStatus.GetComponent<LocationBox>().SetLocation(currentLocation);
    }

    void HideLocationStatus()
    {
        locationStatus.transform.position = _locationStatusStartPosition;
    }

    void SetupLocations()
    {
        _locations = new List<Transform>();

        bool[] unlockedLocations = SaveProgress.GetLocationsList();
        int locationIndex = 0;
        foreach (Transform child in navigationPoints)
        {
            var location = child.gameObject.GetComponent<Location>();
            _locations.Add(child);
            iTween.MoveBy(child.gameObject,
                iTween.Hash("y", 1, "easeType", "easeInOutQuad", "loopType", "pingPong", "delay", 0f));
            // The saved array is read in child order and must have an entry for each child.
            if (unlockedLocations[locationIndex])
                location.Unlock();
            locationIndex++;
        }

        var lastMapPosition = SaveProgress.LastMapPosition();
        // Vector3.zero means no saved position, so the car keeps its scene position.
        if (lastMapPosition != Vector3.zero)
            car.position = lastMapPosition;
    }

    #endregion

    Vector3 GetWaypointPosition()
    {
        return _currentRouteWp[_locationRouteIndex].transform.position;
    }

    void OnDestroy()
    {
        // Stops every pooled and looping sound when the map goes away, such as on a scene change.
        SoundManager.Instance.StopAllPoolSounds();
        SoundManager.Instance.StopAllLoopingSounds();
    }
}
