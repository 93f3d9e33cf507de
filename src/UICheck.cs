/*
 * Decides whether input counts as touching the UI, by raycasting the mouse position through the
 * current EventSystem and by checking active touches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class UICheck
{
    public static bool IsTouchingUI()
    {
        if (IsPointerOverUIObject())
        {
            // The weather text holder under the pointer does not block.
            if (IsPointerOverUIObject("WeatherBackground"))
            {
                return false;//if pointer over weather txt holder, do not block button
            }
            return true;
        }
        // A touch that begins over UI counts, and so does any touch in its Ended phase wherever it
        // is.
        foreach (Touch touch in Input.touches)
        {
            int fingerId = touch.fingerId;
            if (touch.phase == TouchPhase.Began && EventSystem.current.IsPointerOverGameObject(fingerId))
            {
                return true;
            }
            if (touch.phase == TouchPhase.Ended)
            {
                return true;
            }
        }
        return false;
    }

    private static bool IsPointerOverUIObject(string name = null)
    {
        PointerEventData current = new PointerEventData(EventSystem.current);
        current.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> list = new List<RaycastResult>();
        EventSystem.current.RaycastAll(current, list);
        return list.Count > 0 && (name == null || list[0].gameObject.name == name);
    }
}
