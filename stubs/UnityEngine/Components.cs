// Stand-in for the Unity engine's built-in components that the game's scripts use: no renderer,
// physics or audio; each keeps its state, and what a person would see or hear is printed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class SpriteRenderer : Component
    {
        public Color color { get; set; } = Color.white;
    }

    public sealed class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
        public float angularVelocity { get; set; }
    }

    public class Collider2D : Behaviour
    {
    }

    public sealed class EdgeCollider2D : Collider2D
    {
    }

    public sealed class Collision2D
    {
        public Collision2D(Vector2 relativeVelocity)
        {
            this.relativeVelocity = relativeVelocity;
        }

        public Vector2 relativeVelocity { get; private set; }
    }

    public sealed class AudioSource : Behaviour
    {
        public float pitch { get; set; } = 1;

        public void Play()
        {
            Console.WriteLine("[sound] " + gameObject.name + (pitch == 1 ? "" : " at pitch " + pitch.ToString("0.00")));
        }
    }

    public sealed class AnimationClip : Object
    {
    }

    public sealed class AnimationState
    {
        public float speed { get; set; } = 1;
    }

    public sealed class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationClip clip { get; set; }

        public AnimationState this[string clipName]
        {
            get
            {
                if (!states.ContainsKey(clipName))
                    states[clipName] = new AnimationState();
                return states[clipName];
            }
        }

        public void Play()
        {
            Console.WriteLine("[animation] " + gameObject.name + " plays " + clip.name);
        }

        // Clips are not animated here, so a stopped one has nothing left to do.
        public void Stop()
        {
        }
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; }

        // The active camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                var camera = (Camera)Engine.Find(typeof(Camera));
                return camera != null && camera.tag == "MainCamera" ? camera : null;
            }
        }

        // Orthographic: 0..1 across the view, the aspect taken from the screen.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float height = 2 * orthographicSize;
            float width = height * Screen.width / Screen.height;
            return new Vector3((position.x - eye.x) / width + 0.5f, (position.y - eye.y) / height + 0.5f, position.z - eye.z);
        }
    }
}
