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
        public CurveSection GetSection(Vector3 point) => throw new NotImplementedException();
        public void ReverseDirection() => throw new NotImplementedException();
    }

    public partial class Body
    {
        static Body WireBody(IEnumerable<Vector3> points, bool closed)
        {
            var body = new Body(BodyType.Wire);
            body.AddWire(points, closed);
            return body;
        }

        /// <summary>A straight line from start to end.</summary>
        public static Body CreateLine(Vector3 start, Vector3 end) => WireBody(new[] { start, end }, false);

        public static Body CreatePolygon(Vector3 center, Vector3 firstVertex, int vertices) => throw new NotImplementedException();
        public static Body CreateArc(Vector3 start, Vector3 end, Vector3 through) => throw new NotImplementedException();
        public static Body CreateCircle(Matrix4 frame, double radius) => throw new NotImplementedException();
        public static Body CreateSpline(Vector3[] points, int degree) => throw new NotImplementedException();
        public static Body[] JoinCurves(Wire[] wires) => throw new NotImplementedException();
        public static Body[] JoinCurves(Wire[] wires, double tolerance) => throw new NotImplementedException();
        public static Body[] SplitCurve(Wire wire, Vector3 point) => throw new NotImplementedException();
        public static Body[] TrimCurve(Wire wire, CurveSection section) => throw new NotImplementedException();
        public static Body[] ProjectCurve(Wire[] wires, Body[] targets, Vector3 direction) => throw new NotImplementedException();
    }
}
