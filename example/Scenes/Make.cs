using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Small helpers for the scene builders: objects, components, placeholder art and clips.</summary>
public static class Make
{
    /// <summary>A GameObject at (x, y), under a parent if given.</summary>
    public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        // With false the local values are kept, so x and y below are relative to the parent.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static T Add<T>(GameObject go, Action<T> init = null) where T : Component
    {
        T c = go.AddComponent<T>();
        if (init != null) init(c);
        return c;
    }

    /// <summary>A UI object (RectTransform) with a component, e.g. Text, Image, CanvasGroup.</summary>
    public static T Ui<T>(string name, Transform parent = null, Action<T> init = null) where T : Component
    {
        // Passing RectTransform makes it the object's transform in place of a plain Transform.
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        return Add(go, init);
    }

    public static Text Text(string name, Transform parent = null, string text = "")
    {
        return Ui<Text>(name, parent, t => t.text = text);
    }

    /// <summary>A clip of the given length (silence: nothing is heard).</summary>
    public static AudioClip Clip(string name, float seconds = 1)
    {
        // Mono at 44100 samples a second. 0.5 s gives 22050 samples, and the cast drops any
        // fraction of a sample.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    /// <summary>An AudioSource that does not play on awake, with a clip of the given length.</summary>
    public static AudioSource Audio(GameObject go, string clip = null, float seconds = 1)
    {
        return Add<AudioSource>(go, a => { a.playOnAwake = false; if (clip != null) a.clip = Clip(clip, seconds); });
    }

    /// <summary>An AudioSource that plays its clip, looping, from the scene's start (the scripts change only its volume).</summary>
    public static AudioSource Loop(GameObject go, string clip, float seconds, float volume)
    {
        return Add<AudioSource>(go, a => { a.clip = Clip(clip, seconds); a.loop = true; a.volume = volume; });
    }

    /// <summary>Placeholder art: a plain square sprite, one unit wide.</summary>
    public static Sprite Sprite(string name, float pixels = 100)
    {
        // Width in units is pixels / 100: the default 100 gives one unit, and 200 would give two.
        // The pivot is at the centre.
        Sprite s = UnityEngine.Sprite.Create(new Texture2D((int)pixels, (int)pixels), new Rect(0, 0, pixels, pixels), new Vector2(0.5f, 0.5f), 100);
        s.name = name;
        return s;
    }

    public static SpriteRenderer SpriteRenderer(GameObject go, Color colour)
    {
        return Add<SpriteRenderer>(go, r => { r.sprite = Sprite(go.name); r.color = colour; });
    }

    /// <summary>A particles prefab that removes itself after a second.</summary>
    public static Transform Particles(string name)
    {
        GameObject p = Go(name);
        Add<ParticleSystem>(p);
        // Set on the prefab, so every clone removes itself a second after it appears.
        Add<DestroyAfter>(p, d => d.timer = 1);
        return Prefab(p.transform);
    }

    /// <summary>A prefab: made outside the scene, only cloned.</summary>
    public static T Prefab<T>(T obj) where T : UnityEngine.Object { return Engine.Prefab(obj); }
}
