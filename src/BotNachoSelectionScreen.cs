/*
 * Keeps a character digging in a loop: each physics step re-enters DIGGING if the state has
 * changed, and DigCoroutine plays "Digging" at 1.5x speed with a 0.2 s cross-fade, waits for it to
 * end, then sets IDLE.
 */
using UnityEngine;
using System.Collections;

public class BotNachoSelectionScreen : PlayerControl {

    Coroutine animcoroutine;


    protected override void Start()
    {
        motor = GetComponent<CharacterMotor>();
    }
	protected override void FixedUpdate ()
    {
		if (CurrentState != DIGGING)
        {
            SetState(DIGGING);
        }
	}

    protected override IEnumerator DigCoroutine()
    {
        OnDig();

        yield return WaitForAnimation(anim, "Digging");

        // Dropping to IDLE makes the next FixedUpdate call SetState(DIGGING) again, so the cycle
        // repeats.
        SetState(IDLE);
    }

    protected override void OnDig()
    {
        //for animation
        if (anim["Digging"])
        {
            motor.NotAnim = false;
            anim.CrossFade("Digging", 0.2f);

            anim["Digging"].speed = 1.5f;

            GameObject.Find("ToolNacho").GetComponent<PlayerTools>().ManageToolAnimation("Digging", true);
        }
    }

    protected override void OnDisableAnims()
    {
        GameObject.Find("ToolNacho").GetComponent<PlayerTools>().ManageToolAnimation("Digging", false);
    }
}
