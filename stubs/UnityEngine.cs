// Stand-in for the Unity engine (namespace UnityEngine). Not Unity: only the members that src/, the
// example and the tests call. The vector math is real and keeps Unity's axes (x right, y up,
// z forward); nothing runs a message by itself, the example does the engine's part.
using System;
using System.Collections.Generic;
using System.Reflection;
using Numerics = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        // Runs the method of that name, public or private and without parameters, if the object has one.
        protected static void RunMessage(object target, string methodName)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public |
                    BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(target, null);
                    return;
                }
            }
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Unity's CreateInstance runs the new asset's Awake and OnEnable, but this stub only
        /// constructs the asset, so Scene.Build sends OnEnable itself.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }

        // What the engine does for an asset's messages (OnEnable), by name.
        public void SendMessage(string methodName)
        {
            RunMessage(this, methodName);
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public Transform transform { get; } = new Transform();

        /// <summary>
        /// Unity runs Awake and OnEnable on a component added to an active GameObject. This stub
        /// runs neither, so Scene.Build sends OnEnable and Start itself.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        // Runs the method on every component that has it, as Unity does for messages and animation events.
        public void SendMessage(string methodName)
        {
            // Here a name that no component has does nothing, whereas Unity's SendMessage by
            // default reports an error when there is no receiver.
            foreach (Component component in components)
            {
                RunMessage(component, methodName);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 forward => rotation * Vector3.forward;
    }

    public class Collider : Component
    {
    }

    public class CapsuleCollider : Collider
    {
        public float radius, height;
        public Vector3 center;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size;
    }

    public struct LayerMask
    {
    }

    public enum QueryTriggerInteraction
    {
        Ignore
    }

    public class Texture2D : Object
    {
    }

    public class Animator : Component
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        // The name of the state last played, so that a run or a test can read what reached it.
        public string LastPlayedState { get; private set; }

        /// <summary>
        /// Play only records the name, and no state runs. With no controller, parameters are kept
        /// for any name.
        /// </summary>
        public void Play(string stateName) => LastPlayedState = stateName;
        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetFloat(string name, float value) => floats[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    /// <summary>
    /// deltaTime stays 0 until the example sets it, and FixedUpdate reads the same value. Unity
    /// sets it each frame itself and gives the fixed step inside FixedUpdate.
    /// </summary>
    public static class Time
    {
        // Set by the frame loop before each frame.
        public static float deltaTime;
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard output, so a log line lands among the example's status lines.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public const float Rad2Deg = 180f / MathF.PI;
        public const float Deg2Rad = MathF.PI / 180f;

        public static float Exp(float power) => MathF.Exp(power);
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0f, 0f);

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        // Approximate, as in Unity; Equals stays exact.
        public static bool operator ==(Vector2 a, Vector2 b)
        {
            float dx = a.x - b.x, dy = a.y - b.y;
            return dx * dx + dy * dy < 1e-10f;
        }

        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public override bool Equals(object other) => other is Vector2 v && x == v.x && y == v.y;
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);

        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => MathF.Sqrt(sqrMagnitude);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        public static Vector3 Cross(Vector3 a, Vector3 b) =>
            new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);

        // Turns the direction of a toward b by the fraction t of the angle between them, and blends the lengths.
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            float lengthA = a.magnitude, lengthB = b.magnitude;
            if (lengthA < 1e-5f || lengthB < 1e-5f)
            {
                return Lerp(a, b, t);
            }
            Vector3 from = a / lengthA, to = b / lengthB;
            float angle = MathF.Acos(Math.Clamp(Dot(from, to), -1f, 1f)) * Mathf.Rad2Deg;
            Vector3 axis = Cross(from, to);
            if (axis.sqrMagnitude < 1e-10f)
            {
                // Opposite directions: turn about the upward axis, or about x for vertical ones.
                axis = MathF.Abs(from.y) < 0.99f ? ProjectOnPlane(up, from) : right;
            }
            return Quaternion.AngleAxis(angle * t, axis) * from * (lengthA + (lengthB - lengthA) * t);
        }

        public static Vector3 Project(Vector3 vector, Vector3 onNormal)
        {
            float sqrLength = onNormal.sqrMagnitude;
            return sqrLength < 1e-12f ? zero : onNormal * (Dot(vector, onNormal) / sqrLength);
        }

        public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal) => vector - Project(vector, planeNormal);

        public static Vector3 ClampMagnitude(Vector3 vector, float maxLength) =>
            vector.sqrMagnitude > maxLength * maxLength ? vector.normalized * maxLength : vector;

        internal Numerics.Vector3 ToNumerics() => new Numerics.Vector3(x, y, z);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        private Quaternion(Numerics.Quaternion q)
        {
            x = q.X;
            y = q.Y;
            z = q.Z;
            w = q.W;
        }

        public static Quaternion identity => new Quaternion(Numerics.Quaternion.Identity);

        private Numerics.Quaternion ToNumerics() => new Numerics.Quaternion(x, y, z, w);

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            Numerics.Vector3 v = Numerics.Vector3.Transform(point.ToNumerics(), rotation.ToNumerics());
            return new Vector3(v.X, v.Y, v.Z);
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis) =>
            new Quaternion(Numerics.Quaternion.CreateFromAxisAngle(axis.normalized.ToNumerics(), angle * Mathf.Deg2Rad));

        // Degrees, turned about z, then x, then y.
        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion(Numerics.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));

        // The rotation that takes z to forward and y as near to upwards as it can.
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 f = forward.normalized;
            Vector3 r = Vector3.Cross(upwards, f).normalized;
            Vector3 u = Vector3.Cross(f, r);
            Numerics.Matrix4x4 basis = new Numerics.Matrix4x4(r.x, r.y, r.z, 0f, u.x, u.y, u.z, 0f, f.x, f.y, f.z, 0f,
                0f, 0f, 0f, 1f);
            return new Quaternion(Numerics.Quaternion.Normalize(Numerics.Quaternion.CreateFromRotationMatrix(basis)));
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspectorAttribute : Attribute
    {
    }
}
