// Stand-in for Unity's UnityEngine.Events and UnityEngine.EventSystems: not Unity, only what the game's scripts call.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // Nothing clicks or invokes an event (the Launcher calls the game's handlers directly), so listeners are not kept.
    public class UnityEvent
    {
        public void AddListener(UnityAction call) { }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => enabled && gameObject.activeInHierarchy;
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem active;

        // The scene's event system; every UI scene has one, so a scene without it gets one.
        public static EventSystem current
        {
            get
            {
                if (active == null)
                    active = FindObjectOfType<EventSystem>() ?? new GameObject("EventSystem").AddComponent<EventSystem>();
                return active;
            }
        }

        // Screen-space UI: an active graphic is under the pointer when its rect, placed at its position in pixels, holds the point.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var graphic in FindObjectsOfType<UnityEngine.UI.Graphic>())
            {
                var point = eventData.position - (Vector2)graphic.transform.position;
                if (graphic.IsActive() && graphic.transform is RectTransform t && point.x >= t.rect.x && point.y >= t.rect.y
                    && point.x <= t.rect.x + t.rect.width && point.y <= t.rect.y + t.rect.height)
                    raycastResults.Add(new RaycastResult { gameObject = graphic.gameObject });
            }
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
