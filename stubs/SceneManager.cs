// A plain stand-in for the Unity engine, not Unity itself: loading the scenes that the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public readonly record struct Scene(string name);

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new();
        static string current, pending;

        // Stand-in only: the host's scene, built by the given code instead of a scene file.
        public static void Register(string sceneName, Action build) => scenes[sceneName] = build;

        public static void LoadScene(string sceneName) => pending = sceneName;
        public static Scene GetActiveScene() => new(current);

        // At the end of a frame, the scene asked for replaces the current one.
        internal static void Apply()
        {
            if (pending == null) return;
            foreach (var o in Engine.Objects) o.destroyed = true;
            Engine.Objects.Clear();
            current = pending;
            pending = null;
            // An unregistered name throws here; Unity logs an error and loads nothing.
            scenes[current]();
        }
    }
}
