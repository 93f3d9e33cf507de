/*
 * Moves a character along inputMoveDirection at MaxForwardSpeedMovement units a second. The
 * controls clear NotAnim while a dig, hammer or victory animation plays, and the motor holds
 * the character still until it is set again.
 */
using UnityEngine;

public class CharacterMotor : MonoBehaviour
{
    public bool NotAnim = true;
    public Vector3 inputMoveDirection = Vector3.zero;
    public float MaxForwardSpeedMovement = 2f;

    void Update()
    {
        if (NotAnim)
        {
            transform.position += inputMoveDirection * MaxForwardSpeedMovement * Time.deltaTime;
        }
    }
}
