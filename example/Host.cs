using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for the game's scripts: registers the scene builders, runs the frame
/// loop and turns typed commands into touches, contacts and animation events.
/// </summary>
public static class Host {

    public const string Commands = "wait S | click NAME | drag NAME TARGET | slide DX | hit NAME [OTHER] | call NAME METHOD | ad finished|skipped|failed | show | inspect NAME";

    public static void Start() {
        Engine.scenes["Tutorial"] = TutorialScene.Build;
        Engine.scenes["Main"] = MainScene.Build;
        SceneManager.LoadSceneAsync("Tutorial");
        for (int i = 0; i < 3; i++) Engine.Frame();
    }

    public static void Run(string line) {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        // Names may hold spaces ("Hide Finger Trigger"): quoted names are joined back.
        w = string.Join(" ", w).Split('"').SelectMany((part, i) => i % 2 == 1 ? new[] { part } : part.Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToArray();
        try {
            switch (w[0]) {
                case "wait": Wait(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture)); break;
                case "click": Click(w[1]); break;
                case "drag": Drag(w[1], w[2]); break;
                case "slide": Slide(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture)); break;
                case "hit": Hit(w[1], w.Length > 2 ? w[2] : null); break;
                case "call": Call(w[1], w[2]); break;
                case "ad": Advertisement.viewerAnswer = Enum.Parse<ShowResult>(w[1], true); break;
                case "show": Show(); break;
                case "inspect": Inspect(w[1]); break;
                default: Console.WriteLine("Commands: " + Commands); break;
            }
        }
        catch (IndexOutOfRangeException) { Console.WriteLine("Commands: " + Commands); }
        catch (FormatException) { Console.WriteLine("Commands: " + Commands); }
        catch (ArgumentException) { Console.WriteLine("Commands: " + Commands); }
    }

    public static void Wait(float seconds) {
        for (int i = 0; i < Math.Round(seconds * 60); i++) Engine.Frame();
    }

    /// <summary>NAME, or NAME#N for the N-th active object of that name in scene order; without
    /// #N an inactive one is found too when no active one is there.</summary>
    public static GameObject Find(string name) {
        int n = 1;
        int hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
        var all = Engine.Walk().Select(t => t.gameObject).Where(g => g.name == name).ToList();
        var active = all.Where(g => g.activeInHierarchy).ToList();
        if (active.Count >= n) return active[n - 1];
        return hash < 0 ? all.FirstOrDefault() : null;
    }

    static GameObject Need(string name) {
        var go = Find(name);
        if (go == null) Console.WriteLine("No object named " + name);
        return go;
    }

    /// <summary>The canvas groups on T and above it.</summary>
    static IEnumerable<CanvasGroup> GroupsAbove(Transform t) {
        for (; t != null; t = t.parent)
            foreach (var cg in t.gameObject.GetComponents<CanvasGroup>()) yield return cg;
    }

    static bool Reachable(GameObject go) =>
        go != null && go.activeInHierarchy && GroupsAbove(go.transform).All(cg => cg.interactable && cg.blocksRaycasts);

    /// <summary>The first object named NAME that passes WHERE, in scene order; none for NAME#N.</summary>
    static GameObject FirstNamed(string name, Func<GameObject, bool> where) =>
        name.Contains('#') ? null : Engine.Walk().Select(t => t.gameObject).FirstOrDefault(g => g.name == name && where(g));

    /// <summary>Reachable, with no active child button on top of it.</summary>
    static bool Tappable(GameObject go) =>
        Reachable(go) && go.GetComponentsInChildren<Button>().All(b => b.gameObject == go);

    public static void Click(string name) {
        var go = FirstNamed(name, Tappable) ?? Find(name);
        var button = go?.GetComponent<Button>();
        if (!Tappable(go) || button == null || !button.enabled || !button.interactable || button.image == null || !button.image.raycastTarget) {
            Console.WriteLine("Nothing to click at " + name);
            return;
        }
        EventSystem.current?.SetSelectedGameObject(go);
        try { button.onClick.Invoke(); }
        catch (Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
        Engine.Frame();
    }

    static void Handlers<T>(GameObject go, Action<T> call) {
        foreach (var h in go.GetComponents<T>())
            try { call(h); } catch (Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message); }
    }

    /// <summary>Presses on NAME, moves the pointer to TARGET over a few frames and lets go there.</summary>
    public static void Drag(string name, string target) {
        GameObject go = Need(name), to = Need(target);
        if (go != null && to != null) Drag(go, to);
    }

    public static void Drag(GameObject go, GameObject to) {
        var data = new PointerEventData(EventSystem.current);
        Vector3 from = go.transform.position, end = to.transform.position;
        var button = go.GetComponent<Button>();
        EventSystem.current?.SetSelectedGameObject(button != null && button.interactable && Reachable(go) ? go : null);
        Input.mousePosition = from;
        Input.held = true;
        Handlers<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
        Engine.Frame();
        for (int i = 1; i <= 5; i++) {
            Input.mousePosition = Vector3.Lerp(from, end, i / 5f);
            Handlers<IDragHandler>(go, h => h.OnDrag(data));
            Engine.Frame();
        }
        Handlers<IEndDragHandler>(go, h => h.OnEndDrag(data));
        Input.held = false;
        Engine.Frame();
    }

    /// <summary>Presses at the screen centre, moves DX pixels sideways over ten frames, lets go.</summary>
    public static void Slide(float dx) {
        var centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Input.mousePosition = centre;
        Input.held = true;
        Engine.Frame();
        for (int i = 1; i <= 10; i++) {
            Input.mousePosition = centre + new Vector3(dx * i / 10f, 0, 0);
            Engine.Frame();
        }
        Input.held = false;
        Engine.Frame();
    }

    /// <summary>The player (or OTHER) touches NAME, the first active object of that name with a
    /// collider, reported as the physics engine would.</summary>
    public static void Hit(string name, string other) {
        GameObject b = FirstNamed(name, g => g.activeInHierarchy && g.GetComponent<Collider2D>() != null) ?? Need(name), a = other == null ? GameObject.FindWithTag("Player") : Need(other);
        if (a != null && b != null && !Touch(b, a)) Console.WriteLine("No contact with " + name);
    }

    /// <summary>OnTriggerEnter2D to both when either collider is a trigger, else OnCollisionEnter2D;
    /// nothing when a collider is missing, disabled or inactive.</summary>
    public static bool Touch(GameObject b, GameObject a) {
        Collider2D ca = a.GetComponent<Collider2D>(), cb = b.GetComponent<Collider2D>();
        if (ca == null || cb == null || !ca.enabled || !cb.enabled || !a.activeInHierarchy || !b.activeInHierarchy) return false;
        if (ca.isTrigger || cb.isTrigger) {
            a.SendMessage("OnTriggerEnter2D", cb);
            b.SendMessage("OnTriggerEnter2D", ca);
        } else {
            a.SendMessage("OnCollisionEnter2D", new Collision2D(cb));
            b.SendMessage("OnCollisionEnter2D", new Collision2D(ca));
        }
        return true;
    }

    /// <summary>Sends METHOD to NAME's behaviours, as an animation event would: NAME must be active.</summary>
    public static void Call(string name, string method) {
        var go = Need(name);
        if (go != null && !go.activeInHierarchy) Console.WriteLine(name + " is not active");
        else if (go != null && !go.SendMessage(method)) Console.WriteLine("No " + method + " on " + name);
    }

    static bool Visible(Transform t) => GroupsAbove(t).All(cg => cg.alpha > 0);

    /// <summary>The visible texts, one "name: text" a line.</summary>
    public static string Show() {
        var lines = Engine.Walk().Where(t => t.gameObject.activeInHierarchy && Visible(t))
            .SelectMany(t => t.gameObject.GetComponents<Text>())
            .Select(x => x.name + ": " + x.text.Replace("\n", "\\n"));
        string s = string.Join("\n", lines);
        Console.WriteLine(s);
        return s;
    }

    static string Describe(object v) => v switch {
        null => "null",
        UnityEngine.Object o => o ? o.name : "null",
        string s => "\"" + s.Replace("\n", "\\n") + "\"",
        IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Describe)) + "]",
        _ => v.ToString()
    };

    /// <summary>NAME's active state, position, rotation and its components' public values.</summary>
    public static void Inspect(string name) {
        var go = Need(name);
        if (go == null) return;
        Console.WriteLine(go.name + " active=" + go.activeInHierarchy + " tag=" + go.tag + " position=" + go.transform.position + " rotation=" + go.transform.localEulerAngles);
        foreach (var c in go.GetComponents<Component>().Where(c => !(c is Transform))) {
            var values = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Where(f => f.DeclaringType != typeof(UnityEngine.Object) && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.FieldType.Name.EndsWith("Event"))
                .Select(f => f.Name + "=" + Describe(f.GetValue(c)))
                .Concat(c.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.DeclaringType != typeof(Component) && p.DeclaringType != typeof(UnityEngine.Object) && p.GetIndexParameters().Length == 0 && p.PropertyType != typeof(Transform))
                    .Select(p => p.Name + "=" + Describe(p.GetValue(c))));
            Console.WriteLine("  " + c.GetType().Name + ": " + string.Join(", ", values));
        }
    }
}
