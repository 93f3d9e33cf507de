using System.Collections;
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public enum CameraStates
    {
        Normal,
        FollowingPlayer,
        Reseting
    }

    private enum ZoomType
    {
        In,
        Out
    }

    public Transform target; // This transform will be the center of rotation for the camera and can be set in the editor.

    private ZoomType zoomType;
    private float speed = 80.0f; // The speed at which the camera orbits each axis.
    private Camera mainCamera; // The game camera we are manipulating. Here we cache the camera component for performance reasons later.

    private CameraStates currentState;
    private Vector3 mainPosition;
    private Quaternion mainRotation;

    private float newFoV = 15.0f;
    private float initFoV;

    private Quaternion rotationStart;
    private float rotationPercent;

    private Transform _currentTarget;
    private bool _lookAtOnce;
    private bool _reseting;
    private bool _moving;

    public bool IsReseting
    {
	get { return _reseting; }
    }


    // Use this for initialization
    void Start()
    {
        currentState = CameraStates.Normal;
        mainCamera = GetComponent<Camera>();
        initFoV = mainCamera.fieldOfView;
        mainPosition = transform.position; // We want our camera positioned at an angle for our game, so we want to store the initial position.
        mainRotation = transform.rotation;
        _currentTarget = target;

        rotationStart = new Quaternion();
    }

    // Update is called once per frame
    void Update()
    {
        if(currentState == CameraStates.Normal)
        {
            //Normal behavior
            return;
        }

        if (_reseting)
            return;

        switch (currentState)
        {
            case CameraStates.FollowingPlayer:
                FollowPlayer();
                break;

            case CameraStates.Reseting:
                ResetPosition();
                break;
        }
    }

    public void ChangeTarget(Transform newTarget)
    {
        _currentTarget = newTarget;
    }

    public void ResetTarget()
    {
        _currentTarget = target;
    }

    private void FollowPlayer()
    {
        Zoom();

        // Keep rotating only toward the player character
        if (_currentTarget.gameObject.tag == "Player")
        {
            Quaternion targetRotation = Quaternion.LookRotation(_currentTarget.position - transform.position, transform.up);

            if (rotationPercent < 1)
            {
                rotationPercent += Time.deltaTime;
                if (rotationPercent < 1)
                {
                    targetRotation = Quaternion.Slerp(rotationStart, targetRotation, rotationPercent);
                }
            }

            transform.rotation = targetRotation;
        }
        else
        {
            if (!_lookAtOnce)
            {
                _lookAtOnce = true;
                transform.LookAt(_currentTarget);
            }
        }
    }

    private void Zoom()
    {
        float nextFoV;
        if (zoomType == ZoomType.Out)
            nextFoV = newFoV;
        else
            nextFoV = initFoV;

        mainCamera.fieldOfView = Mathf.Lerp(mainCamera.fieldOfView, nextFoV, 1 / speed);
    }

    public void ResetPosition()
    {
        ResetTarget();
        currentState = CameraStates.Reseting;
        _lookAtOnce = false;

        // Camera zoom
        mainCamera.fieldOfView = Mathf.Lerp(mainCamera.fieldOfView, initFoV, 1 / speed);

        // Camera position
        transform.position = Vector3.Lerp(transform.position, mainPosition, 1 / speed);
        transform.rotation = Quaternion.Slerp(transform.rotation, mainRotation, 1 / speed);
    }

    private IEnumerator ResetState()
    {
        yield return new WaitForSeconds(3f);
        _reseting = false;
        currentState = CameraStates.Normal;
    }

    public void SetState(CameraStates state)
    {
        if (_reseting)
            return;
        currentState = state;
        //Set the zoom in or out
        if (currentState == CameraStates.Normal)
            zoomType = ZoomType.In;
        else
        {
            zoomType = ZoomType.Out;
            // The smooth turn starts again from where the camera looks now
            rotationStart = transform.rotation;
            rotationPercent = 0;
        }
    }
}
