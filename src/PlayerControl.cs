/*
 * Moves the player by tap or click on a NavMeshAgent and runs a small integer state machine for
 * walking, digging and hammering. A tap is raycast against the NPC, pickup, bot and walkable
 * layers, in that order. It either raises an event or sends the agent to the point that was hit.
 * Each frame, Update checks whether the agent has arrived and then settles into IDLE, or, from
 * GO_DIG, into DIGGING or HAMMERING. Those states start coroutines that wait for the animation,
 * dig the chosen cuboExcavar and may play a victory. Dig sites come and go through triggers, and
 * every new item is written back to SaveProgress.PlayerSaved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class PlayerControl : MonoBehaviour
{
	public delegate void OnDiggingEventHandler(cuboExcavar digSelected);

	public delegate void OnToucheOrMouseDownEventHandler();

	public delegate void OnAvatarChangedHandler();

	public delegate void OnBotTouchedEventHandler();

	public delegate void OnPlayerTakeItem(string name);

	public delegate void OnAvatarReachedNPC(string name);

	public Animation anim;

	public Animation nachoAnim;

	public Animation patoAnim;

	/// <summary>
	/// Tag that a walkable-layer hit must carry before a tap becomes a walk target.
	/// </summary>
	protected string correctTag = "WorldMap";

	protected Vector3 pointSelected;

	private Vector3 directionSelected;

	public GameObject markerPrefab;

	public GameObject marker;

	protected CharacterMotor motor;

	protected NavMeshAgent agent;

	protected Camera_in_formation camera;

	private LevelManager levelManager;

	private GameObject digSelected;

	private Text _toolNeeded;

	/// <summary>
	/// These state codes are only compared for equality, never ordered, so the gap between the
	/// values does not matter.
	/// </summary>
	public const int GO_DIG = 0;

	public const int FREE = 1;

	public const int DIGGING = 2;

	public const int HAMMERING = 3;

	public const int WALKING = 6;

	public const int IDLE = 5;

	/// <summary>
	/// Dig sites whose trigger the player is inside. A site is added on enter if it is not dug and
	/// not already listed, and removed on exit, or after digging when OnDigged has a listener.
	/// </summary>
	private List<GameObject> inCollider = new List<GameObject>();

	protected int currentState = FREE;

	/// <summary>
	/// Holds each item name as both key and value, so it works as a set of held items.
	/// </summary>
	private Dictionary<string, string> inventory = new Dictionary<string, string>();

	private bool allowedToDig = true;

	private bool inWater;

	public OnDiggingEventHandler OnDigged;

	public OnToucheOrMouseDownEventHandler TouchedOrMouseDown;

	public OnAvatarChangedHandler OnAvatarChanged;

	public OnBotTouchedEventHandler BotTouched;

	public OnPlayerTakeItem PlayerTakenItem;

	public OnAvatarReachedNPC AvatarReachedNPC;

	private string npcNameTouched;

	private bool gotoNPC;

	private bool gotoPickupItem;

	private string pickupItemTouched;

	private PlayerNode player;

	private bool isWalking;

	private FXManager.SFX currentWalkSound;

	private FXManager.SFX walkSoundScene = FXManager.SFX.PASOS_ARENA;

	private float currentWalkSpeed = 2f;

	/// <summary>
	/// Cleared by OnGalleryEvent while the gallery is open, so Update returns before reading input
	/// or tracking the agent.
	/// </summary>
	protected bool active = true;

	private void Awake()
	{
		// Seeds the inventory from the save. Empty strings are logged but skipped, and a name
		// saved twice would make Dictionary.Add throw.
		player = SaveProgress.PlayerSaved;
		if (player != null)
		{
			foreach (string item in player.inventory)
			{
				if (item != string.Empty)
				{
					inventory.Add(item, item);
				}
				Debug.Log("item que tengo:" + item);
			}
		}
		motor = GetComponent<CharacterMotor>();
		agent = GetComponent<NavMeshAgent>();
	}

	protected virtual void Start()
	{
		camera = GameObject.Find("Main Camera").GetComponent<Camera_in_formation>();
		marker = Instantiate(markerPrefab);
		marker.transform.position = pointSelected;
		marker.layer = 9;
		marker.SetActive(false);
		// Runs before SetState(IDLE) because the IDLE branch cross-fades anim, and
		// SetAvatarSelected is what points anim at the Nacho or Pato Animation.
		SetAvatarSelected();
		GameObject toolNeededObject = GameObject.Find("toolNeeded");
		if (toolNeededObject)
		{
			_toolNeeded = toolNeededObject.transform.GetComponent<Text>();
		}
		SetState(IDLE);
		SetNoPointSelected();
	}

	protected virtual void Update()
	{
		if (!active)
		{
			return;
		}
		// Input is read only while IDLE or WALKING and not over UI, so taps during GO_DIG, DIGGING
		// or HAMMERING are ignored.
		if ((currentState == IDLE || currentState == WALKING) && !UICheck.IsTouchingUI())
		{
			if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
			{
				SetSelectedPoint();
				OnTouchedOrMouseDown();
			}
			else if (Input.GetMouseButtonDown(0))
			{
				SetSelectedPoint();
				OnTouchedOrMouseDown();
			}
		}
		// The footstep sound is refreshed every frame while walking, and WalkAnimEvents plays
		// whatever value it holds.
		if (isWalking)
		{
			if (inWater)
			{
				currentWalkSound = FXManager.SFX.PASOS_AGUA;
			}
			else
			{
				currentWalkSound = walkSoundScene;
			}
		}
		if (agent)
		{
			// Arrival means the remaining path is within the stopping distance. DIGGING and
			// HAMMERING return early so their coroutines keep control of the state.
			if (agent.remainingDistance <= agent.stoppingDistance)
			{
				if (currentState == DIGGING || currentState == HAMMERING)
				{
					return;
				}
				if (currentState == GO_DIG)
				{
					print("llegó");
					// Only the exact label text "shovel" leads to digging, and any other text
					// leads to hammering.
					if (_toolNeeded.text == "shovel")
					{
						SetState(DIGGING);
					}
					else
					{
						SetState(HAMMERING);
					}
				}
				else if (currentState != IDLE)
				{
					SetState(IDLE);
				}
				marker.SetActive(false);
				marker.layer = 8;
				isWalking = false;
			}
			else if (currentState != WALKING && currentState != GO_DIG)
			{
				// Still travelling: any state except WALKING or GO_DIG, for example IDLE, is
				// switched to WALKING.
				SetState(WALKING);
			}
		}
	}

	private void OnTouchedOrMouseDown()
	{
		if (TouchedOrMouseDown != null)
		{
			TouchedOrMouseDown();
		}
	}

	/// <summary>
	/// Subscribed in DigResult when a fossil turns up, so the LevelManager setter must have been
	/// called before then.
	/// </summary>
	private void OnDialogOver()
	{
		levelManager.GetOutOfHere();
	}

	protected virtual void FixedUpdate()
	{
	}

	private void OnDrawGizmosSelected()
	{
		// Draws a yellow sphere at the mouse's world point on the frame the button goes down, only
		// while this object is selected.
		if (Input.GetMouseButtonDown(0))
		{
			Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere(position, 0.1f);
		}
	}

	protected virtual void OnTriggerEnter(Collider other)
	{
		if (other.tag == "FollowBottom")
		{
			camera.SetState(Camera_in_formation.FOLLOW_X);
		}
		else if (other.tag == "DigSite")
		{
			// Checking CanDig first keeps a site from being listed twice when its trigger is
			// re-entered.
			if (!other.GetComponent<cuboExcavar>().Digged && !CanDig.Contains(other.transform.gameObject))
			{
				inCollider.Add(other.gameObject);
			}
		}
		else if (other.tag == "NPC")
		{
			// Only the NPC that was last tapped counts as reached, but touching any NPC still
			// stops the walk.
			if (gotoNPC && npcNameTouched == other.transform.name)
			{
				gotoNPC = false;
				OnNPCReached(npcNameTouched);
			}
			SetNoPointSelected();
		}
		else if (other.tag == "PickupItem")
		{
			if (gotoPickupItem && pickupItemTouched == other.transform.name)
			{
				gotoPickupItem = false;
				OnTakenItem(pickupItemTouched);
				SetNoPointSelected();
			}
		}
		else if (other.tag == "BotPlayer")
		{
			SetNoPointSelected();
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.tag == "FollowBottom")
		{
			camera.SetState(Camera_in_formation.FOLLOW_FREE);
		}
		else if (other.tag == "DigSite")
		{
			inCollider.Remove(other.gameObject);
		}
	}

	private void OnFall()
	{
		// Each animation helper first checks that the current avatar's Animation has the clip, so
		// a missing clip does nothing.
		if (anim["Fall"])
		{
			anim.CrossFade("Fall", 0.3f);
		}
	}

	private void OnJump()
	{
		if (anim["Jump"])
		{
			anim.CrossFade("Jump", 0.3f);
		}
	}

	private void OnLand()
	{
		if (anim["Idle"])
		{
			anim.CrossFade("Idle", 0f);
			anim["Idle"].speed = 2f;
		}
	}

	protected virtual void OnVictory()
	{
		if (anim["Victory"])
		{
			// NotAnim is cleared for action animations and set to true again on entering IDLE.
			motor.NotAnim = false;
			anim.CrossFade("Victory", 0.5f);
			anim["Victory"].speed = 1f;
			OnDisableAnims();
		}
	}

	private void OnRun()
	{
		if (anim["Walk"])
		{
			anim.CrossFade("Walk", 0.2f);
			// Playback speed follows currentWalkSpeed, which is 2 on ground and 1.5 in water, so
			// the steps match the agent's speed.
			anim["Walk"].speed = currentWalkSpeed;
		}
	}

	protected virtual void OnDig()
	{
		if (anim["Digging"])
		{
			motor.NotAnim = false;
			anim.CrossFade("Digging", 0f);
			anim["Digging"].speed = 1.5f;
			Debug.Log("OnDig");
			GameObject.Find("Tools").GetComponent<PlayerTools>().ManageToolAnimation("Digging", true);
		}
	}

	protected virtual void OnHammer()
	{
		if (anim["Hammering"])
		{
			motor.NotAnim = false;
			anim.CrossFade("Hammering", 0f);
			anim["Hammering"].speed = 1.5f;
			GameObject.Find("Tools").GetComponent<PlayerTools>().ManageToolAnimation("Hammering", true);
		}
	}

	protected virtual void SetSelectedPoint()
	{
		// Rays reach 100 units and are tried in priority order: NPC, pickup, bot, then walkable
		// ground. The first layer hit with a matching tag wins, so tapping an NPC that stands on
		// walkable ground talks instead of walking.
		if (UICheck.IsTouchingUI())
		{
			return;
		}
		marker.SetActive(false);
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hitInfo;
		int npcMask = LayerMask.GetMask("NPC");
		if (Physics.Raycast(ray, out hitInfo, 100f, npcMask) && hitInfo.transform.tag == "NPC")
		{
			TouchedNPC(hitInfo);
			StopWalking();
			return;
		}
		int pickupItemMask = LayerMask.GetMask("PickupItem");
		if (Physics.Raycast(ray, out hitInfo, 100f, pickupItemMask) && hitInfo.transform.tag == "PickupItem")
		{
			TakenItem(hitInfo);
			StopWalking();
			return;
		}
		int playerMask = LayerMask.GetMask("Player");
		if (Physics.Raycast(ray, out hitInfo, 100f, playerMask) && hitInfo.transform.tag == "BotPlayer")
		{
			if (BotTouched != null)
			{
				BotTouched();
			}
			return;
		}
		int walkableMask = LayerMask.GetMask("walkable_area");
		if (Physics.Raycast(ray, out hitInfo, 100f, walkableMask) && hitInfo.transform.tag == correctTag)
		{
			isWalking = true;
			// Walking to ground cancels any pending NPC approach. The marker floats 0.4 above the
			// hit, so a hit at y=1 puts it at y=1.4.
			gotoNPC = false;
			pointSelected = hitInfo.point;
			SetAgentDestination(pointSelected);
			SetState(WALKING);
			marker.transform.position = new Vector3(pointSelected.x, pointSelected.y + 0.4f, pointSelected.z);
		}
	}

	protected virtual void TouchedNPC(RaycastHit hit)
	{
		// The NPC counts as reached at once, without walking to it. A SebaControl is halted, and
		// both characters turn to face each other while each keeps its own y, so neither tilts.
		npcNameTouched = hit.transform.name;
		SetNoPointSelected();
		OnNPCReached(npcNameTouched);
		if (hit.transform.GetComponent<SebaControl>())
		{
			hit.transform.GetComponent<SebaControl>().SetNoPointSelected();
		}
		hit.transform.LookAt(new Vector3(transform.position.x, hit.transform.position.y, transform.position.z));
		transform.LookAt(new Vector3(hit.transform.position.x, transform.position.y, hit.transform.position.z));
	}

	protected virtual void TakenItem(RaycastHit hit)
	{
		// Only raises PlayerTakenItem; the item is stored when a listener calls GiveItem.
		pickupItemTouched = hit.transform.name;
		OnTakenItem(pickupItemTouched);
	}

	private void OnTakenItem(string item)
	{
		if (PlayerTakenItem != null)
		{
			Debug.Log("item taken" + item);
			PlayerTakenItem(item);
		}
	}

	public void GiveItem(PickupItem pickedup)
	{
		// Adds each item not yet held and unlocks its pages. The save is written once, and only if
		// at least one item was new.
		bool added = false;
		foreach (string item in pickedup.ItemsGained)
		{
			if (!inventory.ContainsKey(item))
			{
				inventory.Add(item, item);
				added = true;
				SaveProgress.UnlockNodePages(item, true);
			}
		}
		if (added)
		{
			UpdateInventoryOnDisk();
		}
	}

	public void GiveItem(string item)
	{
		bool added = false;
		if (!inventory.ContainsKey(item))
		{
			inventory.Add(item, item);
			added = true;
			SaveProgress.UnlockNodePages(item, true);
		}
		if (added)
		{
			UpdateInventoryOnDisk();
		}
	}

	/// <summary>
	/// Rebuilds an array from the dictionary and assigns PlayerSaved back so the save sees it. This
	/// requires the player loaded in Awake to be non-null.
	/// </summary>
	private void UpdateInventoryOnDisk()
	{
		string[] items = new string[inventory.Count];
		int index = 0;
		foreach (string key in inventory.Keys)
		{
			items[index] = inventory[key];
			index++;
		}
		player.inventory = items;
		SaveProgress.PlayerSaved = player;
	}

	public bool HasItem(string item)
	{
		if (inventory.Count <= 0)
		{
			return false;
		}
		return inventory.ContainsKey(item);
	}

	/// <summary>
	/// Drops to IDLE and hides the marker but leaves the agent's destination unchanged; StopWalking
	/// also resets the destination.
	/// </summary>
	protected virtual void SetNoPointSelected()
	{
		SetState(IDLE);
		if (marker)
		{
			marker.SetActive(false);
			marker.layer = 8;
		}
		isWalking = false;
	}

	protected void SetAgentDestination(Vector3 point)
	{
		agent.destination = point;
	}

	protected void AgentDestinationReached()
	{
	}

	public GameObject GetNearesDigSite()
	{
		// A linear scan that returns null when no undug site is listed. Because the comparison is
		// <=, the later of two equally near sites wins.
		GameObject nearestSite = null;
		float nearestDistance = int.MaxValue;
		foreach (GameObject item in inCollider)
		{
			if (!item.GetComponent<cuboExcavar>().Digged)
			{
				float distance = Vector3.Distance(item.transform.position, transform.position);
				if (distance <= nearestDistance)
				{
					nearestDistance = distance;
					nearestSite = item;
				}
			}
		}
		return nearestSite;
	}

	public virtual void SetState(int newState)
	{
		// The state is stored first, and then its entry actions run.
		currentState = newState;
		switch (currentState)
		{
		case GO_DIG:
			digSelected = GetNearesDigSite();
			// With no site found, pointSelected keeps its previous value and the agent heads
			// there.
			if (digSelected)
			{
				pointSelected = digSelected.transform.position;
			}
			if (marker)
			{
				marker.transform.position = pointSelected;
			}
			SetAgentDestination(pointSelected);
			OnRun();
			break;
		case DIGGING:
			if (agent)
			{
				// Setting the destination to its own position stops the agent in place while the
				// animation plays.
				agent.destination = transform.position;
			}
			OnDig();
			StartCoroutine(DigCoroutine());
			break;
		case IDLE:
			motor.NotAnim = true;
			OnDisableAnims();
			if (anim["Idle"])
			{
				anim.CrossFade("Idle", 0.8f);
				anim["Idle"].speed = 2f;
			}
			break;
		case HAMMERING:
			if (agent)
			{
				agent.destination = transform.position;
			}
			OnHammer();
			StartCoroutine(HammerCoroutine());
			break;
		case WALKING:
			if (marker)
			{
				marker.SetActive(true);
			}
			OnRun();
			break;
		}
	}

	protected virtual void OnDisableAnims()
	{
		GameObject.Find("Tools").GetComponent<PlayerTools>().ManageToolAnimation("Digging", false);
		GameObject.Find("Tools").GetComponent<PlayerTools>().ManageToolAnimation("Hammering", false);
	}

	protected virtual IEnumerator HammerCoroutine()
	{
		// The site is captured before waiting. State returns to IDLE before DigResult, whereas
		// DigCoroutine leaves DIGGING in place until DigResult runs.
		cuboExcavar placeToDig = digSelected.GetComponent<cuboExcavar>();
		yield return WaitForAnimation(anim, "Hammering");
		SetState(IDLE);
		DigResult(placeToDig);
	}

	protected virtual IEnumerator DigCoroutine()
	{
		cuboExcavar placeToDig = digSelected.GetComponent<cuboExcavar>();
		// The particle manager is found by the GameObject named in the toolNeeded label, so that
		// text must name an object carrying a ToolsParticleManager.
		placeToDig.RegisterTo(GameObject.Find(GameObject.Find("toolNeeded").transform.GetComponent<Text>().text).GetComponent<ToolsParticleManager>());
		yield return WaitForAnimation(anim, "Digging");
		DigResult(placeToDig);
	}

	protected virtual void DigResult(cuboExcavar placeToDig)
	{
		// Nothing changes unless Dig returns true. A fossil shows the dialog and plays the victory
		// at the same time; otherwise the player goes back to IDLE.
		if (placeToDig.Dig())
		{
			OnDiggedGround(placeToDig);
			digSelected = null;
			if (placeToDig.HasFossil)
			{
				Debug.Log("tiene");
				GameDialogManager.Instance.OnDialogOver += OnDialogOver;
				GameDialogManager.Instance.ShowDialog("str_fm_found_bones", true);
				StartCoroutine(VictoryCoroutine());
			}
			else
			{
				SetState(IDLE);
				Debug.Log("no tiene");
			}
		}
	}

	protected IEnumerator VictoryCoroutine()
	{
		OnVictory();
		yield return WaitForAnimation(anim, "Victory");
		SetState(IDLE);
	}

	/// <summary>
	/// Waits at least one frame, then keeps waiting while anything is playing and animName names a
	/// clip on the component. A clip missing from the component ends the wait after one frame.
	/// </summary>
	protected virtual IEnumerator WaitForAnimation(Animation animation, string animName)
	{
		do
		{
			yield return null;
		}
		while (animation.isPlaying && animation.GetClip(animName));
	}

	public void Dig()
	{
		// Public entry point: the player walks to dig only if an undug site is in range, and
		// otherwise stands idle.
		if (GetNearesDigSite())
		{
			SetState(GO_DIG);
		}
		else
		{
			SetNoPointSelected();
		}
	}

	private void OnDiggedGround(cuboExcavar digSelected)
	{
		if (OnDigged != null)
		{
			// The site leaves inCollider only when OnDigged has a listener.
			inCollider.Remove(digSelected.transform.gameObject);
			OnDigged(digSelected);
		}
	}

	protected virtual void SetAvatarSelected()
	{
		// Any saved name other than Pato selects Nacho. With no saved player, the avatars stay as
		// they are and no event fires.
		if (SaveProgress.PlayerSaved == null)
		{
			return;
		}
		GameObject shownAvatar;
		GameObject hiddenAvatar;
		if (SaveProgress.PlayerSaved.Name == SaveProgress.Player.Pato.ToString())
		{
			shownAvatar = transform.Find("AvatarContainer").Find("Pato").gameObject;
			hiddenAvatar = transform.Find("AvatarContainer").Find("Nacho").gameObject;
			anim = patoAnim;
		}
		else
		{
			shownAvatar = transform.Find("AvatarContainer").Find("Nacho").gameObject;
			hiddenAvatar = transform.Find("AvatarContainer").Find("Pato").gameObject;
			anim = nachoAnim;
		}
		shownAvatar.SetActive(true);
		hiddenAvatar.SetActive(false);
		OnPlayerAvatarChanged();
	}

	public void OnPlayerAvatarChanged()
	{
		if (OnAvatarChanged != null)
		{
			OnAvatarChanged();
		}
	}

	public void OnNPCReached(string name)
	{
		if (AvatarReachedNPC != null)
		{
			AvatarReachedNPC(name);
		}
	}

	public void SetSpeedWater()
	{
		// Keeps the motor, the walk animation speed and the agent at one speed value.
		motor.MaxForwardSpeedMovement = 1.5f;
		currentWalkSpeed = 1.5f;
		if (agent)
		{
			agent.speed = currentWalkSpeed;
		}
	}

	public void SetSpeedGround()
	{
		motor.MaxForwardSpeedMovement = 2f;
		currentWalkSpeed = 2f;
		if (agent)
		{
			agent.speed = currentWalkSpeed;
		}
	}

	public Vector3 PointSelected
	{
		get
		{
			return pointSelected;
		}
		set
		{
			pointSelected = value;
		}
	}

	public Vector3 DirectionSelected
	{
		get
		{
			return directionSelected;
		}
		set
		{
			directionSelected = value;
		}
	}

	public LevelManager LevelManager
	{
		set
		{
			levelManager = value;
		}
	}

	/// <summary>
	/// Returns the live list, so changes made by callers affect which sites count as in range.
	/// </summary>
	public List<GameObject> CanDig => inCollider;

	public GameObject DigSelected => digSelected;

	public bool InWater
	{
		get
		{
			return inWater;
		}
		set
		{
			inWater = value;
		}
	}

	public int CurrentState => currentState;

	public Dictionary<string, string> Inventory => inventory;

	public bool AllowedToDig
	{
		get
		{
			return allowedToDig;
		}
		set
		{
			allowedToDig = value;
		}
	}

	public bool IsWalking => isWalking;

	public FXManager.SFX CurrentWalkSound
	{
		get
		{
			return currentWalkSound;
		}
		set
		{
			currentWalkSound = value;
		}
	}

	public FXManager.SFX WalkSoundScene
	{
		get
		{
			return walkSoundScene;
		}
		set
		{
			walkSoundScene = value;
		}
	}

	public void StopWalking()
	{
		SetNoPointSelected();
		if (agent)
		{
			agent.destination = transform.position;
		}
	}

	/// <summary>
	/// An open gallery freezes input and arrival handling in Update.
	/// </summary>
	public void OnGalleryEvent(bool open)
	{
		active = !open;
	}
}
