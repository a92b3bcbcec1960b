// Stands in for the Unity engine: vectors, rotations (yaw turns only, all this game makes) and Mathf
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0.0f);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 up => new Vector3(0.0f, 1.0f, 0.0f);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 Normalize(Vector3 v) => v.magnitude > 1e-5f ? v * (1.0f / v.magnitude) : new Vector3();
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0.0f, 1.0f);

        //Angle in degrees from one vector to another, positive clockwise about the axis seen from above (+z to +x is +90)
        public static float SignedAngle(Vector3 from, Vector3 to, Vector3 axis)
        {
            Vector3 cross = new Vector3(from.y * to.z - from.z * to.y, from.z * to.x - from.x * to.z, from.x * to.y - from.y * to.x);
            float dot = from.x * to.x + from.y * to.y + from.z * to.z;
            float angle = MathF.Atan2(cross.magnitude, dot) * 180.0f / Mathf.PI;
            return cross.x * axis.x + cross.y * axis.y + cross.z * axis.z < 0 ? -angle : angle;
        }

        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    /// <summary>
    /// A rotation about the y axis only, kept as its yaw in degrees within [0, 360)
    /// </summary>
    public struct Quaternion
    {
        float _yaw;

        public Vector3 eulerAngles => new Vector3(0.0f, _yaw, 0.0f);

        /// <summary>
        /// The x and z angles are ignored here, so pitch and roll are dropped, unlike Unity's
        /// Quaternion.Euler, which keeps all three.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { _yaw = (y % 360.0f + (y < 0.0f ? 360.0f : 0.0f)) % 360.0f };
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
        public static Quaternion operator *(Quaternion a, Quaternion b) => Euler(0.0f, a._yaw + b._yaw, 0.0f);
    }

    public class Transform : Component
    {
        /// <summary>
        /// Plain fields with no parent transform, so position is both world and local; in Unity
        /// these are properties in world space that a parent's movement changes.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation;

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        //Yaw 0 faces +z, yaw 90 faces +x
        public Vector3 forward => new Vector3(MathF.Sin(rotation.eulerAngles.y * Mathf.PI / 180.0f), 0.0f, MathF.Cos(rotation.eulerAngles.y * Mathf.PI / 180.0f));
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;

        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int i) => Math.Abs(i);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Round(float f) => MathF.Round(f);
        public static int RoundToInt(float f) => (int)MathF.Round(f);
        public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static bool Approximately(float a, float b) => Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);

        //Lerps the shortest way round between two angles in degrees
        public static float LerpAngle(float a, float b, float t)
        {
            float delta = ((b - a) % 360.0f + 360.0f) % 360.0f;
            return a + (delta > 180.0f ? delta - 360.0f : delta) * Clamp(t, 0.0f, 1.0f);
        }
    }
}
