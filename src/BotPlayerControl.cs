/*
 * Makes a helper bot follow the object tagged Player with a NavMeshAgent while it is active,
 * switching between Idle and Run by how far the agent still has to go. Start hooks into the
 * player's touch, avatar-change and bot-touch events, so it must run before those events fire.
 * Random points are picked in screen space near the player and cast onto walkable ground, with
 * Vector3.zero in pointSelected meaning no point. Touching the player or an NPC clears that point
 * and stops the pending move coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class BotPlayerControl : PlayerControl
{
    protected PlayerControl thePlayer;
    /// <summary>
    /// Holds the running point-selection coroutine so a collision or a failed search can stop it;
    /// null means none is pending.
    /// </summary>
    protected Coroutine moveRoutine = null;
    private Vector3 lastPosTouched;

    public Transform target;

    //Radio en el que puede aparecer un punto aleatorio entre "playerMinDistanceRadius" y "playerMaxDistanceRadius".
    private float playerMaxDistanceRadius = 200f;
    /// <summary>
    /// Both radii are screen pixels, added to the player's screen position.
    /// </summary>
    private float playerMinDistanceRadius = 100f;

    protected override void Start()
    {
        // Start expects objects named "Main Camera" and "Player", while target is set only when an
        // object tagged Player exists.
        motor = GetComponent<CharacterMotor>();
        agent = GetComponent<NavMeshAgent>();

        if (GameObject.FindWithTag("Player"))
        {
            target = GameObject.FindWithTag("Player").transform;
        }
        camera = GameObject.Find("Main Camera").GetComponent<Camera_in_formation>();
        thePlayer = GameObject.Find("Player").GetComponent<PlayerControl>();
        thePlayer.TouchedOrMouseDown += OnTouchedOrMouseDown;
        thePlayer.OnAvatarChanged += SetAvatarSelected;
        thePlayer.BotTouched += OnPlayerTouchedBot;
        SetAvatarSelected();
        active = true;
        SetState(IDLE);
    }

    // Update is called once per frame
    protected override void Update()
    {
        if (active)
        {
            // The destination is refreshed every frame so the bot keeps chasing a moving player.
            agent.SetDestination(target.position);
            // The state is set only when it changes, so SetState is not called again on every
            // frame.
            if (agent.remainingDistance < agent.stoppingDistance)
            {
                if (currentState != IDLE)
                {
                    SetState(IDLE);
                }
            }
            else if (currentState != WALKING)
            {
                SetState(WALKING);
            }
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        // A running bot with no point, for example after a collision cleared it, drops back to
        // Idle and forgets its coroutine; while it follows the player, Update sets its state.
        if (!active && pointSelected == Vector3.zero && CurrentState == WALKING)
        {
            SetState(IDLE);
            moveRoutine = null;
        }
    }

    protected override void OnTriggerEnter(Collider other)
    {
        //Cuando choque con Player o NPC detiene el coroutine de movimiento y setea pointSelected = Vector3.zero
        if (other.tag == "Player" || other.tag == "NPC")
        {
            // Clearing the point also zeroes the motor's input, so the motor gets no movement
            // direction.
            SetNoPointSelected();

            if (moveRoutine != null)
            {
                StopCoroutine(moveRoutine);
                moveRoutine = null;
            }
            Debug.Log("stop");
        }
    }


    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
        }
    }

    protected virtual IEnumerator SelectPointCoroutine(float minsecs, float maxsecs)
    {
        // After a random wait between minsecs and maxsecs, the point is picked; if the pick fails,
        // SetRandomPoint stops this routine.
        yield return new WaitForSeconds(Random.Range(minsecs, maxsecs));

        SetRandomPoint();
    }


    private void SetRandomPoint()
    {
        // Up to ten tries, ending early once a point is found; a hit exactly at the origin would
        // count as no point.
        for (int q = 0; pointSelected == Vector3.zero && q < 10; ++q)
        {
            Vector3 diff = transform.position - thePlayer.transform.position;

            // The signs push the point toward the side of the player the bot is already on.
            float signX = diff.x > 0 ? 1 : -1;
            float signY = diff.z > 0 ? 1 : -1;

            int layerMask = LayerMask.GetMask("walkable_area");
            // Walkable ground within 2 units straight ahead flips both signs.
            if (Physics.Raycast(transform.position, transform.forward, 2f, layerMask))
            {
                signX *= -1;
                signY *= -1;
            }

            // Example: player at screen (500, 300) with signs +1 and -1 gives x in 600 to 700 and
            // y in 100 to 200.
            float x = Camera.main.WorldToScreenPoint(thePlayer.transform.position).x + Random.Range(playerMinDistanceRadius * signX, playerMaxDistanceRadius * signX);
            float y = Camera.main.WorldToScreenPoint(thePlayer.transform.position).y + Random.Range(playerMinDistanceRadius * signY, playerMaxDistanceRadius * signY);
            Vector2 randomPoint = new Vector2(x, y);

            Ray ray = Camera.main.ScreenPointToRay(randomPoint);

            RaycastHit hit;

            int layerMask2 = LayerMask.GetMask("walkable_area");
            // The camera ray must hit walkable_area within 100 units, and the hit object must
            // carry correctTag.
            if (Physics.Raycast(ray, out hit, 100f, layerMask2) && hit.transform.tag == correctTag)
            {
                SetState(WALKING);
                pointSelected = hit.point;
                break;
            }
        }

        // If all tries fail, the move coroutine is stopped and its reference cleared.
        if (pointSelected == Vector3.zero && moveRoutine != null)
        {
            StopCoroutine(moveRoutine);
            moveRoutine = null;
        }
    }

    private int RandomAxisDirection()
    {
        int val = Random.Range(0, 2);
        if (val == 0)
        {
            return -1;
        }
        return 1;
    }

    protected override void SetNoPointSelected(){
        pointSelected = Vector3.zero;
        motor.inputMoveDirection = pointSelected;
    }

    protected override void SetAvatarSelected()
    {
        if (SaveProgress.PlayerSaved != null)
        {
            GameObject shownAvatar;
            GameObject hiddenAvatar;
            // A saved Pato shows the Nacho model and sets anim to nachoAnim; any other saved name
            // shows Pato and uses patoAnim. A null save leaves the avatars and anim unchanged.
            if (SaveProgress.PlayerSaved.Name == SaveProgress.Player.Pato.ToString())
            {
                shownAvatar = transform.Find("AvatarContainer").Find("Nacho").gameObject;
                hiddenAvatar = transform.Find("AvatarContainer").Find("Pato").gameObject;
                anim = nachoAnim;
            }
            else
            {
                shownAvatar = transform.Find("AvatarContainer").Find("Pato").gameObject;
                hiddenAvatar = transform.Find("AvatarContainer").Find("Nacho").gameObject;
                anim = patoAnim;
            }
            shownAvatar.SetActive(true);
            hiddenAvatar.SetActive(false);
        }

    }

    protected void OnTouchedOrMouseDown() {
        lastPosTouched = Input.mousePosition;
    }

    protected override void OnVictory()
    {
        // Runs only when a Victory state exists, cross-fading into it over half a second at normal
        // speed.
        if (anim["Victory"])
        {
            motor.NotAnim = false;
            anim.CrossFade("Victory", 0.5f);
            anim["Victory"].speed = 1.0f;
        }
    }

    public void OnPlayerTouchedBot() {
        if (active)
        {
        }
    }

    public void SetWalk(bool walk)
    {
        // Passing false halts the steering in Update and leaves the state as it was last set.
        active = walk;
    }

    protected override void OnDisableAnims()
    {

    }

}
