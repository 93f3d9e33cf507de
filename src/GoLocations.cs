/*
 * Lets the player tap a map point and send the vehicle to it. Start caches the pause button and
 * the Player-tagged vehicle, shows a welcome dialog on first run, and fills `locations` from the
 * children of `navPointsTree`. While the game is not paused, each frame a left click is raycast
 * from "Main Camera". A hit on a "MapPoints" object sets the static `currentLocation`, saves its
 * formation under "Temp Location", and drives `RearWheelDrive` toward that point.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GoLocations : MonoBehaviour 
{
	public static Location currentLocation;

	private Transform vehicle;
	private RearWheelDrive rwd;

	public Transform navPointsTree;
	
	private List<Transform> locations;
	public Transform weatherTree;
	public List<GameObject> weatherIcons;
    private PauseButton _pauseButton;

    void Start () 
	{
        _pauseButton = GameObject.Find("PauseButton").GetComponent<PauseButton>();
		if (vehicle == null)
		{
            var obj = GameObject.FindWithTag("Player");
            rwd = obj.GetComponent<RearWheelDrive>();
            vehicle = obj.transform;
		}

        ShowDialogsOnce();
        SetLocations();
	}

    private void ShowDialogsOnce()
    {
        // The key is created as 0 if missing and set to 1 before the dialog shows, so the welcome
        // appears once per saved PlayerPrefs store.
        if (!PlayerPrefs.HasKey("WM_Intro"))
            PlayerPrefs.SetInt("WM_Intro", 0);

        if(PlayerPrefs.GetInt("WM_Intro") == 0)
        {
            PlayerPrefs.SetInt("WM_Intro", 1);
            GameDialogManager.Instance.ShowDialog("str_wm_welcome_1", true);
        }
    }

	void Update () 
	{
		checkLocationTouched();
	}

	private void goToPoint(int pointIndex) 
	{
		rwd.SetLocation(pointIndex);
		rwd.GoTargetPosition(locations[pointIndex].position);
	}

	private void SetLocations()
	{
		locations = new List<Transform>();

		foreach(Transform child in navPointsTree)
		{
			// Bobs each point up and down by one unit forever (ping-pong).
			iTween.MoveBy(child.gameObject, iTween.Hash("y", 1, "easeType", "easeInOutQuad", "loopType", "pingPong", "delay", 0f));
			locations.Add(child);
		}
	}
	
	private void checkLocationTouched()
	{
		if (_pauseButton.GamePaused)
			return;

		Camera cam = GameObject.Find("Main Camera").GetComponent<Camera>();
		Ray ray = cam.ScreenPointToRay(Input.mousePosition);

		RaycastHit hit;

		if(Input.GetMouseButtonDown(0) && !GameDialogManager.Instance.active)
		{
			if (Physics.Raycast (ray, out hit, 100f)) 
			{
				if(hit.collider.CompareTag("MapPoints"))
				{
					GameObject go = hit.collider.gameObject;
					// The sibling index of the clicked object is used as the index into
					// `locations`, so map points must keep the same child order as
					// `navPointsTree`.
					int selectedLocationWayPoint = go.transform.GetSiblingIndex();
					currentLocation = go.GetComponent<Location>();
                    PlayerPrefs.SetInt("Temp Location", (int)currentLocation.currentFormation);
					goToPoint(selectedLocationWayPoint);
				}
			}
		}
	}
}
