// Stand-in for UnityEngine.EventSystems: EventSystem (current, IsPointerOverGameObject, RaycastAll),
// BaseEventData, PointerEventData and RaycastResult. There is no UI raycaster: the host says which object
// the pointer is over (EngineHost.PointerTarget); it counts as UI when it has a RectTransform, and then
// it and its UI parents are what a UI raycast hits.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static EventSystem active;

        // The scene's EventSystem, or one made when the scene has none.
        public static EventSystem current
        {
            get
            {
                if (active == null)
                    active = FindObjectOfType<EventSystem>();
                if (active == null)
                    active = new GameObject("EventSystem").AddComponent<EventSystem>();
                return active;
            }
            set { active = value; }
        }

        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }

        public bool IsPointerOverGameObject(int pointerId)
        {
            GameObject target = EngineHost.PointerTarget;
            return target != null && target.transform is RectTransform;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            if (!IsPointerOverGameObject())
                return;
            for (Transform t = EngineHost.PointerTarget.transform; t is RectTransform; t = t.parent)
                raycastResults.Add(new RaycastResult { gameObject = t.gameObject });
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
