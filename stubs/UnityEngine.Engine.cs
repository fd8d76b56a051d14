// Stand-in for the Unity engine (not the real thing): logging, input, camera, raycasts onto flat
// mesh colliders, textures, resources, paths, audio and animation. No renderer, physics engine,
// animation system or audio device: what the player would see or hear is printed instead.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;


namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("WARNING: " + message); }
        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
    }

    /// <summary>
    /// Only a few keys are listed; Unity's KeyCode has many more.
    /// </summary>
    public enum KeyCode { None, Space, Escape, LeftArrow, RightArrow, C, P, T, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5 }

    /// <summary>Keys, mouse buttons and the mouse position, as the start sets them from typed lines.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        static readonly HashSet<int> buttonsHeld = new HashSet<int>(), buttonsPressed = new HashSet<int>();

        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetKeyUp(KeyCode key) => released.Contains(key);
        public static bool GetMouseButtonDown(int button) => buttonsPressed.Contains(button);
        public static bool GetMouseButton(int button) => buttonsHeld.Contains(button);

        public static void PressKey(KeyCode key)
        {
            if (held.Add(key)) pressed.Add(key);
        }

        public static void ReleaseKey(KeyCode key)
        {
            if (held.Remove(key)) released.Add(key);
        }

        public static void PressMouseButton(int button)
        {
            if (buttonsHeld.Add(button)) buttonsPressed.Add(button);
        }

        public static void ReleaseMouseButton(int button) { buttonsHeld.Remove(button); }

        internal static void EndFrame()
        {
            pressed.Clear();
            released.Clear();
            buttonsPressed.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            held.Clear();
            buttonsHeld.Clear();
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector2 textureCoord;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public class Collider : Component { }

    /// <summary>A flat rectangle in the object's local x-z plane, 10 by 10 before scaling, as
    /// Unity's plane mesh; u runs along local x and v along local z.</summary>
    public class MeshCollider : Collider { }

    public static class Physics
    {
        /// <summary>
        /// Only mesh colliders are hit, each taken as a flat 10 by 10 plane whatever its mesh;
        /// Unity tests every collider against its real shape.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            bool found = false;
            foreach (MeshCollider c in Object.FindObjectsOfType<MeshCollider>())
            {
                Vector3 normal = c.transform.up;
                float facing = Vector3.Dot(ray.direction, normal);
                if (Mathf.Abs(facing) < 1e-6f)
                {
                    continue;
                }
                float distance = Vector3.Dot(c.transform.position - ray.origin, normal) / facing;
                Vector3 point = ray.origin + ray.direction * distance;
                Vector3 local = c.transform.InverseTransformPoint(point);
                if (distance < 0f || Mathf.Abs(local.x) > 5f || Mathf.Abs(local.z) > 5f || (found && distance >= hit.distance))
                {
                    continue;
                }
                found = true;
                hit = new RaycastHit { point = point, distance = distance, collider = c, textureCoord = new Vector2(local.x / 10f + 0.5f, local.z / 10f + 0.5f) };
            }
            return found;
        }
    }

    /// <summary>A perspective camera over a fixed 1920 by 1080 screen; the main camera is the first
    /// active one in the scene.</summary>
    public class Camera : Behaviour
    {
        public const float ScreenWidth = 1920f, ScreenHeight = 1080f;

        public float fieldOfView = 60f;

        /// <summary>
        /// Takes the first active camera of any kind; Unity's main camera is the first enabled one
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();

        float halfHeight => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);

        public Ray ScreenPointToRay(Vector3 screenPoint)
        {
            Vector3 local = new Vector3((screenPoint.x / ScreenWidth * 2f - 1f) * halfHeight * ScreenWidth / ScreenHeight,
                                        (screenPoint.y / ScreenHeight * 2f - 1f) * halfHeight, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }

        public Vector3 WorldToScreenPoint(Vector3 worldPoint)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (worldPoint - transform.position);
            return new Vector3((local.x / (local.z * halfHeight * ScreenWidth / ScreenHeight) + 1f) / 2f * ScreenWidth,
                               (local.y / (local.z * halfHeight) + 1f) / 2f * ScreenHeight, local.z);
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public enum Space { World, Self }

    /// <summary>Pixels are kept as RGBA bytes, rows from the bottom up as Unity reads them.</summary>
    public class Texture2D : Texture
    {
        internal byte[] data;

        public TextureFormat format { get; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        /// <summary>
        /// The mip chain flag is ignored and only one level of pixels is kept, where Unity
        /// allocates mip levels when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            data = new byte[width * height * 4];
        }

        /// <summary>Decodes a PNG or JPG and takes its size.</summary>
        public bool LoadImage(byte[] bytes)
        {
            ImageResult image = ImageResult.FromMemory(bytes, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            width = image.Width;
            height = image.Height;
            data = new byte[image.Data.Length];
            int row = width * 4;
            for (int y = 0; y < height; y++)
            {
                Array.Copy(image.Data, (height - 1 - y) * row, data, y * row, row);
            }
            return true;
        }

        /// <summary>
        /// Empty here; Unity uploads the changed pixels to the graphics card.
        /// </summary>
        public void Apply() { }

        public byte[] GetRawTextureData() => (byte[])data.Clone();

        public void LoadRawTextureData(byte[] raw) { data = (byte[])raw.Clone(); }

        public Color GetPixel(int x, int y)
        {
            int i = (Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)) * 4;
            return new Color(data[i] / 255f, data[i + 1] / 255f, data[i + 2] / 255f, data[i + 3] / 255f);
        }

        /// <summary>Copies from the active render texture.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Texture2D from = RenderTexture.active.pixels;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    Array.Copy(from.data, (((int)source.y + y) * from.width + (int)source.x + x) * 4, data, ((destY + y) * width + destX + x) * 4, 4);
                }
            }
        }
    }

    public class RenderTexture : Texture
    {
        internal Texture2D pixels;

        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Texture2D(width, height);
        }
    }

    public static class Graphics
    {
        /// <summary>Copies a texture of the same size into a render texture.</summary>
        public static void Blit(Texture2D source, RenderTexture dest) { dest.pixels.LoadRawTextureData(source.data); }
    }

    public class Material : Object
    {
        public Texture mainTexture;

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
        }
    }

    public class Renderer : Component
    {
        Material _material;
        bool ownMaterial;

        public Material sharedMaterial
        {
            get => _material;
            set { _material = value; ownMaterial = false; }
        }

        /// <summary>The renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial && _material != null)
                {
                    _material = new Material(_material);
                    ownMaterial = true;
                }
                return _material;
            }
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public float startWidth, endWidth;

        /// <summary>Nothing is drawn here, so the line's points are not kept.</summary>
        public void SetPositions(Vector3[] points) { }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public void Play()
        {
            if (clip != null) Player.Show("(sound) " + clip.name);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null) Player.Show("(sound) " + oneShot.name);
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
    }

    public class Animation : Behaviour { }

    public static class Resources
    {
        /// <summary>An image under Assets/Resources, named without its extension; null if absent.</summary>
        public static Object Load(string path)
        {
            // Only .png files are looked for, and each comes back as a new Texture2D; Unity's
            // Resources.Load finds assets of any kind.
            string file = Application.dataPath + "/Resources/" + path + ".png";
            if (!File.Exists(file))
            {
                return null;
            }
            var texture = new Texture2D(2, 2) { name = Path.GetFileName(path) };
            texture.LoadImage(File.ReadAllBytes(file));
            return texture;
        }
    }

    public static class Application
    {
        static string _dataPath;

        /// <summary>The Assets folder of the checkout, found above the working folder; the start
        /// or a test may point it elsewhere.</summary>
        public static string dataPath
        {
            get
            {
                if (_dataPath == null)
                {
                    var dir = new DirectoryInfo(Directory.GetCurrentDirectory());
                    while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "Assets")))
                    {
                        dir = dir.Parent;
                    }
                    _dataPath = Path.Combine((dir ?? new DirectoryInfo(Directory.GetCurrentDirectory())).FullName, "Assets");
                }
                return _dataPath;
            }
            set => _dataPath = value;
        }

        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
    }

    public static class ScreenCapture
    {
        /// <summary>No renderer here: writes a blank PNG of the screen's size.</summary>
        public static void CaptureScreenshot(string filename)
        {
            int w = (int)Camera.ScreenWidth, h = (int)Camera.ScreenHeight;
            // The file is written at once; Unity writes it after the current frame has been
            // rendered.
            using var file = File.Create(filename);
            new StbImageWriteSharp.ImageWriter().WritePng(new byte[w * h * 3], w, h, StbImageWriteSharp.ColorComponents.RedGreenBlue, file);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Only records the name and builds nothing; Unity replaces the current scene with the
        /// named one in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Player.Show("loading scene '" + sceneName + "'");
            Player.RequestedScene = sceneName;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList()) call();
        }

        /// <summary>A copy whose listeners on copied objects call the copies, as Instantiate does.</summary>
        internal UnityEvent CopyFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEvent)MemberwiseClone();
            copy.listeners = listeners.Select(l => l.Target is Object o && map.TryGetValue(o, out Object mapped)
                ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), mapped, l.Method) : l).ToList();
            return copy;
        }
    }
}
