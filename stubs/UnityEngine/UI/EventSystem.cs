// Stand-in for UnityEngine.EventSystems: EventSystem (current, IsPointerOverGameObject, RaycastAll),
// PointerEventData and RaycastResult. There is no UI raycaster: the host says which object the pointer
// is over (EngineHost.PointerTarget); it counts as UI when it has a RectTransform, and then a UI raycast
// hits it.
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
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            GameObject target = EngineHost.PointerTarget;
            return target != null && target.transform is RectTransform;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            if (IsPointerOverGameObject(-1))
                raycastResults.Add(new RaycastResult { gameObject = EngineHost.PointerTarget });
        }
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
