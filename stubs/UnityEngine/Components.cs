// Stand-in for the Unity engine's built-in components and assets that the game touches: renderers,
// colliders, the camera, audio, animation, particles, materials, textures and text assets. They keep
// state only; nothing is drawn or heard.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>What builds an object's mesh (tk2d's sprites and texts) gives its unscaled size.</summary>
    public interface IMeshBuilder
    {
        Vector3 meshSize { get; }
    }

    public class Renderer : Behaviour
    {
        /// <summary>World box of the mesh: its size times the world scale, centred on the object.</summary>
        public Bounds bounds
        {
            get
            {
                IMeshBuilder mesh = gameObject.components.OfType<IMeshBuilder>().FirstOrDefault();
                Vector3 size = mesh == null ? Vector3.zero : Vector3.Scale(mesh.meshSize, transform.lossyScale);
                return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Behaviour
    {
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 s = Vector3.Scale(size, scale);
                return new Bounds(transform.position + Vector3.Scale(center, scale), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>The front-most (lowest z) active collider that a ray along z meets.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit { collider = HitTest(ray.origin) };
            return hitInfo.collider != null;
        }

        internal static Collider HitTest(Vector3 point)
        {
            return EngineHost.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>())
                .Where(c => c.enabled && c.bounds.ContainsXY(point)).OrderBy(c => c.bounds.center.z).FirstOrDefault();
        }
    }

    /// <summary>Screen and world are the same here: a screen point is a world point.</summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return (Camera)FindObjectsOfType(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }

        public Ray ScreenPointToRay(Vector3 position) { return new Ray(position, Vector3.forward); }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        private bool _playing;
        private float _startTime;

        /// <summary>Stays true until Stop, or until the clip has run its length.</summary>
        public bool isPlaying
        {
            get { return _playing && (clip == null || Time.time < _startTime + clip.length); }
        }

        /// <summary>A disabled source, or one on an inactive object, does not play.</summary>
        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            _playing = true;
            _startTime = Time.time;
        }

        public void Stop() { _playing = false; }
    }

    public class AnimationState
    {
        public string name;
        public float length;
    }

    /// <summary>Every clip lasts clipLength seconds; nothing moves.</summary>
    public class Animation : Behaviour
    {
        public float clipLength = 1f;
        private string _clip;
        private float _startTime;

        public AnimationState this[string name]
        {
            get { return new AnimationState { name = name, length = clipLength }; }
        }

        public string playingClip { get { return isPlaying ? _clip : null; } }

        public bool isPlaying { get { return _clip != null && Time.time < _startTime + clipLength; } }

        public bool Play() { return Play("default"); }

        public bool Play(string animation)
        {
            _clip = animation;
            _startTime = Time.time;
            return true;
        }
    }

    public class ParticleEmitter : Component
    {
        public bool emit;
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> Shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            Shader shader;
            if (!Shaders.TryGetValue(name, out shader)) Shaders[name] = shader = new Shader { name = name };
            return shader;
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Texture GetTexture(string propertyName)
        {
            Texture texture;
            _textures.TryGetValue(propertyName, out texture);
            return texture;
        }

        public void SetTexture(string propertyName, Texture texture) { _textures[propertyName] = texture; }
    }

    /// <summary>Reads file:// addresses only.</summary>
    public class WWW
    {
        public readonly byte[] bytes;

        /// <summary>A file that cannot be read leaves no bytes.</summary>
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            try { bytes = File.ReadAllBytes(path); }
            catch (IOException) { }
        }

        /// <summary>The file is read in the constructor.</summary>
        public bool isDone { get { return true; } }

        /// <summary>Takes the width and height from a PNG header; anything else leaves the texture as it was.</summary>
        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (bytes == null || bytes.Length < 24 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G') return;
            tex.width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
            tex.height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes;

        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }

    /// <summary>Editor drawing; nothing to do outside the editor.</summary>
    public static class Gizmos
    {
        public static void DrawIcon(Vector3 center, string name) { }
    }
}
