// Builds scene objects the way the scene and prefab files would hold them: a script's serialized
// fields are wired to children of the right kind, shared screens are found by type, and prefabs
// are templates that live outside the scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WhiteCat.Tween;

public static class Build
{
    static readonly Dictionary<Type, Component> shared = new Dictionary<Type, Component>();
    static readonly List<Component> pending = new List<Component>();

    public static void Reset() { shared.Clear(); pending.Clear(); }

    public static GameObject Go(string name, Transform parent = null)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    public static T Add<T>(string name, Transform parent) where T : Component => Go(name, parent).AddComponent<T>();

    public static TextMeshProUGUI Label(string name, Transform parent, string text = "")
    {
        var t = Add<TextMeshProUGUI>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>An input field with its text component two levels down, as TextMesh Pro builds it.</summary>
    public static TMP_InputField Input(string name, Transform parent)
    {
        var input = Add<TMP_InputField>(name, parent);
        input.textComponent = Label("Text", Go("Text Area", input.transform).transform);
        return input;
    }

    /// <summary>A panel that a tween shows and hides; it starts hidden unless said otherwise.</summary>
    public static Tweener Panel(GameObject g, bool shown = false)
    {
        g.AddComponent<CanvasGroup>().alpha = shown ? 1 : 0;
        var t = g.AddComponent<Tweener>();
        t.shown = shown;
        return t;
    }

    /// <summary>A script on its own object; its fields are wired when the scene is finished.</summary>
    public static T Script<T>(string name, Transform parent, bool share = true) where T : Component
    {
        var c = Add<T>(name, parent);
        if (share && !shared.ContainsKey(typeof(T))) shared[typeof(T)] = c;
        pending.Add(c);
        return c;
    }

    /// <summary>A screen: a script on a panel that its own tween shows and hides.</summary>
    public static T Screen<T>(string name, Transform parent, bool shown = false) where T : Component
    {
        var c = Script<T>(name, parent);
        Panel(c.gameObject, shown);
        return c;
    }

    /// <summary>A prefab: a template outside the scene, with its script wired.</summary>
    public static T Prefab<T>(string name, Action<T> extra = null) where T : Component =>
        Runtime.Template(() =>
        {
            var c = new GameObject(name).AddComponent<T>();
            Wire(c);
            extra?.Invoke(c);
            return c;
        });

    public static T Shared<T>() where T : Component => (T)shared[typeof(T)];

    public static void WireAll()
    {
        foreach (var c in pending.ToList()) Wire(c);
        pending.Clear();
    }

    static IEnumerable<FieldInfo> Fields(Type t)
    {
        for (; t != null && t.Assembly != typeof(Runtime).Assembly; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) yield return f;
    }

    /// <summary>Gives every field still unset a child of its kind; prefab and array fields are set by the scene.</summary>
    public static void Wire(Component c)
    {
        foreach (var f in Fields(c.GetType()))
        {
            if (f.GetValue(c) is object v && !(v is UnityEngine.Object o && o == null)) continue;
            var parent = c.transform;
            var t = f.FieldType;
            object value = null;
            if (t == typeof(TextMeshProUGUI) || t == typeof(TMP_Text))
                value = f.Name.Contains("Input") ? (object)Input(f.Name, parent).textComponent : Label(f.Name, parent);
            else if (t == typeof(TMP_InputField)) value = Input(f.Name, parent);
            else if (t == typeof(Tweener)) value = f.Name == "tweener" ? c.GetComponent<Tweener>() ?? Panel(c.gameObject) : Panel(Go(f.Name, parent));
            else if (t == typeof(GameObject)) value = f.Name.ToLower().Contains("prefab") ? null : Go(f.Name, parent);
            else if (t == typeof(RectTransform)) value = Go(f.Name, parent).transform;
            else if (typeof(MonoBehaviour).IsAssignableFrom(t) && t.Assembly != typeof(Runtime).Assembly)
                value = shared.TryGetValue(t, out var s) ? s : null;
            else if (typeof(Component).IsAssignableFrom(t)) value = Go(f.Name, parent).AddComponent(t);
            if (value != null) f.SetValue(c, value);
        }
    }
}
