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

        public Color GetColor(string name) => colors.TryGetValue(name, out var color) ? color : Color.black;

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

    public class LineRenderer : Component
    {
        Vector3[] positions = new Vector3[2];

        public float startWidth { get; private set; } = 1;
        public float endWidth { get; private set; } = 1;
        public int positionCount => positions.Length;

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetVertexCount(int count) => Array.Resize(ref positions, count);

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public Vector3 GetPosition(int index) => positions[index];

        internal override void CopyFrom(Component original, Func<Object, Object> remap)
        {
            var line = (LineRenderer)original;
            positions = (Vector3[])line.positions.Clone();
            startWidth = line.startWidth;
            endWidth = line.endWidth;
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

    // Play records the state name in currentState.
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1;
        public string currentState { get; private set; }

        // A clip's animation event: the method registered for the state is sent to the scripts of
        // the animated object.
        public void Play(string stateName)
        {
            currentState = stateName;
            if (Engine.AnimationEvents.TryGetValue(stateName, out var method))
            {
                foreach (var b in gameObject.GetComponents<MonoBehaviour>()) Engine.Send(b, method);
            }
        }

        internal override void CopyFrom(Component original, Func<Object, Object> remap)
        {
            base.CopyFrom(original, remap);
            var animator = (Animator)original;
            speed = animator.speed;
            currentState = animator.currentState;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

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
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider?.gameObject;
    }
}
