// Stand-in for the engine's UI package (UnityEngine.UI): components that hold their values; nothing is drawn.
// Their state sits in serialized fields, so Instantiate copies it as the engine copies a prefab.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>Base of the UI components that have a colour and sit on a RectTransform.</summary>
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        // The engine gives every UI object a RectTransform; an object made with a plain Transform gets it here.
        public RectTransform rectTransform
        {
            get
            {
                RectTransform rt = transform as RectTransform;
                return rt != null ? rt : gameObject.AddComponent<RectTransform>();
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
    }

    /// <summary>The legacy text component: holds its string and size.</summary>
    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";
        public int fontSize = 14;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    /// <summary>A value kept between minValue and maxValue; onValueChanged runs when the value changes.</summary>
    public class Slider : MonoBehaviour
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue = 0f;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value = 0f;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();
        public RectTransform fillRect;

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        // A new range clamps the value again, as the engine's slider does.
        public float minValue
        {
            get { return m_MinValue; }
            set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value); } }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value); } }
        }

        public float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            m_OnValueChanged.Invoke(newValue);
        }
    }

    /// <summary>A button: onClick runs its listeners when the button is pressed (here: when the game invokes it).</summary>
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }
    }
}
