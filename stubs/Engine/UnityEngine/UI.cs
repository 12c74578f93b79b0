// Stand-in for Unity's UI: UnityEvent with persistent (scene-wired) and runtime listeners,
// Graphic, Image, Text, Button, Toggle, Dropdown, layout groups, Canvas and CanvasGroup.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<(Object target, string method, object arg)> persistent = new List<(Object, string, object)>();

        /// <summary>What the scene file holds: a target object, a method name and an optional fixed argument.</summary>
        public void AddPersistentListener(Object target, string method, object arg = null) => persistent.Add((target, method, arg));

        internal UnityEventBase CloneRemapped(Func<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.persistent = persistent.Select(p => (map(p.target), p.method, p.arg)).ToList();
            return copy;
        }

        protected void InvokePersistent(object[] dynamicArgs)
        {
            foreach (var (target, method, arg) in persistent.ToList())
            {
                if (target == null) continue;
                var methods = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == method).ToList();
                var m = methods.FirstOrDefault(x => x.GetParameters().Length == 1 && arg == null && dynamicArgs.Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(dynamicArgs[0]))
                     ?? methods.FirstOrDefault(x => x.GetParameters().Length == 1 && arg != null)
                     ?? methods.FirstOrDefault(x => x.GetParameters().Length == 0);
                if (m == null) throw new MissingMethodException(target.GetType().Name, method);
                var ps = m.GetParameters().Length == 0 ? new object[0] : arg != null ? new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType) } : dynamicArgs;
                try { m.Invoke(target, ps); }
                catch (Exception e) { Runtime.LogException(e); }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction a) => listeners.Add(a);
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (var l in listeners.ToList()) l();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> a) => listeners.Add(a);
        public void Invoke(T0 value)
        {
            InvokePersistent(new object[] { value });
            foreach (var l in listeners.ToList()) l(value);
        }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
    }

    public sealed class CanvasGroup : Component
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public bool m_IsOn;
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged = new DropdownEvent();
        public List<OptionData> options = new List<OptionData>();
        public int m_Value;

        public int value
        {
            get => m_Value;
            set
            {
                int v = Math.Max(0, Math.Min(value, options.Count - 1));
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }

        public void ClearOptions() { options.Clear(); m_Value = 0; }
        public void AddOptions(List<OptionData> list) => options.AddRange(list);
        public void AddOptions(List<string> list) => options.AddRange(list.Select(s => new OptionData(s)));
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public int vertical => top + bottom;
    }

    public class HorizontalOrVerticalLayoutGroup : Behaviour
    {
        public RectOffset padding = new RectOffset();
        public float spacing;
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public static class LayoutRebuilder
    {
        /// <summary>There is no layout to compute: the sizes the scripts set are what is shown.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
