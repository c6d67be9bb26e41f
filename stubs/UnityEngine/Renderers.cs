// Stand-in for the Unity API (sprites, renderers, animator, audio, text mesh, 2D colliders: plain state, nothing drawn), not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(1, 1, 0));

        internal Sprite()
        {
        }
    }

    public class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color color) => colors[name] = color;

        internal Material Copy()
        {
            var copy = new Material { name = name };
            foreach (var pair in colors) copy.colors[pair.Key] = pair.Value;
            return copy;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        // The sprite's size times the transform's lossy scale, centred on the transform.
        public Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                Vector3 size = Vector3.Scale(sprite.bounds.size, transform.lossyScale);
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)));
            }
        }

        internal override void CopyFrom(Component original, Func<Object, Object> remap)
        {
            var renderer = (SpriteRenderer)original;
            sprite = renderer.sprite;
            color = renderer.color;
        }
    }

    // Nothing is drawn, so the line's widths and points are not kept.
    public class LineRenderer : Component
    {
        public void SetWidth(float start, float end)
        {
        }

        public void SetVertexCount(int count)
        {
        }

        public void SetPosition(int index, Vector3 position)
        {
        }
    }

    public class TrailRenderer : Component
    {
        public Material material { get; set; } = new Material();

        internal override void CopyFrom(Component original, Func<Object, Object> remap)
        {
            material = ((TrailRenderer)original).material.Copy();
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";

        internal override void CopyFrom(Component original, Func<Object, Object> remap)
        {
            text = ((TextMesh)original).text;
        }
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1;

        // A clip's animation event: the method registered for the state is sent to the scripts of
        // the animated object.
        public void Play(string stateName)
        {
            if (Engine.AnimationEvents.TryGetValue(stateName, out var method))
            {
                foreach (var b in gameObject.GetComponents<MonoBehaviour>()) Engine.Send(b, method);
            }
        }

        internal override void CopyFrom(Component original, Func<Object, Object> remap)
        {
            base.CopyFrom(original, remap);
            speed = ((Animator)original).speed;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        // Nothing is heard.
        public void Play()
        {
        }

        internal override void CopyFrom(Component original, Func<Object, Object> remap)
        {
            base.CopyFrom(original, remap);
            clip = ((AudioSource)original).clip;
        }
    }

    // A circle of the given radius in x, y; see Engine.Step for OnTriggerEnter2D.
    public class Collider2D : Behaviour
    {
        public float radius = 0.5f;

        internal override void CopyFrom(Component original, Func<Object, Object> remap)
        {
            base.CopyFrom(original, remap);
            radius = ((Collider2D)original).radius;
        }
    }

    public class Collision2D
    {
    }
}
