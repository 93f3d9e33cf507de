/*
 * Keeps a character hammering in a loop: each physics step re-enters HAMMERING if the state has
 * changed, and HammerCoroutine plays "Hammering" at 1.5x speed with a 0.2 s cross-fade, waits for
 * it to end, then sets FREE.
 */
using UnityEngine;
using System.Collections;

public class BotPatoSelectionControl : PlayerControl {
    protected override void Start()
    {
        motor = GetComponent<CharacterMotor>();
    }
    protected override void FixedUpdate()
    {
        if (CurrentState != HAMMERING)
        {
            SetState(HAMMERING);
        }
    }

    protected override IEnumerator HammerCoroutine()
    {
        OnHammer();

        yield return WaitForAnimation(anim, "Hammering");

        // Moving to FREE makes the next FixedUpdate call SetState(HAMMERING) again, so the cycle
        // repeats.
        SetState(FREE);
    }

    protected override void OnHammer()
    {
        //for animation
        if (anim["Hammering"])
        {
            motor.NotAnim = false;
            anim.CrossFade("Hammering", 0.2f);

            anim["Hammering"].speed = 1.5f;

            GameObject.Find("ToolPato").GetComponent<PlayerTools>().ManageToolAnimation("Hammering", true);
        }
    }

    protected override void OnDisableAnims()
    {
        GameObject.Find("ToolPato").GetComponent<PlayerTools>().ManageToolAnimation("Hammering", false);
    }
}
