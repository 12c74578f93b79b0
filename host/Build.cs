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
    /// <summary>Overlays drawn over what comes before them under the same parent: they catch its taps while shown.</summary>
    public static readonly List<GameObject> Overlays = new List<GameObject>();
    /// <summary>Buttons that lie on another object than their handler's script, by "Type.method".</summary>
    public static readonly Dictionary<string, GameObject> Buttons = new Dictionary<string, GameObject>();

    public static void Reset() { shared.Clear(); pending.Clear(); Overlays.Clear(); Buttons.Clear(); }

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
    public static T Screen<T>(string name, Transform parent, bool shown = false, bool share = true) where T : Component
    {
        var c = Script<T>(name, parent, share);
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

    /// <summary>A listener the scene file holds: the event calls target.method, with arg if given.</summary>
    public static void Listen(UnityEngine.Events.UnityEventBase e, UnityEngine.Object target, string method, object arg = null) => e.AddPersistentListener(target, method, arg);

    public static Dropdown Options(Dropdown d, params string[] options)
    {
        d.options = options.Select(o => new Dropdown.OptionData(o)).ToList();
        return d;
    }

    /// <summary>n boxes, each with an Image child of every given name (e.g. "Fill", "Frame").</summary>
    public static GameObject[] Boxes(Transform parent, string name, int n, params string[] children) =>
        Enumerable.Range(0, n).Select(i =>
        {
            var box = Go(name + i, parent);
            foreach (var c in children) Add<Image>(c, box.transform);
            return box;
        }).ToArray();

    /// <summary>A stat row: name, value 1, difference, value 2 and name again as children 0 to 4.</summary>
    public static GameObject StatRow(string name, Transform parent)
    {
        var row = Go(name, parent);
        foreach (var c in new[] { "Name", "Value1", "Diff", "Value2", "Name2" }) Label(c, row.transform);
        return row;
    }

    /// <summary>Sets every GameObject field of c that is still a bare child to a stat row.</summary>
    public static void StatRows(Component c, string prefix)
    {
        foreach (var f in c.GetType().GetFields().Where(f => f.Name.StartsWith(prefix) && f.FieldType == typeof(GameObject)))
        {
            UnityEngine.Object.DestroyImmediate((GameObject)f.GetValue(c));
            f.SetValue(c, StatRow(f.Name, c.transform));
        }
    }

    /// <summary>Ingredient slots: quantity text and icon as children 0 and 1 (and a name as 2 when named).</summary>
    public static GameObject[] Ingredients(Transform parent, string name, int n, bool holder)
    {
        var group = Go(name, parent);
        return Enumerable.Range(0, n).Select(i =>
        {
            var slot = Go("Slot" + i, group.transform);
            Label("Quantity", slot.transform);
            if (holder) { Add<Image>("Icon", Go("Holder", slot.transform).transform); Label("Name", slot.transform); }
            else Add<Image>("Icon", slot.transform);
            return slot;
        }).ToArray();
    }

    /// <summary>A row template that the code clones: name and value texts as children 0 and 1.</summary>
    public static RectTransform Size(Component c, float w, float h)
    {
        var r = (RectTransform)c.transform;
        r.sizeDelta = new Vector2(w, h);
        return r;
    }

    /// <summary>Moves an object under a new child of its parent, for code that reaches a parent or grandparent.</summary>
    public static T Nest<T>(T c, params string[] holders) where T : Component
    {
        var parent = c.transform.parent;
        foreach (var h in holders) parent = Go(h, parent).transform;
        c.transform.SetParent(parent, false);
        return c;
    }

    public static GameObject Nest(GameObject g, params string[] holders) => Nest(g.transform, holders).gameObject;

    public static GameObject Template(string name, params string[] labels) => Runtime.Template(() =>
    {
        var g = Go(name);
        foreach (var l in labels) Label(l, g.transform);
        return g;
    });

    /// <summary>Six rarity boxes, each an Image with its count text; the boxes are returned by rarity.</summary>
    public static TextMeshProUGUI[] RarityStats(Transform row, Image[][] byRarity = null)
    {
        return Enumerable.Range(0, 6).Select(r =>
        {
            var box = Add<Image>("Box" + r, row);
            if (byRarity != null) byRarity[r] = byRarity[r].Append(box).ToArray();
            return Label("Count", box.transform);
        }).ToArray();
    }

    public static GameObject PairRow(string name, Transform parent, int texts = 2)
    {
        var row = Go(name, parent);
        for (int i = 0; i < texts; i++) Label("Text" + i, row.transform);
        return row;
    }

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
