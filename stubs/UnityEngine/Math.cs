// Stand-in for the Unity engine: vectors, rotations, colours and random numbers, with only the
// members that src/ and the start call.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public static readonly Vector3 zero = new Vector3(0, 0, 0);
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        // Turns a toward b by the fraction t of the angle between them, and lerps their lengths.
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            float lengthA = a.magnitude, lengthB = b.magnitude;
            if (lengthA == 0 || lengthB == 0)
                return a + (b - a) * t;
            Vector3 from = a * (1 / lengthA), to = b * (1 / lengthB);
            float cos = Math.Clamp(from.x * to.x + from.y * to.y + from.z * to.z, -1f, 1f);
            Vector3 side = to - from * cos;
            float sideLength = side.magnitude, angle = (float)Math.Acos(cos) * t;
            // Directions that line up, whether the same or opposite, are lerped here rather than
            // turned. Opposite vectors therefore shrink through zero length on the way, while
            // Unity turns them about a perpendicular axis.
            if (sideLength < 1e-6f)
                return a + (b - a) * t;
            Vector3 direction = from * (float)Math.Cos(angle) + side * ((float)Math.Sin(angle) / sideLength);
            return direction * (lengthA + (lengthB - lengthA) * t);
        }
    }

    // Kept as Euler angles in degrees.
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { eulerAngles = new Vector3(x, y, z) };
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return new Quaternion { eulerAngles = euler };
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Rect
    {
        public float width;
    }

    public static class Mathf
    {
        public static float PingPong(float t, float length)
        {
            return length - Math.Abs(t % (length * 2) - length);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }
    }

    public static class Random
    {
        /// <summary>
        /// This is unseeded, so each run draws a different sequence. There is no InitState to fix
        /// the sequence, as Unity has.
        /// </summary>
        static readonly System.Random random = new System.Random();

        public static float value { get { return (float)random.NextDouble(); } }

        // The int range leaves out its upper bound; the float range takes it in.
        public static int Range(int minInclusive, int maxExclusive)
        {
            return minInclusive < maxExclusive ? random.Next(minInclusive, maxExclusive) : minInclusive;
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
        }
    }
}
