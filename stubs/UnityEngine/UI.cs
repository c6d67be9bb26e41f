// Stand-in for the Unity API (UnityEngine.UI), not the real engine: the widgets' state, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = "";

        internal override void CopyFrom(Component original, Func<Object, Object> remap)
        {
            base.CopyFrom(original, remap);
            text = ((Text)original).text;
        }
    }

    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        /// <summary>
        /// Stored as given in this stub. Unity's Image clamps fillAmount to the range 0 to 1.
        /// </summary>
        public float fillAmount { get; set; } = 1;

        internal override void CopyFrom(Component original, Func<Object, Object> remap)
        {
            base.CopyFrom(original, remap);
            var image = (Image)original;
            sprite = image.sprite;
            color = image.color;
            fillAmount = image.fillAmount;
        }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        internal override void CopyFrom(Component original, Func<Object, Object> remap)
        {
            base.CopyFrom(original, remap);
            onClick.CopyPersistent(((Button)original).onClick, remap);
        }
    }

    public class ToggleGroup : Behaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();

        // Turns off the group's other toggles that are on.
        public void NotifyToggleOn(Toggle toggle)
        {
            toggles.RemoveAll(t => t == null);
            foreach (var other in toggles.ToArray())
                if (other != toggle && other.isOn) other.isOn = false;
        }
    }

    public class Toggle : Behaviour
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;
        ToggleGroup toggleGroup;

        public ToggleGroup group
        {
            get => toggleGroup;
            set
            {
                if ((object)toggleGroup != null) toggleGroup.toggles.Remove(this);
                toggleGroup = value;
                if ((object)value != null) value.toggles.Add(this);
            }
        }

        // A change fires onValueChanged; turning on turns the group's other toggles off first.
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (value && group != null) group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }

        internal override void CopyFrom(Component original, Func<Object, Object> remap)
        {
            base.CopyFrom(original, remap);
            var toggle = (Toggle)original;
            on = toggle.on;
            group = (ToggleGroup)remap(toggle.group);
        }
    }

    public class InputField : Behaviour
    {
        public string text { get; set; } = "";

        internal override void CopyFrom(Component original, Func<Object, Object> remap)
        {
            base.CopyFrom(original, remap);
            text = ((InputField)original).text;
        }
    }

    public class Dropdown : Behaviour
    {
        public class OptionData
        {
            public string text { get; set; }

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public List<OptionData> options { get; set; } = new List<OptionData>();
        /// <summary>
        /// A plain property in this stub: no clamp to the options' range and no value-changed
        /// event, both of which Unity's Dropdown.value setter has.
        /// </summary>
        public int value { get; set; }

        internal override void CopyFrom(Component original, Func<Object, Object> remap)
        {
            base.CopyFrom(original, remap);
            var dropdown = (Dropdown)original;
            options = dropdown.options.Select(o => new OptionData(o.text)).ToList();
            value = dropdown.value;
        }
    }
}
