// The start: does the engine's part — builds the scene in code, runs frames and delivers a player's input read from stdin.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    static readonly Vector3 PressPoint = new Vector3(540f, 960f, 0f);   // where a drag presses: the centre of a 1080x1920 screen
    static bool _held;

    public static int Main(string[] args)
    {
        _held = false;
        int i = Array.IndexOf(args, "--prefs");
        PlayerPrefs.FilePath = i >= 0 && i + 1 < args.Length ? args[i + 1]
            : Environment.GetEnvironmentVariable("PREFS_PATH") ?? "prefs.json";
        SceneManager.RegisterScene("Main", SceneBuilder.Build);
        SceneManager.LoadSceneNow("Main");
        Settle();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            if (w[0] == "quit") break;
            Run(w, line.Trim());
            int builds = SceneBuilder.Builds;
            EngineHost.Step();   // every command is followed by at least one frame
            if (SceneBuilder.Builds != builds) Settle();
        }
        EngineHost.Quit();
        return 0;
    }

    static void Run(string[] w, string line)
    {
        float x = 0, y = 0;
        switch (w[0])
        {
            case "tap" when w.Length >= 2: Tap(w[1], w.Length > 2 ? w[2] : null); break;
            case "drag" when w.Length == 3 && TryFloat(w[1], out x) && TryFloat(w[2], out y):
                if (!_held) { Input.SetMouse(true, PressPoint); EngineHost.Step(); _held = true; }
                Input.SetMouse(true, PressPoint + new Vector3(x, y, 0));
                break;
            case "release": Input.SetMouse(false, Input.mousePosition); _held = false; break;
            case "wait" when w.Length == 2 && TryFloat(w[1], out x): EngineHost.Run(x); break;
            case "show": foreach (string shown in Shown()) Console.WriteLine(shown); break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }

    /// <summary>A few frames, so a freshly built scene has started (Start, the first Updates).</summary>
    static void Settle()
    {
        for (int f = 0; f < 5; f++) EngineHost.Step();
    }

    /// <summary>A button press: the public method on the first active, enabled component of that type (of that object: Object.Component.Method).</summary>
    static void Tap(string target, string arg)
    {
        int dot = target.LastIndexOf('.'), at = dot > 0 ? target.LastIndexOf('.', dot - 1) : -1;
        string owner = dot > 0 ? target.Substring(0, dot) : target, typeName = owner.Substring(at + 1), name = target.Substring(dot + 1);
        var type = new[] { typeof(GameManager).Assembly, typeof(GameObject).Assembly }
            .SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t));
        var comp = type == null ? null : FindActive(type, at > 0 ? owner.Substring(0, at) : null);
        if (comp == null) { Console.WriteLine("no active component " + owner); return; }
        var methods = type.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == name).ToArray();
        var method = methods.FirstOrDefault(m => m.GetParameters().Length == (arg == null ? 0 : 1))
                     ?? methods.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(ScrollSnap))
                     ?? methods.FirstOrDefault();
        if (method == null || method.GetParameters().Length > 1) { Console.WriteLine("no method " + target); return; }
        try
        {
            var ps = method.GetParameters();
            object[] values = ps.Length == 0 ? new object[0] : new[] { Parse(ps[0].ParameterType, arg) };
            method.Invoke(comp, values);
        }
        catch (Exception e)
        {
            var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
            Console.WriteLine("{0} failed: {1}: {2}", target, inner.GetType().Name, inner.Message);
        }
    }

    static object Parse(Type t, string s)
    {
        if (t == typeof(ScrollSnap)) return FindActive(typeof(ScrollSnap)) ?? SceneOrder().Select(g => g.GetComponent<ScrollSnap>()).FirstOrDefault(c => c != null);
        if (t == typeof(string)) return s ?? "";
        if (t == typeof(float)) return float.Parse(s, CultureInfo.InvariantCulture);
        if (t == typeof(int)) return int.Parse(s, CultureInfo.InvariantCulture);
        if (t == typeof(bool)) return bool.Parse(s);
        throw new ArgumentException("cannot pass an argument of type " + t.Name);
    }

    static bool TryFloat(string s, out float f) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);

    static Component FindActive(Type type, string objectName = null) =>
        SceneOrder().Where(g => g.activeInHierarchy && (objectName == null || g.name == objectName)).SelectMany(g => g.GetComponents<Component>())
            .FirstOrDefault(c => type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled));

    /// <summary>What `show` prints: every UI text shown, `object name: text`, in scene order.</summary>
    public static IEnumerable<string> Shown() =>
        SceneOrder().SelectMany(g => g.GetComponents<UnityEngine.UI.Text>())
            .Where(t => t.enabled && t.gameObject.activeInHierarchy && !string.IsNullOrWhiteSpace(t.text))
            .Select(t => t.gameObject.name + ": " + t.text.Replace("\r", "").Replace("\n", " / "));

    /// <summary>The scene's objects, depth first from the roots the builder made, in order (objects spawned at the
    /// root during play, such as holes and walkers, hold no UI and are left out).</summary>
    public static IEnumerable<GameObject> SceneOrder()
    {
        foreach (var root in SceneBuilder.Roots().ToList())
            foreach (var g in Walk(root.transform)) yield return g;
    }

    static IEnumerable<GameObject> Walk(Transform t)
    {
        yield return t.gameObject;
        for (int i = 0; i < t.childCount; i++)
            foreach (var g in Walk(t.GetChild(i))) yield return g;
    }
}
