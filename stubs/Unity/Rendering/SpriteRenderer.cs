// Stand-in for UnityEngine's SpriteRenderer and Material: a material is a named set of shader
// float properties; a renderer's `material` gives it its own copy of the shared material on first use.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name;
            foreach (var pair in source.floats)
            {
                floats[pair.Key] = pair.Value;
            }
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out float v) ? v : 0f;
        }

    }

    public class SpriteRenderer : Component
    {
        private bool ownMaterial;

        public Sprite sprite;
        public Color color = Color.white;
        public Material sharedMaterial;

        /// <summary>The renderer's own material: the shared one is copied once, so others using it are not changed.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = false;
            }
        }
    }
}
