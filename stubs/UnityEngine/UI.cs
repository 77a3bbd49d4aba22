// Stand-in for UnityEngine.UI: Image, Text, Button, ScrollRect. Drawing is not rebuilt; they keep
// their state, and a click on a button invokes onClick when it is interactable.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public bool preserveAspect;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Image image;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition = 1;
    }
}
