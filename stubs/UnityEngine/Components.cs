// A stand-in for the game engine: camera, meshes, materials, lights, audio and the other plain parts.
using System;

namespace UnityEngine
{
    /// <summary>A perspective camera from its transform and the screen size.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360.0), aspect = (float)Screen.width / Screen.height;
            var dir = new Vector3((2 * position.x / Screen.width - 1) * tan * aspect, (2 * position.y / Screen.height - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * dir);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360.0), aspect = (float)Screen.width / Screen.height;
            return new Vector3((p.x / (p.z * tan * aspect) + 1) * Screen.width / 2, (p.y / (p.z * tan) + 1) * Screen.height / 2, p.z);
        }
    }

    /// <summary>
    /// Holds no geometry in this stub, unlike Unity's Mesh with vertices and triangles.
    /// </summary>
    public class Mesh : Object { }
    public class Sprite : Object { }

    public class Material : Object
    {
        readonly System.Collections.Generic.Dictionary<string, Color> m_Colors = new System.Collections.Generic.Dictionary<string, Color>();
        /// <summary>The host's side: a blank material.</summary>
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; foreach (var kv in source.m_Colors) m_Colors[kv.Key] = kv.Value; }
        public void SetColor(string name, Color value) => m_Colors[name] = value;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh
        {
            get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; }
            set => sharedMesh = value;
        }
    }

    public class MeshRenderer : Component
    {
        Material m_Own;
        public Material sharedMaterial { get; set; }
        /// <summary>Gives the renderer its own copy of the material on first use.</summary>
        public Material material
        {
            get
            {
                if (m_Own == null || sharedMaterial != m_Own) sharedMaterial = m_Own = sharedMaterial == null ? new Material("Default") : new Material(sharedMaterial);
                return m_Own;
            }
            set => sharedMaterial = value;
        }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// An empty body here; Unity's Animator sets the named trigger parameter, which its state
        /// machine can act on.
        /// </summary>
        public void SetTrigger(string name) { }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class AudioClip : Object
    {
        /// <summary>The host's side: a silent clip of the given length.</summary>
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; }
    }

    /// <summary>Plays nothing aloud; isPlaying holds until the clip's length has passed.</summary>
    public class AudioSource : Behaviour
    {
        float m_Start = float.NegativeInfinity;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public void Play() => m_Start = Time.time;
        public bool isPlaying => clip != null && Time.time < m_Start + clip.length;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
