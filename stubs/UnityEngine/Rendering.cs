// Stand-in for the Unity engine's rendering and animation parts (no engine here): they hold values only, nothing is drawn or animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Any name gives a new shader here, whereas Unity's Shader.Find returns null when no
            // shader has that name.
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        internal Renderer owner;   // the renderer whose own copy this is

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return colors.TryGetValue(name, out Color v) ? v : Color.white; }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture v) ? v : null; }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = (Material[])value.Clone(); }
        }

        // The first get makes this renderer's own copy, as Unity does.
        public Material material
        {
            get { return shared.Length > 0 ? Own(0) : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++)
                {
                    Own(i);
                }
                return sharedMaterials;
            }
            set { sharedMaterials = value; }
        }

        Material Own(int index)
        {
            Material m = shared[index];
            if (m != null && m.owner != this)
            {
                Material[] copy = (Material[])shared.Clone();
                m = new Material(m);
                m.name += " (Instance)";
                m.owner = this;
                copy[index] = m;
                shared = copy;
            }
            return m;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class GUITexture : Behaviour
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Texture texture;
        public Rect pixelInset;
    }

    public class Camera : Behaviour
    {
        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.gameObject.activeInHierarchy && camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }
    }

    public class Avatar : Object
    {
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
    }

    public struct AnimatorStateInfo
    {
        readonly string fullName;

        internal AnimatorStateInfo(string fullName)
        {
            this.fullName = fullName;
        }

        public int nameHash { get { return fullPathHash; } }
        public int fullPathHash { get { return Animator.StringToHash(fullName); } }
        public int shortNameHash { get { return Animator.StringToHash(fullName.Substring(fullName.LastIndexOf('.') + 1)); } }

        // Matches "Layer.State" or the state's name alone.
        public bool IsName(string name)
        {
            return name == fullName || name == fullName.Substring(fullName.LastIndexOf('.') + 1);
        }
    }

    public class Animator : Behaviour
    {
        public const string DefaultState = "Base Layer.Idle";
        public Avatar avatar;
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        readonly List<KeyValuePair<int, string>> leads = new List<KeyValuePair<int, string>>();

        // Unity hashes names with CRC-32.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (char c in name)
            {
                crc ^= (byte)c;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return (int)~crc;
        }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return bools.TryGetValue(id, out bool v) && v; }

        // Told by the host: while the bool is true the animator is in that state ("Layer.State"; a bare
        // name is on the base layer).
        internal void LeadsTo(string boolName, string stateName)
        {
            int id = StringToHash(boolName);
            leads.RemoveAll(l => l.Key == id);
            leads.Add(new KeyValuePair<int, string>(id, stateName.Contains(".") ? stateName : "Base Layer." + stateName));
        }

        /// <summary>
        /// The layerIndex argument is ignored, and the state switches the moment a bool changes,
        /// with none of Unity's transition time; the first registered lead whose bool is true wins,
        /// otherwise the default state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            foreach (KeyValuePair<int, string> lead in leads)
            {
                if (GetBool(lead.Key))
                {
                    return new AnimatorStateInfo(lead.Value);
                }
            }
            return new AnimatorStateInfo(DefaultState);
        }
    }
}
