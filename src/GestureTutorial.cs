/*
 * Drives an on-screen hand that demonstrates a gesture. It shows one child image from the
 * "_images" container, jumps to the first child of _points and tweens with iTween toward the next
 * child. Each MoveNext starts a single leg. When the leg ends, iTween calls OnWaypointArrive,
 * which raises OnMovementOver so a listener can decide whether to call MoveNext again. Instance
 * exposes the most recently awakened object, and with gestureType NONE each arrival briefly
 * flashes the tap image before returning to the plain one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GestureTutorial : MonoBehaviour {
    
    private static GestureTutorial _instance;
    public static GestureTutorial Instance { get { return _instance; } }

    public delegate void GestureTutorialEvent();
    /// <summary>
    /// Raised at the end of every leg, after the arrival flash for NONE has started.
    /// </summary>
    public event GestureTutorialEvent OnMovementOver;

    [Header("Gesture settings")]
    public Transform _points;
    /// <summary>
    /// Chooses which image ChangeGestureImage shows; the enum order matches the child order under
    /// "_images", with NONE as child 0.
    /// </summary>
    public GestureType gestureType = GestureType.NONE;
    public bool autoStart = false;

    private Transform _transform;
    private Transform _gestures;
    private Transform _currentGesture;

    private Transform _target;
    private Vector2 _initPosition;
    private int _waypointIndex = 0;
    private int _waypointCount = 0;
    private bool _isMoving = false;
    private Image _bg;

    [Header("Movements")]
    [Range(2, 10)]
    public float moveTime = 2f;

    public enum GestureType { NONE, TAP, SWIPE_DOWN, SWIPE_UP, SWIPE_LEFT, SWIPE_RIGHT };
    

    void Awake () {
        _instance = this;

        _transform = this.transform;
        // Saved so StartWaypoints can put the hand back at its starting point before each run.
        _initPosition = new Vector2(_transform.position.x, _transform.position.y);

        // Both children must exist under these names, because the results are used without a
        // check.
        _bg = _transform.Find("_background").GetComponent<Image>();
        _gestures = _transform.Find("_images");

        _target = null;
    }

    void Start () {
        // Plays the GUI Animator move-in animation on the background image.
        GUIAnimSystem.Instance.MoveIn(_bg.transform, true);

        ChangeGestureImage();

        if (autoStart)
        {
            StartWaypoints();
        }
    }

    /// <summary>
    /// Requires _points to have at least one child; with exactly one, the hand jumps there and
    /// MoveNext has no further leg to start.
    /// </summary>
    public void StartWaypoints()
    {
        _transform.position = _initPosition;
        _waypointIndex = 0;
        _waypointCount = _points.childCount;
        _target = GetWaypoint(_waypointIndex);

        if(_target)
        {
            // The first waypoint is a jump, not a tween, so the first animated leg runs from child
            // 0 to child 1.
            _transform.position = _target.position;

            _isMoving = true;
            MoveNext();
        }
    }

    public bool IsMoving ()
    {
        return _isMoving;
    }

    public void MoveNext ()
    {
        // The index advances before the bounds check, so once the last leg has started, further
        // calls do nothing.
        _waypointIndex++;

        if (_waypointIndex < _waypointCount)
        {
            _target = GetWaypoint(_waypointIndex);

            if(_target)
            {
                float desiredX = _target.localPosition.x;
                float desiredY = _target.localPosition.y;

                // The waypoint's localPosition, not its world position, is used as this object's
                // local target ("islocal").
                iTween.MoveTo(gameObject, iTween.Hash(
                    "x", desiredX,
                    "y", desiredY,
                    "time", moveTime,
                    "easeType", "easeInOutQuad",
                    "islocal", true,
                    "loopType", "none",
                    "oncomplete", "OnWaypointArrive",
                    "oncompletetarget", gameObject
                ));
            }
        }
    }

    public void OnWaypointArrive ()
    {
        // Cleared on every arrival, so IsMoving reports false between legs.
        _isMoving = false;

        if(gestureType == GestureType.NONE)
        {
            // Child 1 is the tap image; it shows for 0.7 seconds, then WaitAndResetGesture
            // switches back to child 0.
            ActivateGesture(1);
            ResetGesture();
        }

        if (OnMovementOver != null)
        {
            OnMovementOver();
        }
    }

    void ResetGesture ()
    {
        StartCoroutine("WaitAndResetGesture");
    }

    IEnumerator WaitAndResetGesture ()
    {
        yield return new WaitForSeconds(0.7f);
        ActivateGesture(0);
    }

    public void StopWaypoints()
    {
        // Only clears the flag that IsMoving reports; a tween that has already started keeps
        // running.
        _isMoving = false;
    }

    private Transform GetWaypoint(int index)
    {
        return _points.GetChild(index);
    }


    private void ChangeGestureImage ()
    {
        switch(gestureType)
        {
            case GestureType.NONE:
                ActivateGesture(0);
            break;

            case GestureType.TAP:
                ActivateGesture(1);
            break;

            case GestureType.SWIPE_DOWN:
                ActivateGesture(2);
            break;

            case GestureType.SWIPE_UP:
                ActivateGesture(3);
            break;

            case GestureType.SWIPE_LEFT:
                ActivateGesture(4);
            break;

            case GestureType.SWIPE_RIGHT:
                ActivateGesture(5);
            break;
        }
    }

    /// <summary>
    /// Hides every gesture image, then enables the child at gestureIndex; an index past the last
    /// child leaves all of them hidden and _currentGesture unchanged.
    /// </summary>
    private void ActivateGesture (int gestureIndex)
    {
        ResetGestures();

        int i = 0;
        foreach(Transform g in _gestures)
        {
            if(i == gestureIndex)
            {
                _currentGesture = g;
                _currentGesture.gameObject.SetActive(true);
            }
            i++;
        }
    }

    private void ResetGestures ()
    {
        foreach (Transform g in _gestures)
        {
            g.gameObject.SetActive(false);
        }
    }

    public void JumpTo (Vector2 position)
    {
        _transform.position = position;
    }

    void OnDrawGizmos()
    {
        // Editor aid that draws each waypoint as a red sphere of radius 10.
        foreach (Transform t in _points)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(t.position, 10f);
        }
    }

}
