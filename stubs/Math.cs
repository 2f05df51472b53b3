// Stand-in for the math types of the Unity engine, written for this project from the calls that
// src/ makes. It is not Unity: Unity cannot run here.
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public static readonly Vector3 down = new Vector3(0, -1, 0);

        public Vector3(float x, float y, float z = 0) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
            return a + (b - a) * System.Math.Clamp(t, 0, 1);
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
            Vector3 gap = target - current;
            float distance = (float)System.Math.Sqrt(gap.x * gap.x + gap.y * gap.y + gap.z * gap.z);
            if (distance <= maxDistanceDelta || distance == 0) {
                return target;
            }
            return current + gap / distance * maxDistanceDelta;
        }

        // One decimal, as GameController's velocity comparison expects.
        public override string ToString() {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static readonly Quaternion identity = new Quaternion(0, 0, 0, 1);

        public Quaternion(float x, float y, float z, float w) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        internal static Quaternion AngleAxis(float degrees, Vector3 axis) {
            double half = degrees * System.Math.PI / 360;
            float s = (float)System.Math.Sin(half);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)System.Math.Cos(half));
        }

        // Rotates about z, then x, then y.
        public static Quaternion Euler(Vector3 degrees) {
            return AngleAxis(degrees.y, new Vector3(0, 1, 0)) * AngleAxis(degrees.x, new Vector3(1, 0, 0)) * AngleAxis(degrees.z, new Vector3(0, 0, 1));
        }

        public Vector3 eulerAngles {
            get {
                double ex = System.Math.Asin(System.Math.Clamp(-2 * (y * z - w * x), -1, 1));
                double ey = System.Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                double ez = System.Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
                return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
            }
        }

        private static float Degrees(double radians) {
            return (float)((radians * 180 / System.Math.PI % 360 + 360) % 360);
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
            t = System.Math.Clamp(t, 0, 1);
            float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
            Quaternion q = new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t, a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t);
            float length = (float)System.Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }
    }

    public struct Color
    {
        public float r, g, b;

        public Color(float r, float g, float b) {
            this.r = r;
            this.g = g;
            this.b = b;
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return System.Math.Abs(f); }
        public static float Round(float f) { return (float)System.Math.Round(f); }

        /// <summary>
        /// Unlike Unity's PingPong, which first wraps t into 0 to twice length, the remainder here
        /// keeps a negative t negative: PingPong(-0.5, 1) gives -0.5 here and 0.5 in Unity.
        /// </summary>
        public static float PingPong(float t, float length) {
            float phase = t % (2 * length);
            return length - System.Math.Abs(phase - length);
        }
    }

    public static class Random
    {
        private static readonly System.Random source = new System.Random();

        /// <summary>
        /// Unity's float Range can return max; NextSingle stays below 1, so here max is never
        /// reached.
        /// </summary>
        public static float Range(float min, float max) {
            return min + (max - min) * source.NextSingle();
        }
    }
}
