// Stand-in for the host's geometry kernel: curves (wire bodies). Written for this project after the
// plain geometry model; the host's kernel is not available.
using System;
using System.Collections.Generic;
using System.Linq;
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations
{
    /// <summary>The part of a wire between two of its points (an edge).</summary>
    public class CurveSection
    {
        public Vector3 SectionStart { get; set; }
        public Vector3 SectionEnd { get; set; }
    }

    public partial class Wire
    {
        /// <summary>The edge nearest to the point (in the body's frame), or null for a wire without edges.</summary>
        public CurveSection GetSection(Vector3 point)
        {
            Edge edge = GetEdges().OrderBy(e => Body.ClosestOnSegment(e.StartVertex.Position, e.EndVertex.Position, point).Distance(point)).FirstOrDefault();
            return edge == null ? null : new CurveSection { SectionStart = edge.StartVertex.Position, SectionEnd = edge.EndVertex.Position };
        }

        public void ReverseDirection() => SetPoints(Points.Reverse().ToList());
    }

    public partial class Body
    {
        const double MeetTolerance = 1e-6;
        const double SampleAngle = System.Math.PI / 18;

        /// <summary>A wire body of one wire.</summary>
        internal static Body WireBody(IEnumerable<Vector3> points, bool closed)
        {
            var body = new Body(BodyType.Wire);
            body.AddWire(points, closed);
            return body;
        }

        internal static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            double len2 = ab.Dot(ab);
            double t = len2 > 0 ? System.Math.Max(0, System.Math.Min(1, (p - a).Dot(ab) / len2)) : 0;
            return a + ab * t;
        }

        /// <summary>The vector turned by the angle about the unit axis.</summary>
        static Vector3 Rotate(Vector3 v, Vector3 axis, double angle) =>
            v * System.Math.Cos(angle) + axis.Cross(v) * System.Math.Sin(angle) + axis * (axis.Dot(v) * (1 - System.Math.Cos(angle)));

        /// <summary>Adds the points sampled on the circle (centre, unit normal) after <paramref name="from"/> up to <paramref name="to"/>, turning positively about the normal.</summary>
        static void SampleArc(List<Vector3> points, Vector3 center, Vector3 normal, Vector3 from, Vector3 to)
        {
            Vector3 u = from - center, w = to - center;
            double angle = System.Math.Atan2(normal.Dot(u.Cross(w)), u.Dot(w));
            if (angle <= 0) angle += 2 * System.Math.PI;
            int segments = System.Math.Max(1, (int)System.Math.Ceiling(angle / SampleAngle));
            for (int i = 1; i < segments; i++) points.Add(center + Rotate(u, normal, angle * i / segments));
            points.Add(to);
        }

        /// <summary>A straight line from start to end.</summary>
        public static Body CreateLine(Vector3 start, Vector3 end) => WireBody(new[] { start, end }, false);

        /// <summary>A closed regular polygon: the first vertex turned about the Z axis through the centre, so it lies in the first vertex's horizontal plane.</summary>
        public static Body CreatePolygon(Vector3 center, Vector3 firstVertex, int vertices) =>
            WireBody(Enumerable.Range(0, vertices).Select(i => center + Rotate(firstVertex - center,
                new Vector3(0, 0, 1), 2 * System.Math.PI * i / vertices)), true);

        /// <summary>An arc sampled on the circle through the three points, from start through <paramref name="through"/> to end.</summary>
        public static Body CreateArc(Vector3 start, Vector3 end, Vector3 through)
        {
            if (!MathFunctions.ThreePointCircle(start, through, end, out double radius, out Vector3 center, out Vector3 normal))
                throw new ArgumentException("The arc's points are collinear.");
            var points = new List<Vector3> { start };
            SampleArc(points, center, normal, start, through);
            SampleArc(points, center, normal, through, end);
            return WireBody(points, false);
        }

        /// <summary>A closed circle sampled in the frame's XY plane about its origin.</summary>
        public static Body CreateCircle(Matrix4 frame, double radius)
        {
            int n = (int)System.Math.Round(2 * System.Math.PI / SampleAngle);
            return WireBody(Enumerable.Range(0, n).Select(i => frame.MultiplyPoint(
                new Vector3(radius * System.Math.Cos(2 * System.Math.PI * i / n), radius * System.Math.Sin(2 * System.Math.PI * i / n), 0))), true);
        }

        /// <summary>A polyline through the points in order.</summary>
        public static Body CreateSpline(Vector3[] points, int degree) => WireBody(points, false);

        public static Body[] JoinCurves(Wire[] wires) => JoinCurves(wires, MeetTolerance);

        /// <summary>
        /// Chains the wires whose ends meet within the tolerance, one body per chain, its points in the
        /// first wire's body frame (the caller places it); a chain whose ends meet is closed.
        /// </summary>
        public static Body[] JoinCurves(Wire[] wires, double tolerance)
        {
            tolerance = System.Math.Max(tolerance, MeetTolerance);
            Body first = wires[0].Body;
            Matrix4 toFirst = first.Transform.GlobalMatrix.Inverse();
            var pending = wires.Select(w => new { Points = w.Points.Select(p => toFirst.MultiplyPoint(w.Body.Transform.GlobalMatrix.MultiplyPoint(p))).ToList(), w.Closed }).ToList();
            var result = new List<Body>();
            Func<Vector3, Vector3, bool> meet = (a, b) => a.Distance(b) <= tolerance;
            while (pending.Count > 0)
            {
                var chain = pending[0].Points;
                bool closed = pending[0].Closed;
                pending.RemoveAt(0);
                for (bool grown = !closed; grown;)
                {
                    grown = false;
                    foreach (var other in pending.Where(o => !o.Closed))
                    {
                        List<Vector3> pts = other.Points, rev = Enumerable.Reverse(other.Points).ToList();
                        if (meet(chain.Last(), pts[0])) chain.AddRange(pts.Skip(1));
                        else if (meet(chain.Last(), rev[0])) chain.AddRange(rev.Skip(1));
                        else if (meet(chain[0], rev[0])) chain.InsertRange(0, pts.Take(pts.Count - 1));
                        else if (meet(chain[0], pts[0])) chain.InsertRange(0, rev.Take(rev.Count - 1));
                        else continue;
                        pending.Remove(other);
                        grown = true;
                        break;
                    }
                }
                if (!closed && chain.Count > 3 && meet(chain[0], chain.Last()))
                {
                    chain.RemoveAt(chain.Count - 1);
                    closed = true;
                }
                result.Add(WireBody(chain, closed));
            }
            return result.ToArray();
        }

        /// <summary>Cuts the wire in two at its point nearest to the given one (body frame; the pieces too, placed by the caller); null where that is an end.</summary>
        public static Body[] SplitCurve(Wire wire, Vector3 point)
        {
            var pts = wire.Points.ToList();
            if (wire.Closed) pts.Add(pts[0]);
            if (pts.Count < 2) return null;
            int index = Enumerable.Range(0, pts.Count - 1)
                .OrderBy(i => ClosestOnSegment(pts[i], pts[i + 1], point).Distance(point)).First();
            Vector3 cut = ClosestOnSegment(pts[index], pts[index + 1], point);
            if (cut.AlmostEquals(pts[0]) || cut.AlmostEquals(pts.Last())) return null;
            var before = pts.Take(index + 1).Where(p => !p.AlmostEquals(cut)).Concat(new[] { cut });
            var after = new[] { cut }.Concat(pts.Skip(index + 1).Where(p => !p.AlmostEquals(cut)));
            return new[] { WireBody(before, false), WireBody(after, false) };
        }

        /// <summary>Removes the section's edge and returns the wire bodies left (none where nothing is left); null where the wire has no such edge.</summary>
        public static Body[] TrimCurve(Wire wire, CurveSection section)
        {
            Edge[] edges = wire.GetEdges();
            int index = Array.FindIndex(edges, e => section != null &&
                e.StartVertex.Position.AlmostEquals(section.SectionStart) && e.EndVertex.Position.AlmostEquals(section.SectionEnd));
            if (index < 0) return null;
            var pts = wire.Points;
            var pieces = wire.Closed
                ? new[] { Enumerable.Range(1, pts.Count).Select(k => pts[(index + k) % pts.Count]).ToList() }
                : new[] { pts.Take(index + 1).ToList(), pts.Skip(index + 1).ToList() };
            return pieces.Where(p => p.Count >= 2).Select(p => WireBody(p, false)).ToArray();
        }

        /// <summary>
        /// Moves every point of the wires along the direction onto the nearest planar face of the
        /// targets ahead of it; a wire with a point that hits no face is left out. The new bodies
        /// are in world coordinates.
        /// </summary>
        public static Body[] ProjectCurve(Wire[] wires, Body[] targets, Vector3 direction)
        {
            direction.Normalize();
            var faces = targets.SelectMany(b => b.Faces.Where(f => f.SphereRadius <= 0 && f.Outline.Count > 2).Select(f =>
            {
                Matrix4 m = b.Transform.GlobalMatrix;
                Vector3 n = m.MultiplyVector(f.Normal);
                n.Normalize();
                return new { Outline = f.Outline.Select(m.MultiplyPoint).ToList(), Normal = n };
            })).ToList();
            var result = new List<Body>();
            foreach (Wire wire in wires)
            {
                Matrix4 m = wire.Body.Transform.GlobalMatrix;
                var projected = new List<Vector3>();
                foreach (Vector3 p in wire.Points.Select(m.MultiplyPoint))
                {
                    double best = double.PositiveInfinity;
                    foreach (var f in faces)
                    {
                        double along = f.Normal.Dot(direction);
                        if (System.Math.Abs(along) < 1e-12) continue;
                        double t = f.Normal.Dot(f.Outline[0] - p) / along;
                        if (t >= -MeetTolerance && t < best && Inside(f.Outline, f.Normal, p + direction * t)) best = t;
                    }
                    if (double.IsInfinity(best)) break;
                    projected.Add(p + direction * best);
                }
                if (projected.Count == wire.Points.Count) result.Add(WireBody(projected, wire.Closed));
            }
            return result.ToArray();
        }

        /// <summary>True where the point, on the outline's plane, lies inside the outline.</summary>
        static bool Inside(List<Vector3> outline, Vector3 normal, Vector3 point)
        {
            Vector3 u = outline[1] - outline[0];
            u.Normalize();
            Vector3 v = normal.Cross(u);
            bool inside = false;
            for (int i = 0, j = outline.Count - 1; i < outline.Count; j = i++)
            {
                double xi = (outline[i] - point).Dot(u), yi = (outline[i] - point).Dot(v);
                double xj = (outline[j] - point).Dot(u), yj = (outline[j] - point).Dot(v);
                if ((yi > 0) != (yj > 0) && xi + (0 - yi) * (xj - xi) / (yj - yi) > 0) inside = !inside;
            }
            return inside;
        }
    }
}
