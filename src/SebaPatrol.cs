/*
 * A patrol variant for seba that plays its own Idle and WalkSeba clips at double speed. While idle
 * and not paused, it lifts itself 0.25 units every frame and resets the agent's destination to its
 * current position.
 */
using UnityEngine;

public class SebaPatrol : AlanaPatrol
{
    public override void SetState(int state)
    {
        currentState = state;
        if (currentState == IDLE)
        {
            StopWalking();
            // The clip is played only if the Animation component has a state with that name.
            if (anim["Idle"])
            {
                anim.CrossFade("Idle", 0.5f);
                anim["Idle"].speed = 2f;
            }
        }
        else if (currentState == PATROL && anim["WalkSeba"])
        {
            anim.CrossFade("WalkSeba", 0.2f);
            anim["WalkSeba"].speed = 2f;
        }
    }

    protected override void Update()
    {
        base.Update();
        if (currentState == IDLE && Time.timeScale > 0)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y + 0.25f, transform.position.z);
            agent.destination = transform.position;
        }
    }
}
