/*
 * Rotates the assigned toRotate object by mouse drag and lets it keep spinning with decaying speed
 * after release; nothing happens while toRotate is null.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;
using UnityEngine.EventSystems;

public class RotationManager : MonoBehaviour
{
    public GameObject toRotate;

    private Vector3 firstTouchPosition;
    private Vector3 lastTouchPosition;
    private bool touching;

    private float firstTouchTime;


    public Camera cam;
    Vector3 vel;

    Vector3 lastDirection;
    float rotationForce = 80;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (toRotate != null) {
            if (Input.GetMouseButtonDown(0))
            {
                firstTouchTime = Time.time;

                firstTouchPosition = Input.mousePosition;
                lastTouchPosition = Input.mousePosition;
                // Both points are equal here, so a new press zeroes the carried spin.
                lastDirection = firstTouchPosition - lastTouchPosition;

                touching = true;
            }


            if (Input.GetMouseButtonUp(0))
            {
                touching = false;
            }


            if (Input.GetMouseButton(0) && touching)
            {
                lastTouchPosition = Input.mousePosition;

                // Drags shorter than 50 pixels from the press point do not rotate.
                if ((firstTouchPosition != lastTouchPosition) && Vector2.Distance(firstTouchPosition, lastTouchPosition) >= 50)
                {
                    Vector2 direction = lastTouchPosition - firstTouchPosition;
                    lastDirection = direction;
                    // Normalised, so a drag always turns at 80 degrees per second whatever its
                    // length; the axis (y, -x) is perpendicular to the drag.
                    lastDirection = Vector3.Normalize(lastDirection);

                    Debug.Log(lastDirection.magnitude);

                    toRotate.transform.Rotate(new Vector3(lastDirection.y, lastDirection.x * -1, 0), lastDirection.magnitude * rotationForce * Time.deltaTime, Space.World);
                }
            }


            // A magnitude is never negative, so after release this runs every frame and shrinks
            // the speed by 5% per frame: after 20 frames the factor is about 0.36, or about 29
            // degrees per second.
            if (touching == false && lastDirection.magnitude >= 0)
            {
                lastDirection *= 0.95f;
                toRotate.transform.Rotate(new Vector3(lastDirection.y, lastDirection.x * -1, 0), lastDirection.magnitude * rotationForce * Time.deltaTime, Space.World);
            }
        }
        
    }
}
