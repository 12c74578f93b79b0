// The example that plays Unity's part: it registers the scenes, opens Loading, runs the frame
// loop and passes a user's taps and edits, one command a line from standard input, to the scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the app from a script of text commands: boots the scenes, then treats each input line as
/// a user action and reports how the screen changed after it.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Invariant culture makes float and colour text in the transcript use dots everywhere, as
        // in "scale:1.5", whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Runtime.Shown += line => Console.WriteLine("> " + line);
        // Logs go to standard error, so standard output holds only the transcript of shown lines,
        // commands and screen changes.
        Runtime.Logged += (type, message) => Console.Error.WriteLine((type == LogType.Log ? "[log] " : "[error] ") + message);
        Scenes.Register();
        // The view starts with an empty snapshot, so the first Changes call prints every object
        // that has a description as added.
        var screen = new View();
        Runtime.LoadScene("Loading");
        screen.Changes();
        // At most 90 frames of 1/30 s, three seconds of game time, stopping early once Main is
        // active; changes are printed after each frame so the load progress shows.
        for (int i = 0; i < 90 && Runtime.ActiveScene != "Main"; i++) { Runtime.Frame(1f / 30f); screen.Changes(); }
        Runtime.Run(1.5f);
        screen.Changes();
        Console.WriteLine("ready");

        string line;
        // Blank lines and lines starting with # are skipped without being echoed.
        while ((line = Console.In.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("$ " + line);
            if (line == "quit") break;
            // MethodInfo.Invoke wraps a handler's exception in another, so the inner message is
            // printed when there is one; a failing command does not stop the loop.
            try { Command(line, screen); }
            catch (Exception e) { Console.WriteLine("! " + (e.InnerException ?? e).Message); }
            // Runs after failed commands too, since a command can change the screen before it
            // throws.
            screen.Changes();
        }
        // Reached on quit and at end of input alike, so PlayerPrefs edits are saved either way.
        PlayerPrefs.Save();
        return 0;
    }

    static void Command(string line, View screen)
    {
        // The verb is the text before the first space, and rest is everything after it, trimmed;
        // "set AutoCompleteScript.input two words" gives rest "AutoCompleteScript.input two
        // words".
        var verb = line.Split(' ')[0];
        var rest = line.Substring(verb.Length).Trim();
        switch (verb)
        {
            case "show":
                // Without an argument every active root is printed; with one, the target's object
                // is printed, including children of a hidden panel.
                screen.Print(rest.Length == 0 ? null : Target(rest).gameObject);
                return;
            case "wait":
                Runtime.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                return;
            case "pinch":
                // Two fingers move apart (or together, when negative) by that many pixels over one frame.
                float d = float.Parse(rest, CultureInfo.InvariantCulture) / 2;
                // With "pinch 100", d is 50: the fingers sit at 450 and 650 and each moved 50
                // outward, so their distance grew from 100 to 200.
                UnityEngine.Input.Touches = new[] { new Touch { position = new Vector2(500 - d, 900), deltaPosition = new Vector2(-d, 0) }, new Touch { position = new Vector2(600 + d, 900), deltaPosition = new Vector2(d, 0) } };
                Runtime.Frame(1f / 30f);
                // Cleared after the one frame, so later frames see no fingers.
                UnityEngine.Input.Touches = new Touch[0];
                Runtime.Run(0.1f);
                return;
            case "close":
                // The panel's back button plays its tween, which closes it.
                var panel = Target(rest).transform;
                while (panel.GetComponent<WhiteCat.Tween.Tweener>() == null) panel = panel.parent;
                // Enabling the tweener found on the nearest ancestor starts its tween.
                panel.GetComponent<WhiteCat.Tween.Tweener>().enabled = true;
                Runtime.Run(0.1f);
                return;
            case "alert":
                // The command still lets time run when no alert matched.
                if (!NPBinding.UI.Answer(rest)) Console.WriteLine("! no open alert with a button " + rest);
                Runtime.Run(0.1f);
                return;
            case "call":
                Call(rest);
                Runtime.Run(0.1f);
                return;
            case "set":
                Set(rest);
                Runtime.Run(0.1f);
                return;
            default:
                Console.WriteLine("! commands: call, set, show, wait, alert, close, pinch, quit");
                return;
        }
    }

    /// <summary>Type[#n]: the n-th active instance of that script in the scene.</summary>
    static Component Target(string spec)
    {
        var parts = spec.Split('#');
        var type = FindType(parts[0]) ?? throw new Exception("unknown type " + parts[0]);
        // The index after # defaults to 0, so "CBSumHeroRowScript#1" is the second active instance
        // and "CBSumHeroRowScript" the first.
        int n = parts.Length > 1 ? int.Parse(parts[1]) : 0;
        // Order follows Runtime.SceneObjects; objects inactive in the hierarchy are skipped, and
        // each object gives at most its first component of that type.
        var all = Runtime.SceneObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent(type)).Where(c => c != null).ToList();
        if (n >= all.Count) throw new Exception("no active " + spec + " (" + all.Count + " found)");
        return all[n];
    }

    /// <summary>
    /// Matches the simple name against Component types of the game and runtime assemblies; the
    /// first match wins, and null means none.
    /// </summary>
    public static Type FindType(string name) =>
        new[] { typeof(LoadingScript).Assembly, typeof(Runtime).Assembly }.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));

    static (Component target, string member, string arg) Split(string rest)
    {
        int space = rest.IndexOf(' ');
        // Only the first space separates, so the argument may hold spaces and is null when there
        // is none.
        string head = space < 0 ? rest : rest.Substring(0, space), arg = space < 0 ? null : rest.Substring(space + 1);
        int dot = head.LastIndexOf('.');
        // The last dot splits target from member: "CBSumHeroRowScript#2.statClicked 3" gives
        // target "CBSumHeroRowScript#2", member "statClicked" and argument "3".
        return (Target(head.Substring(0, dot)), head.Substring(dot + 1), arg);
    }

    /// <summary>The app's purchase callbacks: only billing reaches them, after a purchase, never a button.</summary>
    static readonly string[] BillingOnly = { "AdControllerScript.ProIAPDone", "AdControllerScript.TempProDone" };

    /// <summary>A tap reaches a shown object, unless an active overlay drawn after it under a common parent catches it.</summary>
    static void Reachable(GameObject g)
    {
        if (!g.activeInHierarchy) throw new Exception(g.name + " is not on screen");
        // Position of t among its parent's children.
        int Index(Transform t) => Enumerable.Range(0, t.parent.childCount).First(i => t.parent.GetChild(i) == t);
        // A later sibling is drawn on top, so if an active overlay shares a parent with any
        // ancestor of g and sits after it, as index 3 after index 1, the tap is refused.
        foreach (var o in Build.Overlays.Where(o => o.activeInHierarchy))
            for (var t = g.transform; t.parent != null; t = t.parent)
                if (t.parent == o.transform.parent && Index(t) < Index(o.transform)) throw new Exception("covered by " + o.name + ": the tap does not reach it");
    }

    /// <summary>A tap on the button wired to that handler.</summary>
    static void Call(string rest)
    {
        var (target, member, arg) = Split(rest);
        var handler = target.GetType().Name + "." + member;
        // A handler wired to a button is checked through that button's visibility; otherwise
        // through the target's own object.
        Reachable(Build.Buttons.TryGetValue(handler, out var button) ? button : target.gameObject);
        // Handlers in BillingOnly match no method, so calling them fails as "no handler"; an
        // argument selects the one-parameter overload.
        var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .Where(x => !BillingOnly.Contains(handler) && x.Name == member && x.GetParameters().Length == (arg == null ? 0 : 1)).FirstOrDefault()
            ?? throw new Exception("no handler " + member + (arg == null ? "()" : "(arg)") + " on " + target.GetType().Name);
        // The argument text is converted to the parameter type, so "3" becomes an int for
        // statClicked.
        object[] ps = arg == null ? new object[0] : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        var r = m.Invoke(target, ps);
        // A handler returning an enumerator is started as a coroutine on the target, and the short
        // run that follows lets its first steps happen.
        if (r is System.Collections.IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
    }

    /// <summary>The user edits the input, toggle or dropdown held in that field.</summary>
    static void Set(string rest)
    {
        var (target, member, arg) = Split(rest);
        int index = -1;
        // A member like "stats[2]" becomes index 2 of the list or array held in field stats.
        if (member.EndsWith("]")) { index = int.Parse(member.Substring(member.IndexOf('[') + 1).TrimEnd(']')); member = member.Substring(0, member.IndexOf('[')); }
        // Private fields are searched as well as public ones.
        var f = target.GetType().GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? throw new Exception("no field " + member);
        var value = f.GetValue(target);
        if (index >= 0) value = ((System.Collections.IList)value)[index];
        var go = value is GameObject g ? g : ((Component)value).gameObject;
        Reachable(go);
        // A missing argument sets an empty string, clearing an input or turning a toggle off.
        arg = arg ?? string.Empty;
        var toggle = go.GetComponent<Toggle>();
        var dropdown = go.GetComponent<Dropdown>();
        // The input field may also sit two levels above the object the field refers to.
        var input = go.GetComponent<TMP_InputField>() ?? go.transform.parent?.parent?.GetComponent<TMP_InputField>();
        // Only the exact word "on" turns a toggle on; a toggle wins over a dropdown, and a
        // dropdown over an input.
        if (toggle != null) toggle.isOn = arg == "on";
        else if (dropdown != null) dropdown.value = int.Parse(arg);
        else if (input != null) input.text = arg;
        else throw new Exception(member + " is not an input, toggle or dropdown");
    }
}

/// <summary>Prints what the screen shows, and what changed since it was last looked at.</summary>
public class View
{
    /// <summary>
    /// Path to description from the previous Changes call.
    /// </summary>
    Dictionary<string, string> last = new Dictionary<string, string>();

    public static string Describe(GameObject g)
    {
        var parts = new List<string>();
        foreach (var c in g.GetComponents<Component>())
        {
            switch (c)
            {
                case TMP_Text t:
                    // Only the characters currently visible are printed, so text revealed letter
                    // by letter shows its progress.
                    parts.Add("\"" + (t.maxVisibleCharacters < t.text.Length ? t.text.Substring(0, t.maxVisibleCharacters) : t.text) + "\"");
                    if (t.color != Color.white) parts.Add("color:" + t.color);
                    break;
                // The full-stretch anchors (0,0)-(1,1) are not printed; any other anchors are.
                case RectTransform r when r.anchorMin != new Vector2(0, 0) || r.anchorMax != new Vector2(1, 1): parts.Add("anchors:" + r.anchorMin + "-" + r.anchorMax); break;
                case Canvas cv when cv.scaleFactor != 1: parts.Add("scale:" + cv.scaleFactor); break;
                case Text t: parts.Add("\"" + t.text + "\""); break;
                case Toggle t: parts.Add(t.isOn ? "[x]" : "[ ]"); break;
                // The selected option is starred: options A, B, C with value 1 print as
                // <A|*B*|*C*> minus the last stars, that is <A|*B*|C>.
                case Dropdown d: parts.Add("<" + string.Join("|", d.options.Select((o, i) => i == d.value ? "*" + o.text + "*" : o.text)) + ">"); break;
                case Image i:
                    if (i.sprite != null) parts.Add("img:" + i.sprite.name);
                    if (i.color != Color.white) parts.Add("color:" + i.color);
                    break;
                case WhiteCat.Tween.Tweener w: parts.Add(w.shown ? "[shown]" : "[hidden]"); break;
            }
        }
        return string.Join(" ", parts);
    }

    static bool Hidden(GameObject g) => g.GetComponent<WhiteCat.Tween.Tweener>() is WhiteCat.Tween.Tweener w && !w.shown;

    static IEnumerable<(string path, GameObject go, int depth)> Walk(GameObject g, string path, int depth, bool intoHidden)
    {
        yield return (path, g, depth);
        // The object itself is always yielded, but a hidden panel's children are not, unless
        // intoHidden, which applies only at the top.
        if (Hidden(g) && !intoHidden) yield break;
        var seen = new Dictionary<string, int>();
        foreach (Transform c in g.transform)
        {
            // An inactive child is skipped with its whole subtree.
            if (!c.gameObject.activeSelf) continue;
            seen.TryGetValue(c.name, out int k);
            seen[c.name] = k + 1;
            // Repeated names get a count, so three children named Row give Row, Row#1 and Row#2,
            // keeping paths unique as dictionary keys.
            foreach (var x in Walk(c.gameObject, path + "/" + c.name + (k > 0 ? "#" + k : string.Empty), depth + 1, false)) yield return x;
        }
    }

    static IEnumerable<(string path, GameObject go, int depth)> All() =>
        Runtime.Roots.Where(r => r.activeSelf).SelectMany(r => Walk(r, r.name, 0, false));

    public void Print(GameObject root)
    {
        foreach (var (path, go, depth) in root == null ? All() : Walk(root, root.name, 0, true))
            Console.WriteLine(new string(' ', depth * 2) + go.name + (Describe(go) is var d && d.Length > 0 ? " " + d : string.Empty));
    }

    public void Changes()
    {
        var now = new Dictionary<string, string>();
        foreach (var (path, go, _) in All()) now[path] = Describe(go);
        var lines = new List<string>();
        foreach (var p in now)
            if (!last.TryGetValue(p.Key, out var old)) { if (p.Value.Length > 0) lines.Add("+ " + p.Key + " " + p.Value); }
            else if (old != p.Value) lines.Add(("~ " + p.Key + " " + p.Value).TrimEnd());
        // Vanished paths are only counted, not listed.
        int removed = last.Keys.Count(k => !now.ContainsKey(k));
        foreach (var l in lines.Take(300)) Console.WriteLine(l);
        if (lines.Count > 300) Console.WriteLine("  (" + (lines.Count - 300) + " more changes)");
        if (removed > 0) Console.WriteLine("- " + removed + " objects gone");
        // The next call compares against this snapshot.
        last = now;
    }
}
