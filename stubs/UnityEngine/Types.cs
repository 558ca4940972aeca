// Stand-in for the engine's small types: vectors, attributes, art, animation, logging, math and saved preferences
// (kept in memory for the life of the process).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3();
    }

    public struct Quaternion
    {
        /// <summary>
        /// Has no fields, so identity here is an empty value, unlike Unity's (0, 0, 0, 1).
        /// </summary>
        public static Quaternion identity => new Quaternion();
    }

    public struct Color { }

    public class HideInInspector : Attribute { }

    public class SerializeField : Attribute { }

    // A blank placeholder for the art.
    public class Sprite : Object { }

    public class Animation : Component { }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard output, unlike Unity's Debug.Log, which goes to the engine's log and
        /// console.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key) => prefs.TryGetValue(key, out object value) && value is int i ? i : 0;
        public static string GetString(string key) => prefs.TryGetValue(key, out object value) && value is string s ? s : "";
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
    }
}
