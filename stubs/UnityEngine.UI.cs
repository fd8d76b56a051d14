// Stand-in for Unity's UI, TextMeshPro and event system (not the real thing): no drawing; what
// the player would see changing is printed, each line led by the object's name.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        Color _color = Color.white;

        public RectTransform rectTransform => transform as RectTransform;

        public Color color
        {
            get => _color;
            set
            {
                if (_color != value) Player.Show("[" + name + "] colour " + value);
                _color = value;
            }
        }
    }

    public class Text : Graphic
    {
        string _text = "";

        public string text
        {
            get => _text;
            set
            {
                if (_text != value) Player.Show("[" + name + "] " + value);
                _text = value;
            }
        }
    }

    public class Image : Graphic
    {
        Sprite _overrideSprite;

        public Sprite overrideSprite
        {
            get => _overrideSprite;
            set
            {
                if (_overrideSprite != value) Player.Show("[" + name + "] " + value?.name);
                _overrideSprite = value;
            }
        }
    }

    public class Button : Behaviour { }

    public class Toggle : Behaviour
    {
        bool _isOn = true;

        /// <summary>Called when isOn changes, as the scene wires it.</summary>
        public UnityEvent onValueChanged = new UnityEvent();

        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                Player.Show("[" + name + "] " + (value ? "on" : "off"));
                onValueChanged.Invoke();
            }
        }
    }

    public class InputField : Text { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current = new EventSystem();

        /// <summary>Set by the start while the typed input says the pointer is over a panel.</summary>
        public static bool pointerOverPanel;

        public bool IsPointerOverGameObject() => pointerOverPanel;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Text { }

    public class TextMeshProUGUI : TMP_Text { }
}
