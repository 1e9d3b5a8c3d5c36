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

    public partial class Face
    {
        public bool GetNormalToSurface(Vector3 point, out Vector3 pointOnFace, out Vector3 normal) => throw new NotImplementedException();
    }

    public partial class Body
    {
        public static Body CreateSurfaceRectangle(Matrix4 frame, double length, double width) => throw new NotImplementedException();
        public static Body CreateSurfaceCircle(Matrix4 frame, double radius) => throw new NotImplementedException();
        public static Body CreateSurfacePolygon(Vector3 center, Vector3 firstVertex, int vertices) => throw new NotImplementedException();
        public static Body CreateSurfaceFromCurve(Wire wire) => throw new NotImplementedException();
        public static Body CreateSolidBox(Matrix4 frame, Vector3 size) => throw new NotImplementedException();
        public static Body CreateSolidPyramid(Matrix4 frame, double centerToCorner, double height, int sides) => throw new NotImplementedException();
        public static Body CreateSolidSphere(Vector3 center, double radius) => throw new NotImplementedException();
        public static Body CreateBorderAroundFace(Face face) => throw new NotImplementedException();
        public static Body CreateBorderFromPoints(Body body, Vector3[] points) => throw new NotImplementedException();
        public static Body CreateIntersectionCurve(Body body1, Body body2) => throw new NotImplementedException();
        public static Body[] Extrude(Face face, Vector3 direction, Wire path, SweepOptions options) => throw new NotImplementedException();
        public static Body[] Extrude(Wire wire, Vector3 direction, Wire path, SweepOptions options) => throw new NotImplementedException();
    }
}

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class TemporaryGraphicCollection
    {
        public TemporaryGraphic DrawBox(Matrix4 frame, Vector3 size, Color color) => throw new NotImplementedException();
        public TemporaryGraphic DrawPyramid(Matrix4 frame, double centerToSide, double height, int sides, Color color) => throw new NotImplementedException();
        public TemporaryGraphic DrawSphere(Vector3 center, double radius, Color color) => throw new NotImplementedException();
    }
}
