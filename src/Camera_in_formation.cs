/*
 * Moves the camera each frame after a follow target, at first the object named "Player".
 * FOLLOW_FREE holds a fixed offset above and behind it, FOLLOW_X copies only its x, and STATIC or
 * any other state leaves the camera where it is.
 */
using UnityEngine;

public class Camera_in_formation : MonoBehaviour {

    float yOffset = 4.0f;
    float zOffset = 4.5f;

    public const int FOLLOW_FREE = 0;
    public const int STATIC = 1;
    public const int FOLLOW_X = 2;

    bool arrived = false;
    
    private int currentState;

    private PlayerControl player;

    private Transform followTarget;

    void Start () 
    {
        player = GameObject.Find("Player").GetComponent<PlayerControl>();

        SetState(FOLLOW_FREE);

		SetFollowTarget(player.transform);
    }
	void Update () 
    {
        if (currentState == FOLLOW_FREE)
        {
					// A target at (2, 0, 10) puts the camera at (2, 4, 5.5).
					transform.position = new Vector3(followTarget.position.x,
							followTarget.position.y + yOffset, followTarget.position.z - zOffset);
        }
        else if (currentState == FOLLOW_X)
        {
            transform.position = new Vector3(followTarget.position.x,
                transform.position.y, transform.position.z);
            arrived = false;
        }
	}

    public void SetState(int newState)
    {
        currentState = newState;
    }

		public void SetFollowTarget(Transform obj)
		{
			followTarget = obj;
		}
}
