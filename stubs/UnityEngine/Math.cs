// Stand-in for the Unity engine, which is not rebuilt here: the values and math the scripts use,
// over System.Numerics. Angles are in degrees, as in the engine.
using System;
using System.Globalization;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);

        public static Vector2 one => new Vector2(1, 1);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z)
        {
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 up => new Vector3(0, 1, 0);

        public static Vector3 forward => new Vector3(0, 0, 1);

        public float sqrMagnitude => x * x + y * y + z * z;

        public float magnitude => (float)Math.Sqrt(sqrMagnitude);

        internal N.Vector3 Numerics => new N.Vector3(x, y, z);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * Mathf.Clamp(t, 0, 1);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    /// <summary>
    /// Euler angles turn about z, then x, then y.
    /// </summary>
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        private Quaternion(N.Quaternion q)
        {
            x = q.X;
            y = q.Y;
            z = q.Z;
            w = q.W;
        }

        public static Quaternion identity => new Quaternion(N.Quaternion.Identity);

        internal N.Quaternion Numerics => new N.Quaternion(x, y, z, w);

        public Vector3 eulerAngles
        {
            get
            {
                var ex = Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1));
                var ey = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                var ez = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
                return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
            }
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return new Quaternion(N.Quaternion.CreateFromYawPitchRoll(euler.y * Mathf.Deg2Rad, euler.x * Mathf.Deg2Rad, euler.z * Mathf.Deg2Rad));
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            return new Quaternion(N.Quaternion.Inverse(rotation.Numerics));
        }

        /// <summary>
        /// Turns forward to the direction, keeping the world up.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            // A zero direction divides zero by zero and gives NaN angles in this stub, where Unity
            // returns the identity rotation.
            var pitch = Math.Asin(-forward.y / forward.magnitude);
            var yaw = Math.Atan2(forward.x, forward.z);
            return Euler(new Vector3(Degrees(pitch), Degrees(yaw), 0));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.Numerics * b.Numerics);

        public static Vector3 operator *(Quaternion rotation, Vector3 point) => new Vector3(N.Vector3.Transform(point.Numerics, rotation.Numerics));

        private static float Degrees(double radians)
        {
            return (float)((radians / Mathf.Deg2Rad % 360 + 360) % 360);
        }
    }

    public struct Matrix4x4
    {
        private N.Matrix4x4 _matrix;

        public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            var turn = N.Matrix4x4.CreateFromQuaternion(rotation.Numerics);
            return new Matrix4x4 { _matrix = N.Matrix4x4.CreateScale(scale.Numerics) * turn * N.Matrix4x4.CreateTranslation(position.Numerics) };
        }

        public Vector3 MultiplyPoint(Vector3 point)
        {
            return new Vector3(N.Vector3.Transform(point.Numerics, _matrix));
        }

        public Matrix4x4 inverse
        {
            get
            {
                N.Matrix4x4 inverted;
                N.Matrix4x4.Invert(_matrix, out inverted);
                return new Matrix4x4 { _matrix = inverted };
            }
        }

        /// <summary>
        /// Applies b, then a.
        /// </summary>
        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            return new Matrix4x4 { _matrix = b._matrix * a._matrix };
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b) : this(r, g, b, 1)
        {
        }

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a);
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180);

        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);

        public static float Ceil(float f) => (float)Math.Ceiling(f);

        public static float Abs(float f) => Math.Abs(f);

        public static float Sin(float f) => (float)Math.Sin(f);
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>
    /// Linear between its keys, and flat past the first and last.
    /// </summary>
    public class AnimationCurve
    {
        private readonly Keyframe[] _keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            _keys = keys;
        }

        public float Evaluate(float time)
        {
            var next = Array.FindIndex(_keys, k => k.time >= time);
            if (next <= 0)
            {
                return next == 0 ? _keys[0].value : _keys.Last().value;
            }
            var from = _keys[next - 1];
            var to = _keys[next];
            // Unity eases between keys along their tangents, which Keyframe(time, value) sets
            // flat, so for keys (0, 60) and (100, 20) Unity gives about 55.8 at 20 where this
            // straight line gives 52; both give 40 at 50.
            return from.value + (to.value - from.value) * (time - from.time) / (to.time - from.time);
        }
    }
}
