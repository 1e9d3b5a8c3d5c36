// Stand-in for the host SDK's math library (vectors, matrices, Euler angles), written for this
// project so that the add-in builds and runs without the host. The math here is real.
using System;

namespace ABB.Robotics.Math
{
    /// <summary>
    /// Vectors, column-stored 4x4 transforms, planes and a three-point circle, all computed with
    /// plain double arithmetic. Matrix4 builds its axes from ZYX Euler angles and reads them back,
    /// and it composes, maps and inverts through Vector3 dot and cross products. Plane normalizes
    /// its normal once, in its constructor, and mirrors points about it. ThreePointCircle takes the
    /// circumcentre from cross products of the two edge vectors and returns false when the points
    /// are collinear.
    /// </summary>
    public enum Axis { X = 0, Y = 1, Z = 2, AxisZ = 2 }

    public struct Vector3
    {
        public double x, y, z;
        public Vector3(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 ZeroVector => new Vector3(0, 0, 0);
        public double Length() => System.Math.Sqrt(x * x + y * y + z * z);
        public void Normalize()
        {
            double l = Length();
            if (l > 0) { x /= l; y /= l; z /= l; }
        }
        public double Dot(Vector3 v) => x * v.x + y * v.y + z * v.z;
        public Vector3 Cross(Vector3 v) => new Vector3(y * v.z - z * v.y, z * v.x - x * v.z, x * v.y - y * v.x);
        public bool AlmostEquals(Vector3 v) => (this - v).Length() < 1e-6;
        public double Distance(Vector3 v) => (this - v).Length();
        public double this[int i]
        {
            get => i == 0 ? x : i == 1 ? y : z;
            set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
        }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, double s) => new Vector3(a.x * s, a.y * s, a.z * s);
        public static Vector3 operator *(double s, Vector3 a) => a * s;
        public static Vector3 operator /(Vector3 a, double s) => new Vector3(a.x / s, a.y / s, a.z / s);
        public override string ToString() => $"[{x}, {y}, {z}]";
    }

    public struct Vector4
    {
        public double x, y, z, w;
        public Vector4(double x, double y, double z, double w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public Vector4(Vector3 v, double w) : this(v.x, v.y, v.z, w) { }
        public Vector3 Vec3 => new Vector3(x, y, z);
    }

    /// <summary>A rigid or general 4x4 transform stored by columns: x, y, z axes and t translation.</summary>
    public struct Matrix4
    {
        public Vector4 x, y, z, t;

        public static Matrix4 Identity => new Matrix4(new Vector3(0, 0, 0));

        public Matrix4(Vector3 translation) : this(translation, new Vector3(0, 0, 0)) { }

        /// <summary>Translation and Euler angles (radians) applied as Rz * Ry * Rx.</summary>
        public Matrix4(Vector3 translation, Vector3 eulerZYX)
        {
            double cx = System.Math.Cos(eulerZYX.x), sx = System.Math.Sin(eulerZYX.x);
            double cy = System.Math.Cos(eulerZYX.y), sy = System.Math.Sin(eulerZYX.y);
            double cz = System.Math.Cos(eulerZYX.z), sz = System.Math.Sin(eulerZYX.z);
            x = new Vector4(cz * cy, sz * cy, -sy, 0);
            y = new Vector4(cz * sy * sx - sz * cx, sz * sy * sx + cz * cx, cy * sx, 0);
            z = new Vector4(cz * sy * cx + sz * sx, sz * sy * cx - cz * sx, cy * cx, 0);
            t = new Vector4(translation, 1);
        }

        public Vector3 Translation
        {
            get => t.Vec3;
            set => t = new Vector4(value, 1);
        }

        public Vector3 EulerZYX
        {
            set => this = new Matrix4(Translation, value);
            get
            {
                double sy = -x.z;
                if (System.Math.Abs(sy) > 1 - 1e-12)
                    return new Vector3(System.Math.Atan2(-z.y, y.y), System.Math.Asin(System.Math.Max(-1, System.Math.Min(1, sy))), 0);
                return new Vector3(System.Math.Atan2(y.z, z.z), System.Math.Asin(sy), System.Math.Atan2(x.y, x.x));
            }
        }

        public Vector3 GetAxisVector(Axis axis) => axis == Axis.X ? x.Vec3 : axis == Axis.Y ? y.Vec3 : z.Vec3;

        public Vector3 MultiplyVector(Vector3 v) => x.Vec3 * v.x + y.Vec3 * v.y + z.Vec3 * v.z;
        public Vector3 MultiplyPoint(Vector3 p) => MultiplyVector(p) + t.Vec3;

        public static Matrix4 operator *(Matrix4 a, Matrix4 b)
        {
            Matrix4 r = Identity;
            r.x = new Vector4(a.MultiplyVector(b.x.Vec3), 0);
            r.y = new Vector4(a.MultiplyVector(b.y.Vec3), 0);
            r.z = new Vector4(a.MultiplyVector(b.z.Vec3), 0);
            r.t = new Vector4(a.MultiplyPoint(b.t.Vec3), 1);
            return r;
        }

        /// <summary>General inverse of the affine 3x4 part.</summary>
        public Matrix4 Inverse()
        {
            Vector3 a = x.Vec3, b = y.Vec3, c = z.Vec3;
            double det = a.Dot(b.Cross(c));
            Vector3 r0 = b.Cross(c) / det, r1 = c.Cross(a) / det, r2 = a.Cross(b) / det;
            Matrix4 m = Identity;
            m.x = new Vector4(r0.x, r1.x, r2.x, 0);
            m.y = new Vector4(r0.y, r1.y, r2.y, 0);
            m.z = new Vector4(r0.z, r1.z, r2.z, 0);
            m.t = new Vector4(-m.MultiplyVector(t.Vec3), 1);
            return m;
        }

        public Matrix4 InverseRigid() => Inverse();
        public void InvertRigid() => this = Inverse();

        public bool AlmostEquals(Matrix4 m) =>
            x.Vec3.AlmostEquals(m.x.Vec3) && y.Vec3.AlmostEquals(m.y.Vec3) && z.Vec3.AlmostEquals(m.z.Vec3) && t.Vec3.AlmostEquals(m.t.Vec3);
    }

    /// <summary>A plane through a point with a normal.</summary>
    public struct Plane
    {
        public Vector3 Point, Normal;
        public Plane(Vector3 point, Vector3 normal) { Point = point; Normal = normal; Normal.Normalize(); }
        /// <summary>The plane through the frame's origin whose normal is the frame's given axis.</summary>
        public Plane(Matrix4 frame, Axis normalAxis) : this(frame.Translation, frame.GetAxisVector(normalAxis)) { }
        public Vector3 Mirror(Vector3 p) => p - Normal * (2 * (p - Point).Dot(Normal));
    }

    public static class MathFunctions
    {
        /// <summary>The circle through three points: false where they are collinear.</summary>
        public static bool ThreePointCircle(Vector3 p1, Vector3 p2, Vector3 p3, out double radius, out Vector3 center, out Vector3 normal)
        {
            Vector3 a = p2 - p1, b = p3 - p1;
            normal = a.Cross(b);
            double n2 = normal.Dot(normal);
            radius = 0;
            center = new Vector3();
            if (n2 < 1e-12 * a.Dot(a) * b.Dot(b))
                return false;
            center = p1 + (normal.Cross(a) * b.Dot(b) + b.Cross(normal) * a.Dot(a)) / (2 * n2);
            radius = (center - p1).Length();
            normal.Normalize();
            return true;
        }
    }
}
