using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // Small helpers for the shapes the scene builders repeat.
    public static class Build
    {
        // a new GameObject, under parent when given, with a tag when given
        public static GameObject Obj(string name, Transform parent = null, string tag = null)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                go.transform.parent = parent;
            }
            if (tag != null)
            {
                go.tag = tag;
            }
            return go;
        }

        // an object with a component, returns the component
        public static T Add<T>(string name, Transform parent = null, string tag = null) where T : Component
        {
            return Obj(name, parent, tag).AddComponent<T>();
        }

        // a UI Text object named name (its text set)
        public static Text Label(string name, Transform parent, string text = "")
        {
            var label = Add<Text>(name, parent);
            label.text = text;
            return label;
        }

        // a panel object (inactive unless active = true)
        public static GameObject Panel(string name, Transform parent, bool active = false)
        {
            var panel = Obj(name, parent);
            panel.SetActive(active);
            return panel;
        }

        // a dormant prefab object (Host.Prefab) with these components added
        public static GameObject Prefab(string name, string tag = null, params System.Type[] components)
        {
            var go = Host.Prefab(name);
            if (tag != null)
            {
                go.tag = tag;
            }
            foreach (var type in components)
            {
                go.AddComponent(type);
            }
            return go;
        }

        // art placeholders
        public static AudioClip Clip(string name, float seconds = 1f)
        {
            return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
        }

        public static Texture2D Texture(string name)
        {
            var texture = new Texture2D(1, 1);
            texture.name = name;
            return texture;
        }

        public static Material Material(string name)
        {
            var material = new Material(Shader.Find("Standard"));
            material.name = name;
            return material;
        }

        // a collider of that size on go
        public static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
        {
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }
    }
}
