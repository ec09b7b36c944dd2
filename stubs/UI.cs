// Stand-in for Unity's UI, events, event system and scene manager (UnityEngine.UI,
// UnityEngine.Events, UnityEngine.EventSystems, UnityEngine.SceneManagement), written from how
// src/ and the host in example/ call them. Nothing is drawn: the host reads these values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (var call in calls.ToList()) call(); }

        /// <summary>For Instantiate: listeners on the original's parts move to the clone's.</summary>
        internal UnityEvent CloneFor(Func<object, object> map) {
            var copy = (UnityEvent)MemberwiseClone();
            copy.calls = calls.Select(c => c.Target == null || map(c.Target) == c.Target ? c
                : (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), map(c.Target), c.Method)).ToList();
            return copy;
        }
    }
}

namespace UnityEngine.UI {
    using UnityEngine.Events;

    public class Image : MonoBehaviour {
        float fill = 1f;
        public Sprite sprite;
        public Color color = Color.white;
        public bool raycastTarget = true;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public void SetNativeSize() { }
    }

    public class Text : MonoBehaviour {
        public string text = "";
    }

    public class Selectable : MonoBehaviour {
        public bool interactable = true;
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    /// <summary>The value always stays within minValue..maxValue.</summary>
    public class Slider : Selectable {
        float min, max = 1f, v;
        public float minValue { get => min; set { min = value; this.value = v; } }
        public float maxValue { get => max; set { max = value; this.value = v; } }
        public float value { get => v; set => v = Mathf.Clamp(value, min, max); }
    }

    public class ScrollRect : MonoBehaviour {
        public RectTransform content;
    }
}

namespace UnityEngine {
    public class CanvasGroup : Behaviour {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }
}

namespace UnityEngine.EventSystems {
    public class EventSystem : MonoBehaviour {
        public static EventSystem current;
        public GameObject currentSelectedGameObject { get; private set; }
        public EventSystem() { current = this; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }

    public class PointerEventData {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement {
    public class AsyncOperation { }

    public static class SceneManager {
        /// <summary>At the end of the frame the scene's objects give way to the named scene, made
        /// by the builder the host registered in Engine.scenes.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) {
            Debug.Log("Loading scene " + sceneName);
            Engine.pendingScene = sceneName;
            return new AsyncOperation();
        }
    }
}
