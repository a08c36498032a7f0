// Stand-in for the Unity engine: maths, colours, textures, materials and cameras. The renderer draws no
// models: a camera's Render copies the device camera's picture, as the AR video background shows it.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3 }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        public static Quaternion Euler(float x, float y, float z) => Turn(0, 1, 0, y) * Turn(1, 0, 0, x) * Turn(0, 0, 1, z);
        static Quaternion Turn(float x, float y, float z, float degrees)
        {
            float s = (float)Math.Sin(degrees * Math.PI / 360);
            return new Quaternion(x * s, y * s, z * s, (float)Math.Cos(degrees * Math.PI / 360));
        }
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    // The transform chain it was taken from, applied point by point.
    public struct Matrix4x4
    {
        readonly Func<Vector3, Vector3> m_map;
        internal Matrix4x4(Func<Vector3, Vector3> map) => m_map = map;
        public Vector3 MultiplyPoint3x4(Vector3 point) => m_map(point);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public class Sprite : Object { }

    public class Texture : Object
    {
        public int width, height;
        internal Color[] m_pixels;
        internal Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_pixels = new Color[width * height];
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : base(width, height) { }
        public Color GetPixel(int x, int y) => m_pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        public void SetPixels(Color[] colors) => colors.CopyTo(m_pixels, 0);
        /// <summary>
        /// Apply does nothing here, since pixels are read straight from the array; in Unity it
        /// uploads changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Texture from = RenderTexture.active;
            for (int y = 0; y < source.height; y++)
            {
                for (int x = 0; x < source.width; x++)
                {
                    m_pixels[(destY + y) * width + destX + x] = from.m_pixels[((int)source.y + y) * from.width + (int)source.x + x];
                }
            }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;
        public RenderTexture(int width, int height, int depth) : base(width, height) => this.depth = depth;
    }

    public class Material : Object
    {
        public Color color;
        public Texture mainTexture;
    }

    public class MeshRenderer : Component
    {
        Material m_material;
        public Material material => m_material ?? (m_material = new Material());
    }

    public class Camera : Component
    {
        // What the phone's camera sees now; the host sets it.
        public static Texture2D devicePicture;
        public float fieldOfView = 60, depth;
        public int cullingMask = -1;
        public RenderTexture targetTexture;
        public static Camera main => GameObject.s_scene.Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c);

        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView;
            depth = other.depth;
            cullingMask = other.cullingMask;
            targetTexture = other.targetTexture;
            Transform parent = transform.parent;
            transform.localRotation = parent ? Quaternion.Inverse(parent.rotation) * other.transform.rotation : other.transform.rotation;
            transform.localPosition = parent ? parent.InverseTransformPoint(other.transform.position) : other.transform.position;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float width = targetTexture ? targetTexture.width : Screen.width, height = targetTexture ? targetTexture.height : Screen.height;
            float focal = height / 2 / (float)Math.Tan(fieldOfView * Math.PI / 360);
            return new Vector3(width / 2 + p.x * focal / p.z, height / 2 + p.y * focal / p.z, p.z);
        }

        /// <summary>
        /// Copies devicePicture into targetTexture by nearest pixel. With no targetTexture this
        /// throws, whereas a Unity camera then renders to the screen.
        /// </summary>
        public void Render()
        {
            Texture to = targetTexture, from = devicePicture;
            for (int y = 0; y < to.height; y++)
            {
                for (int x = 0; x < to.width; x++)
                {
                    to.m_pixels[y * to.width + x] = from.m_pixels[y * from.height / to.height * from.width + x * from.width / to.width];
                }
            }
        }
    }

    public class Animator : Component
    {
        // The state last played, for the host to read.
        public string state;
        public void Play(string stateName) => state = stateName;
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length;
    }

    public class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;
        public VideoClip clip;
        public RenderTexture targetTexture;
        public bool isPlaying { get; private set; }
        float m_playedFrom;

        public void Play()
        {
            isPlaying = true;
            m_playedFrom = Time.time;
        }
        public void Stop() => isPlaying = false;
        void Update()
        {
            if (isPlaying && Time.time - m_playedFrom >= clip.length)
            {
                isPlaying = false;
                loopPointReached?.Invoke(this);
            }
        }
    }
}
