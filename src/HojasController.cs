/*
 * Base class for page-swipe sources. OnSwipedPage clears MessageReceived and then raises
 * SwipedPage, so the first listener that sets the flag claims the swipe and later listeners find
 * it taken. With no listener the call does nothing.
 */
using UnityEngine;

public class HojasController : MonoBehaviour
{
    public delegate void OnSwipeHojaEventHandler(HojasController h, string direction);
    public OnSwipeHojaEventHandler SwipedPage;

    private Touch initialTouch = new Touch();
    private float distance = 0f;
    private bool hasSwiped = false;
    private bool messageReceived = false;

    public virtual void LateUpdate ()
    {
    }

    public virtual void OnSwipedPage(string direction)
    {
        if (SwipedPage != null)
        {
            messageReceived = false;
            SwipedPage(this, direction);
        }
    }

    public bool MessageReceived
    {
        get
        {
            return messageReceived;
        }
        set
        {
            messageReceived = value;
        }
    }
}
