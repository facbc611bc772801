// Stand-in for the Unity engine (not Unity): audio, animation, particles, sprites, textures and cameras.
// They hold their state; nothing is drawn or heard. A playing AudioSource is playing for its clip's length.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioSource : MonoBehaviour // woken as a script is, so playOnAwake plays
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public bool playOnAwake = true;
        public float spatialBlend;
        public AudioRolloffMode rolloffMode;
        public float maxDistance = 500;
        bool playing, paused;
        float startedAt, pausedAt;

        float Elapsed { get { return (paused ? pausedAt : Time.realtimeSinceStartup) - startedAt; } }
        public bool isPlaying { get { return playing && !paused && clip != null && (loop || Elapsed < clip.length); } }

        void Awake() { if (playOnAwake && clip != null) Play(); }
        public void Play() { playing = true; paused = false; startedAt = Time.realtimeSinceStartup; }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { if (playing && !paused) { paused = true; pausedAt = Time.realtimeSinceStartup; } }
        public void UnPause() { if (paused) { paused = false; startedAt += Time.realtimeSinceStartup - pausedAt; } }
    }

    /// <summary>Holds the triggers set (in order); no animation runs.</summary>
    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public int emitted { get; private set; }
        [Obsolete] public Color startColor = Color.white;
        [Obsolete] public float emissionRate = 10;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Emit(int count) { emitted += count; }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public enum TextureFormat { Alpha8, ARGB32, RGBA32, RGB24 }

    /// <summary>Raw pixel data (one byte a pixel for Alpha8, four otherwise), as the scripts read and write it.</summary>
    public class Texture2D : Texture
    {
        byte[] data;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height;
            data = new byte[width * height * (format == TextureFormat.Alpha8 ? 1 : 4)];
        }
        public byte[] GetRawTextureData() { return data; }
        /// <summary>
        /// A raw array shorter than the texture fills only its length and leaves the rest as it
        /// was, where Unity throws for too little data.
        /// </summary>
        public void LoadRawTextureData(byte[] raw) { Array.Copy(raw, data, Math.Min(raw.Length, data.Length)); }
        public void Apply() { }
        /// <summary>Takes the image's size from a PNG header (no decoding: nothing is drawn).</summary>
        public bool LoadImage(byte[] png)
        {
            // JPG data, or anything without "PNG" at bytes 1 to 3, gives false here, though
            // Unity's LoadImage also decodes JPG.
            if (png == null || png.Length < 24 || png[1] != 'P' || png[2] != 'N' || png[3] != 'G') return false;
            width = png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19];
            height = png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23];
            data = new byte[width * height * 4];
            return true;
        }
    }

    public class Sprite : Object
    {
        public Rect rect;
        public float pixelsPerUnit = 100;
        /// <summary>
        /// The centre is always zero here, where Unity shifts it by the sprite's pivot.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public void SetTexture(string name, Texture t) { textures[name] = t; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material material_;
        public Material material { get { return material_ ?? (material_ = new Material()); } set { material_ = value; } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, size = sprite == null ? Vector3.zero : sprite.bounds.size;
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindAll(typeof(Camera)))
                    if (((Camera)o).enabled && ((Camera)o).CompareTag("MainCamera")) return (Camera)o;
                return null;
            }
        }
    }
}
