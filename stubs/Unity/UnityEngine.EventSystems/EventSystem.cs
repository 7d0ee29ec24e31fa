// Stand-in for UnityEngine.EventSystems: the EventSystem with its selection, pointer events and the graphic raycast
// that decides where a click lands.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem; }
        internal EventSystem currentInputModule;
        public GameObject selectedObject => currentInputModule ? currentInputModule.currentSelectedGameObject : null;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public InputButton button { get; set; }
        /// <summary>Screen position in pixels, origin bottom-left.</summary>
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        /// <summary>
        /// Always null here, whereas Unity gives the camera of the press raycast, which is null
        /// only for a screen-space-overlay canvas.
        /// </summary>
        public Camera pressEventCamera => null;
        public int clickCount { get; set; } = 1;
        public GameObject pointerPress { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }
        private bool _selecting;

        protected virtual void OnEnable() { if (current == null) current = this; }
        protected virtual void OnDisable() { if (current == this) current = null; }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));
        public void SetSelectedGameObject(GameObject selected, BaseEventData data)
        {
            // A nested call made while a selection change is running returns silently here;
            // Unity's EventSystem also returns but logs an error first.
            if (_selecting || selected == currentSelectedGameObject) return;
            _selecting = true;
            try
            {
                if (currentSelectedGameObject) Send<IDeselectHandler>(currentSelectedGameObject, h => h.OnDeselect(data));
                currentSelectedGameObject = selected;
                if (selected) Send<ISelectHandler>(selected, h => h.OnSelect(data));
            }
            finally { _selecting = false; }
        }

        private static void Send<T>(GameObject target, System.Action<T> call)
        {
            foreach (var component in target.GetComponents<T>())
                if (component is not Behaviour b || b.isActiveAndEnabled) call(component);
        }

        /// <summary>The nearest object from target upwards with an active handler of T, as ExecuteEvents finds it.</summary>
        internal static GameObject HandlerFor<T>(GameObject target)
        {
            for (var t = target ? target.transform : null; t != null; t = t.parent)
                if (t.gameObject.GetComponents<T>().Any(c => c is not Behaviour b || b.isActiveAndEnabled)) return t.gameObject;
            return null;
        }

        /// <summary>
        /// The topmost raycast-target graphic at the point: on active canvases with a GraphicRaycaster, higher sorting
        /// order first, then later in the hierarchy; points clipped by a RectMask2D do not hit.
        /// </summary>
        internal static Graphic Raycast(Vector2 point)
        {
            var order = 0; var hits = new List<(int sorting, int order, Graphic graphic)>();
            foreach (var go in Scene.All())
            {
                order++;
                // Only the Graphic on the object itself is tested; a CanvasGroup with
                // blocksRaycasts off is not checked here, though Unity's GraphicRaycaster skips
                // graphics under one.
                if (!go.activeInHierarchy || go.GetComponent<Graphic>() is not Graphic g || !g.raycastTarget || !g.isActiveAndEnabled) continue;
                var canvas = g.canvas;
                if (canvas == null || canvas.GetComponent<GraphicRaycaster>() is not GraphicRaycaster r || !r.isActiveAndEnabled) continue;
                if (!g.rectTransform.WorldRect().Contains(point) || Clipped(g.transform, point)) continue;
                hits.Add((canvas.effectiveSortingOrder, order, g));
            }
            return hits.OrderByDescending(h => h.sorting).ThenByDescending(h => h.order).Select(h => h.graphic).FirstOrDefault();
        }

        internal static bool Clipped(Transform t, Vector2 point)
        {
            for (; t != null; t = t.parent)
                if (t.GetComponent<RectMask2D>() is RectMask2D mask && mask.isActiveAndEnabled && !((RectTransform)mask.transform).WorldRect().Contains(point)) return true;
            return false;
        }

        /// <summary>A press and release at the point: selection as Unity's input module changes it, then the click.</summary>
        internal static void Click(Vector2 point, PointerEventData.InputButton button)
        {
            var system = current;
            if (!system || !system.isActiveAndEnabled) return;
            var hit = Raycast(point)?.gameObject;
            var data = new PointerEventData(system) { button = button, position = point, pressPosition = point };
            if (HandlerFor<ISelectHandler>(hit) != system.currentSelectedGameObject) system.SetSelectedGameObject(null, data);
            if (HandlerFor<IPointerDownHandler>(hit) is GameObject down) { data.pointerPress = down; Send<IPointerDownHandler>(down, h => h.OnPointerDown(data)); }
            if (HandlerFor<IPointerClickHandler>(hit) is GameObject click) Send<IPointerClickHandler>(click, h => h.OnPointerClick(data));
        }
    }
}
