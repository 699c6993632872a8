// Substituto do motor Unity: os componentes de interface (UnityEngine.UI) e os eventos (UnityEngine.Events).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected List<Delegate> ouvintes = new List<Delegate>();

        public void RemoveAllListeners()
        {
            ouvintes.Clear();
        }

        internal UnityEventBase Copia()
        {
            UnityEventBase copia = (UnityEventBase)MemberwiseClone();
            copia.ouvintes = new List<Delegate>(ouvintes);
            return copia;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            ouvintes.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction ouvinte in ouvintes.ToArray())
                ouvinte();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            ouvintes.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> ouvinte in ouvintes.ToArray())
                ouvinte(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Concrete and derived straight from MonoBehaviour here, unlike Unity's Graphic, which is
    /// abstract and draws into a canvas; this one only holds a color.
    /// </summary>
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public FontStyle fontStyle;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string _text = string.Empty;

        public Graphic placeholder;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();

        /// <summary>Trocar o texto dispara onValueChanged.</summary>
        public string text
        {
            get { return _text; }
            set
            {
                if (_text == value)
                    return;
                _text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }

    /// <summary>
    /// Empty in this stub, so nothing scales the canvas, unlike Unity's CanvasScaler, which sets
    /// the canvas scale factor from the screen.
    /// </summary>
    public class CanvasScaler : MonoBehaviour
    {
    }
}
