// A plain stand-in for the Unity engine, not Unity itself: the player loop, its clock, input and camera.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // Stand-in only: what the host drives, one Frame call a frame, in Unity's order.
    public static class Engine
    {
        public static readonly List<GameObject> Objects = new();
        internal static readonly List<Coroutine> Routines = new();
        internal static double Clock;
        static readonly HashSet<(CircleCollider2D, CircleCollider2D)> touching = new();

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Clock += deltaTime;
            var live = Objects.ToArray();
            var behaviours = live.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
            foreach (var b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }

            var colliders = live.SelectMany(o => o.components.OfType<CircleCollider2D>()).ToArray();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    float reach = a.radius + b.radius;
                    bool overlap = (a.transform.position - b.transform.position).sqrMagnitude < reach * reach;
                    // Any two circle colliders in reach get trigger messages, with no Rigidbody2D
                    // or trigger flag, unlike Unity, which needs a Rigidbody2D and a trigger
                    // collider.
                    if (overlap ? touching.Add((a, b)) : touching.Remove((a, b)))
                    {
                        Send(a.gameObject, overlap ? "OnTriggerEnter2D" : "OnTriggerExit2D", b);
                        Send(b.gameObject, overlap ? "OnTriggerEnter2D" : "OnTriggerExit2D", a);
                    }
                }

            foreach (var b in behaviours) Call(b, "Update");

            foreach (var c in Routines.ToArray())
                if (c.owner.gameObject.destroyed || (Clock >= c.resumeAt - 1e-6 && !c.Step()))
                    Routines.Remove(c);

            var camera = Camera.main;
            foreach (var o in Objects.ToArray())
            {
                bool inView = camera && camera.InView(o.transform.position);
                // Sent to any object whose position leaves the camera bounds; Unity sends
                // OnBecameInvisible only to objects with a renderer.
                if (o.visible && !inView) Send(o, "OnBecameInvisible");
                o.visible = inView;
            }

            Objects.RemoveAll(o => o.destroyed);
            touching.RemoveWhere(p => p.Item1.gameObject.destroyed || p.Item2.gameObject.destroyed);
            Input.pressed.Clear();
            SceneManagement.SceneManager.Apply();
        }

        static void Send(GameObject o, string method, params object[] args)
        {
            foreach (var b in o.components.OfType<MonoBehaviour>().ToArray()) Call(b, method, args);
        }

        // A destroyed object gets no more calls; a message reaches public and private methods alike.
        static void Call(MonoBehaviour b, string method, params object[] args)
        {
            if (!b.gameObject.destroyed)
                b.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                    ?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;

        // Runs the routine up to its next yield; false when it has ended.
        internal bool Step()
        {
            if (!routine.MoveNext()) return false;
            // WaitForSecondsRealtime waits on this frame clock here, whereas Unity's waits on
            // real, unscaled time.
            resumeAt = Engine.Clock + ((routine.Current as WaitForSecondsRealtime)?.time ?? 0);
            return true;
        }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float time;

        public WaitForSecondsRealtime(float time) => this.time = time;
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public enum KeyCode { Escape, Mouse0 }

    public static class Input
    {
        public static Vector3 mousePosition;
        internal static readonly HashSet<KeyCode> pressed = new();

        // Stand-in only: the host presses a key or button, held for one frame.
        public static void Press(KeyCode key) => pressed.Add(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && pressed.Contains(KeyCode.Mouse0);
    }

    // An orthographic camera: pixels map to world units around it, and the same bounds are its view.
    public class Camera : Component
    {
        public float orthographicSize = 5;
        public int pixelWidth = 800, pixelHeight = 600;

        /// <summary>
        /// The first camera found, whereas Unity's Camera.main is the enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => Engine.Objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = orthographicSize * 2 / pixelHeight;
            return transform.position + new Vector3((position.x - pixelWidth / 2f) * unit, (position.y - pixelHeight / 2f) * unit, position.z);
        }

        internal bool InView(Vector3 position)
        {
            var d = position - transform.position;
            return Math.Abs(d.y) <= orthographicSize && Math.Abs(d.x) <= orthographicSize * pixelWidth / pixelHeight;
        }
    }
}
