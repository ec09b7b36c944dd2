/*
 * Static helpers create the scene's game objects and components, each set up as the inspector
 * would leave it, and MainScene calls them through a static import. Obj makes and places every
 * object, and the other helpers add one component on top of it and fill the fields that component
 * needs.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>The shapes that the scene builders repeat, set up as the inspector would.</summary>
public static class Build {

    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, string tag = null) {
        var go = new GameObject(name);
        // Passing false keeps local values, so the x and y set next are relative to the parent
        // rather than to the world.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        if (tag != null) go.tag = tag;
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0, string tag = null) where T : Component, new() =>
        Obj(name, parent, x, y, tag).AddComponent<T>();

    /// <summary>A canvas group, shown or hidden as DisableCG leaves it.</summary>
    public static CanvasGroup Panel(string name, Transform parent, bool shown = true) {
        var cg = Add<CanvasGroup>(name, parent);
        // A hidden panel's object stays active; only its alpha, interactable and blocksRaycasts
        // are turned off.
        if (!shown) { cg.alpha = 0; cg.interactable = false; cg.blocksRaycasts = false; }
        return cg;
    }

    public static Button Btn(string name, Transform parent, UnityAction onClick = null, float x = 0, float y = 0) {
        var go = Obj(name, parent, x, y);
        // The button's image takes a sprite made from the button's own name.
        go.AddComponent<Image>().sprite = Spr(name);
        var b = go.AddComponent<Button>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    public static Text Txt(string name, Transform parent, string text = "") {
        var t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    public static Image Img(string name, Transform parent, float x = 0, float y = 0) {
        var i = Add<Image>(name, parent, x, y);
        i.sprite = Spr(name);
        return i;
    }

    public static Sprite Spr(string name) => new Sprite(name);

    public static AudioSource Sound(string name, Transform parent) => Add<AudioSource>(name, parent);

    /// <summary>A body that the physics stand-in moves, with its collider.</summary>
    public static T Body<T>(GameObject go, bool trigger = false) where T : Collider2D, new() {
        // The Rigidbody2D is added only when missing, so calling Body twice on one object adds a
        // second collider but no second body.
        if (go.GetComponent<Rigidbody2D>() == null) go.AddComponent<Rigidbody2D>();
        return Collider<T>(go, trigger);
    }

    public static T Collider<T>(GameObject go, bool trigger = false) where T : Collider2D, new() {
        var c = go.AddComponent<T>();
        c.isTrigger = trigger;
        return c;
    }
}
