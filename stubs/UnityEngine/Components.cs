// Stand-in for UnityEngine's built-in components and assets. Rendering, sound and physics are
// devices that are not rebuilt: these keep their state only (Camera maps screen and world plainly,
// the screen's height showing 10 units).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// In this stub, main is the first Camera found whatever its tag, unlike Unity, which
        /// returns the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }

        float PixelsPerUnit { get { return Screen.height / 10f; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - Screen.width / 2f) / PixelsPerUnit + c.x, (p.y - Screen.height / 2f) / PixelsPerUnit + c.y, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }
    }

    public class Canvas : Behaviour { }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Rect rect;
        /// <summary>In pixels, from the bottom left corner.</summary>
        public Vector2 pivot;
        public float pixelsPerUnit = 100;
        public Texture2D texture;

        /// <summary>pivot is normalized, 0 to 1, as in Unity.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? string.Empty };
        }

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
                return new Bounds(size * 0.5f - (Vector3)pivot / pixelsPerUnit, size);
            }
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : MonoBehaviour
    {
        AudioClip _clip;
        public float volume = 1;

        /// <summary>A new clip stops the one playing, as in Unity.</summary>
        public AudioClip clip { get { return _clip; } set { _clip = value; isPlaying = false; } }

        /// <summary>
        /// Here every AudioSource starts its clip on Awake. In Unity that happens only when
        /// playOnAwake is set, which is the default.
        /// </summary>
        void Awake() { Play(); }

        public bool isPlaying { get; private set; }
        /// <summary>Stand-in state: the last one-shot, how many were played, when the clip is scheduled.</summary>
        public AudioClip lastOneShot { get; private set; }
        public int oneShotCount { get; private set; }
        public double scheduledTime { get; private set; }

        public void Play() { isPlaying = clip != null; }
        public void PlayScheduled(double time) { scheduledTime = time; Play(); }
        /// <summary>
        /// In this stub PlayOneShot only records the clip and the count and ignores the volume
        /// scale, while Unity plays the sound.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { lastOneShot = clip; oneShotCount++; }
    }

    public class Renderer : Behaviour
    {
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Bounds b = sprite.bounds;
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position + Vector3.Scale(b.center, s), Vector3.Scale(b.size, s));
            }
        }
    }

    public class Collider2D : Behaviour { }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        MinMaxCurve _startSpeed;
        public int playCount { get; private set; }

        public MainModule main { get { return new MainModule(this); } }
        public void Play() { playCount++; }

        public struct MainModule
        {
            readonly ParticleSystem _system;
            internal MainModule(ParticleSystem system) { _system = system; }
            public MinMaxCurve startSpeed { get { return _system._startSpeed; } set { _system._startSpeed = value; } }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public float constant;
        }
    }
}
