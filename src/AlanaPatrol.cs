/*
 * dra_alana's walk. On PATROL the NavMeshAgent takes her from one patrol point to the next, round
 * and round; StopWalking halts her where she stands and leaves her IDLE, as when she is talked to
 * or starts clapping. StopWalking sets the state itself, because SetState(IDLE) calls it.
 */
using UnityEngine;
using UnityEngine.AI;

public class AlanaPatrol : MonoBehaviour
{
    public const int IDLE = 0;
    public const int PATROL = 1;

    public Transform[] patrolPoints = new Transform[0];

    protected int currentState = IDLE;
    protected Animation anim;
    protected NavMeshAgent agent;
    private Dialogable character;
    private int nextPoint;

    protected virtual void Start()
    {
        anim = GetComponent<Animation>();
        agent = GetComponent<NavMeshAgent>();
        character = GetComponent<Dialogable>();
        SetState(PATROL);
    }

    public virtual void SetState(int state)
    {
        currentState = state;
        if (currentState == IDLE)
        {
            StopWalking();
        }
        else if (currentState == PATROL && anim["Walk"])
        {
            anim.CrossFade("Walk", 0.2f);
        }
    }

    public void StopWalking()
    {
        currentState = IDLE;
        agent.destination = transform.position;
        if (anim["Idle"])
        {
            anim.CrossFade("Idle", 0.5f);
        }
    }

    protected virtual void Update()
    {
        if (currentState != PATROL)
        {
            return;
        }

        if (character != null && character.clapping)
        {
            StopWalking();
        }
        else if (patrolPoints.Length > 0 && agent.remainingDistance <= agent.stoppingDistance)
        {
            agent.destination = patrolPoints[nextPoint].position;
            nextPoint = (nextPoint + 1) % patrolPoints.Length;
        }
    }
}
