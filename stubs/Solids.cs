// Stand-in for the host's geometry kernel: surfaces, solids, borders and sweeps. Written for this
// project after the plain geometry model; the host's kernel is not available.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio.Stations.Forms;

namespace ABB.Robotics.RobotStudio.Stations
{
    public class SweepOptions
    {
        public bool MakeSolid { get; set; }
    }

    public class GeoException : Exception
    {
        public GeoException(string message) : base(message) { }
    }

    /// <summary>The plain shapes and steps that the bodies and the recorded previews are built from.</summary>
    internal static class SolidShapes
    {
        /// <summary>A regular polygon in the frame's XY plane round its origin, first corner on its X axis.</summary>
        public static Vector3[] Polygon(Matrix4 frame, double radius, int corners) =>
            Enumerable.Range(0, corners).Select(i => frame.MultiplyPoint(new Vector3(
                radius * System.Math.Cos(2 * System.Math.PI * i / corners),
                radius * System.Math.Sin(2 * System.Math.PI * i / corners), 0))).ToArray();

        /// <summary>The 8 corners of a box spanning 0..size along the frame's axes, bottom four first.</summary>
        public static Vector3[] BoxCorners(Matrix4 frame, Vector3 size)
        {
            var corners = new List<Vector3>();
            foreach (double z in new[] { 0, size.z })
                foreach (var xy in new[] { (0.0, 0.0), (size.x, 0.0), (size.x, size.y), (0.0, size.y) })
                    corners.Add(frame.MultiplyPoint(new Vector3(xy.Item1, xy.Item2, z)));
            return corners.ToArray();
        }

        /// <summary>The normal of a planar outline (Newell's method), zero where it encloses no area.</summary>
        public static Vector3 Normal(IReadOnlyList<Vector3> p)
        {
            var n = new Vector3(0, 0, 0);
            for (int i = 0; i < p.Count; i++)
                n += p[i].Cross(p[(i + 1) % p.Count]);
            return n;
        }

        /// <summary>Faces of a closed solid: each face turned so that its normal points away from the centre.</summary>
        public static void AddOutward(Body body, Vector3 centre, params Vector3[] outline)
        {
            Vector3 n = Normal(outline);
            if (n.Dot(outline[0] - centre) < 0) { outline = outline.Reverse().ToArray(); n = -n; }
            body.AddFace(outline, n);
        }

        /// <summary>The points where the outline crosses (or touches) the plane.</summary>
        public static IEnumerable<Vector3> Crossings(IReadOnlyList<Vector3> outline, Vector3 point, Vector3 normal)
        {
            for (int i = 0; i < outline.Count; i++)
            {
                Vector3 a = outline[i], b = outline[(i + 1) % outline.Count];
                double da = (a - point).Dot(normal), db = (b - point).Dot(normal);
                if (System.Math.Abs(da) < 1e-12) yield return a;
                else if (da * db < 0) yield return a + (b - a) * (da / (da - db));
            }
        }

        /// <summary>A surface body of one planar face.</summary>
        public static Body Surface(IEnumerable<Vector3> outline, Vector3 normal)
        {
            var body = new Body(BodyType.Surface);
            body.AddFace(outline, normal);
            return body;
        }

        /// <summary>
        /// The (world) profile moved along the direction, or along the path's points in order (back to
        /// the first where the path is closed): a side face per profile edge and step, plus end caps for
        /// a solid of a closed profile along an open path; nothing to sweep along throws.
        /// </summary>
        public static Body[] Sweep(Vector3[] profile, bool closed, Vector3 direction, Wire path, SweepOptions options)
        {
            var offsets = new List<Vector3> { new Vector3(0, 0, 0), direction };
            if (path != null)
            {
                Matrix4 m = path.Body.Transform.GlobalMatrix;
                var points = path.Points.Select(m.MultiplyPoint).ToList();
                if (path.Closed) points.Add(points[0]);
                offsets = points.Select(p => p - points[0]).ToList();
            }
            var steps = Enumerable.Range(1, offsets.Count - 1).Select(k => Tuple.Create(offsets[k - 1], offsets[k]))
                .Where(s => (s.Item2 - s.Item1).Length() >= 1e-9).ToList();
            if (steps.Count == 0)
                throw new GeoException("Nothing to sweep along.");
            bool solid = options.MakeSolid && closed;
            var body = new Body(solid ? BodyType.Solid : BodyType.Surface);
            int edges = closed ? profile.Length : profile.Length - 1;
            foreach (var step in steps)
                for (int i = 0; i < edges; i++)
                {
                    int j = (i + 1) % profile.Length;
                    Vector3[] quad = { profile[i] + step.Item1, profile[j] + step.Item1, profile[j] + step.Item2, profile[i] + step.Item2 };
                    body.AddFace(quad, Normal(quad));
                }
            if (solid && !(path?.Closed ?? false))
            {
                Vector3 n = Normal(profile), first = steps[0].Item2 - steps[0].Item1, last = steps.Last().Item2 - steps.Last().Item1;
                body.AddFace(profile, n.Dot(first) > 0 ? -n : n);
                body.AddFace(profile.Select(p => p + steps.Last().Item2), n.Dot(last) > 0 ? n : -n);
            }
            return new[] { body };
        }

        /// <summary>The planar faces of a body, outline and unit normal in world coordinates.</summary>
        public static List<Tuple<Vector3[], Vector3>> WorldFaces(Body body)
        {
            Matrix4 m = body.Transform.GlobalMatrix;
            return body.Faces.Where(f => f.SphereRadius <= 0).Select(f =>
            {
                Vector3 n = m.MultiplyVector(f.Normal);
                n.Normalize();
                return Tuple.Create(f.Outline.Select(m.MultiplyPoint).ToArray(), n);
            }).ToList();
        }
    }

    public partial class Face
    {
        /// <summary>
        /// The point projected onto the face's plane (or sphere), with the face's normal there; both
        /// in world coordinates. False where a sphere's centre gives no direction.
        /// </summary>
        public bool GetNormalToSurface(Vector3 point, out Vector3 pointOnFace, out Vector3 normal)
        {
            Matrix4 global = Body.Transform.GlobalMatrix;
            Vector3 p = global.Inverse().MultiplyPoint(point);
            Vector3 n = Normal;
            if (SphereRadius > 0)
            {
                n = p - SphereCenter;
                if (n.Length() < 1e-12) { pointOnFace = normal = new Vector3(0, 0, 0); return false; }
                n.Normalize();
                p = SphereCenter + n * SphereRadius;
            }
            else
            {
                p -= n * (p - Outline[0]).Dot(n);
            }
            pointOnFace = global.MultiplyPoint(p);
            normal = global.MultiplyVector(n);
            normal.Normalize();
            return true;
        }
    }

    public partial class Body
    {
        /// <summary>A rectangle from the frame's origin along its X (length) and Y (width) axes.</summary>
        public static Body CreateSurfaceRectangle(Matrix4 frame, double length, double width) =>
            SolidShapes.Surface(SolidShapes.BoxCorners(frame, new Vector3(length, width, 0)).Take(4), frame.z.Vec3);

        /// <summary>A circle (sampled) in the frame's XY plane round its origin.</summary>
        public static Body CreateSurfaceCircle(Matrix4 frame, double radius) =>
            SolidShapes.Surface(SolidShapes.Polygon(frame, radius, 72), frame.z.Vec3);

        /// <summary>A regular polygon round the Z axis through the centre, in the horizontal plane of the first vertex.</summary>
        public static Body CreateSurfacePolygon(Vector3 center, Vector3 firstVertex, int vertices)
        {
            Vector3 d = firstVertex - center;
            var frame = new Matrix4(center + new Vector3(0, 0, d.z), new Vector3(0, 0, System.Math.Atan2(d.y, d.x)));
            return SolidShapes.Surface(SolidShapes.Polygon(frame, System.Math.Sqrt(d.x * d.x + d.y * d.y), vertices), new Vector3(0, 0, 1));
        }

        /// <summary>A face bounded by a closed planar wire, in the wire body's frame; anything else throws.</summary>
        public static Body CreateSurfaceFromCurve(Wire wire)
        {
            var points = wire.Points;
            Vector3 n = SolidShapes.Normal(points);
            if (!wire.Closed || points.Count < 3 || n.Length() < 1e-12)
                throw new GeoException("The curve is not closed.");
            n.Normalize();
            if (points.Any(p => System.Math.Abs((p - points[0]).Dot(n)) > 1e-9))
                throw new GeoException("The curve is not planar.");
            return SolidShapes.Surface(points, n);
        }

        /// <summary>A box spanning 0..size along the frame's axes: 6 faces.</summary>
        public static Body CreateSolidBox(Matrix4 frame, Vector3 size)
        {
            Vector3[] c = SolidShapes.BoxCorners(frame, size);
            Vector3 centre = frame.MultiplyPoint(size * 0.5);
            var body = new Body(BodyType.Solid);
            SolidShapes.AddOutward(body, centre, c[0], c[1], c[2], c[3]);
            SolidShapes.AddOutward(body, centre, c[4], c[5], c[6], c[7]);
            for (int i = 0; i < 4; i++)
                SolidShapes.AddOutward(body, centre, c[i], c[(i + 1) % 4], c[4 + (i + 1) % 4], c[4 + i]);
            return body;
        }

        /// <summary>A pyramid on a regular base round the frame's origin, apex up its Z axis: base and side faces.</summary>
        public static Body CreateSolidPyramid(Matrix4 frame, double centerToCorner, double height, int sides)
        {
            Vector3[] b = SolidShapes.Polygon(frame, centerToCorner, sides);
            Vector3 apex = frame.MultiplyPoint(new Vector3(0, 0, height));
            Vector3 centre = frame.MultiplyPoint(new Vector3(0, 0, height / 4));
            var body = new Body(BodyType.Solid);
            SolidShapes.AddOutward(body, centre, b);
            for (int i = 0; i < sides; i++)
                SolidShapes.AddOutward(body, centre, b[i], b[(i + 1) % sides], apex);
            return body;
        }

        /// <summary>A sphere: one face whose outline is its six extreme points.</summary>
        public static Body CreateSolidSphere(Vector3 center, double radius)
        {
            var body = new Body(BodyType.Solid);
            var outline = new[] { 0, 1, 2 }.SelectMany(i => new[] { 1, -1 }.Select(s =>
            {
                var d = new Vector3(0, 0, 0);
                d[i] = s * radius;
                return center + d;
            }));
            Face face = body.AddFace(outline, new Vector3(0, 0, 1));
            face.SphereCenter = center;
            face.SphereRadius = radius;
            return body;
        }

        /// <summary>The face's outline as a closed wire, in the face body's frame.</summary>
        public static Body CreateBorderAroundFace(Face face) => WireBody(face.Outline, true);

        /// <summary>An open wire through the (world) points, in the body's frame; null for fewer than two.</summary>
        public static Body CreateBorderFromPoints(Body body, Vector3[] points)
        {
            if (points.Length < 2) return null;
            Matrix4 toBody = body.Transform.GlobalMatrix.Inverse();
            return WireBody(points.Select(toBody.MultiplyPoint), false);
        }

        /// <summary>
        /// The segments where the planar faces of the two bodies meet, as wires in world coordinates;
        /// null where the bodies' bounds do not overlap or no faces meet.
        /// </summary>
        public static Body CreateIntersectionCurve(Body body1, Body body2)
        {
            var faces1 = SolidShapes.WorldFaces(body1);
            var faces2 = SolidShapes.WorldFaces(body2);
            var all1 = faces1.SelectMany(f => f.Item1).ToList();
            var all2 = faces2.SelectMany(f => f.Item1).ToList();
            if (all1.Count == 0 || all2.Count == 0) return null;
            for (int i = 0; i < 3; i++)
                if (all1.Max(p => p[i]) < all2.Min(p => p[i]) - 1e-9 || all2.Max(p => p[i]) < all1.Min(p => p[i]) - 1e-9)
                    return null;
            var result = new Body(BodyType.Wire);
            foreach (var f1 in faces1)
                foreach (var f2 in faces2)
                {
                    Vector3 dir = f1.Item2.Cross(f2.Item2);
                    if (dir.Length() < 1e-9) continue;
                    var c1 = SolidShapes.Crossings(f1.Item1, f2.Item1[0], f2.Item2).ToList();
                    var c2 = SolidShapes.Crossings(f2.Item1, f1.Item1[0], f1.Item2).ToList();
                    if (c1.Count < 2 || c2.Count < 2) continue;
                    double lo = System.Math.Max(c1.Min(p => p.Dot(dir)), c2.Min(p => p.Dot(dir)));
                    double hi = System.Math.Min(c1.Max(p => p.Dot(dir)), c2.Max(p => p.Dot(dir)));
                    if (hi - lo < 1e-12) continue;
                    Vector3 origin = c1[0] - dir * (c1[0].Dot(dir) / dir.Dot(dir));
                    result.AddWire(new[] { origin + dir * (lo / dir.Dot(dir)), origin + dir * (hi / dir.Dot(dir)) }, false);
                }
            return result.Wires.Count > 0 ? result : null;
        }

        /// <summary>The face swept along the vector (or the path): sides, plus end caps when solid.</summary>
        public static Body[] Extrude(Face face, Vector3 direction, Wire path, SweepOptions options)
        {
            Matrix4 m = face.Body.Transform.GlobalMatrix;
            return SolidShapes.Sweep(face.Outline.Select(m.MultiplyPoint).ToArray(), true, direction, path, options);
        }

        /// <summary>The wire swept along the vector (or the path); caps only where the wire is closed.</summary>
        public static Body[] Extrude(Wire wire, Vector3 direction, Wire path, SweepOptions options)
        {
            Matrix4 m = wire.Body.Transform.GlobalMatrix;
            return SolidShapes.Sweep(wire.Points.Select(m.MultiplyPoint).ToArray(), wire.Closed, direction, path, options);
        }
    }
}

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class TemporaryGraphicCollection
    {
        /// <summary>Records a box: its 8 corners in world coordinates.</summary>
        public TemporaryGraphic DrawBox(Matrix4 frame, Vector3 size, Color color)
        {
            var g = Add("Box", color, 0, SolidShapes.BoxCorners(frame, size));
            g.Matrix = frame;
            return g;
        }

        /// <summary>Records a pyramid: its base corners, then its apex; Size is the height.</summary>
        public TemporaryGraphic DrawPyramid(Matrix4 frame, double centerToCorner, double height, int sides, Color color)
        {
            var points = SolidShapes.Polygon(frame, centerToCorner, sides).ToList();
            points.Add(frame.MultiplyPoint(new Vector3(0, 0, height)));
            var g = Add("Pyramid", color, height, points.ToArray());
            g.Matrix = frame;
            return g;
        }

        /// <summary>Records a sphere: its centre; Size is the radius.</summary>
        public TemporaryGraphic DrawSphere(Vector3 center, double radius, Color color) => Add("Sphere", color, radius, center);
    }
}
