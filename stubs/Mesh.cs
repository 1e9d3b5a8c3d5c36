// Stand-in for the host's geometry kernel: booleans, mirror, defeature, face highlighting and the
// part's graphics mesh. Written for this project after the plain geometry model; the host's kernel
// is not available.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations
{
    [Flags]
    public enum DetailLevels { Coarse = 1, Medium = 2, Fine = 4 }

    public class MeshInfo
    {
        public int NumberOfBodies { get; set; }
        public int NumberOfFaces { get; set; }
        public int NumberOfTriangles { get; set; }
        public int PersistentBytes { get; set; }
        public DetailLevels DetailLevels { get; set; }
    }

    public class MeshFace
    {
        public MeshFace Clone() => throw new NotImplementedException();
    }

    public class MeshBody
    {
        public List<MeshFace> Faces { get; } = new List<MeshFace>();
    }

    public class MeshPart
    {
        public List<MeshBody> Bodies { get; } = new List<MeshBody>();
    }

    public class Mesh
    {
        public MeshInfo GetInfo() => throw new NotImplementedException();
        public MeshPart Closest(DetailLevels level) => throw new NotImplementedException();
        public MeshPart this[DetailLevels level] { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public void Rebuild() => throw new NotImplementedException();
        public void Rebuild(ProgressNotification progress) => throw new NotImplementedException();
        public void Transform(Matrix4 matrix, ProgressNotification progress) => throw new NotImplementedException();
    }

    public enum GfxRenderStateUsage { Gui }

    public class Gfx
    {
        public void AddRenderState(GfxRenderStateUsage usage, Color color, int priority) => throw new NotImplementedException();
        public void RemoveRenderState(GfxRenderStateUsage usage, int priority) => throw new NotImplementedException();
    }

    public interface IGfxObject
    {
        Gfx Gfx { get; }
    }

    public partial class Face : IGfxObject
    {
        public Gfx Gfx => throw new NotImplementedException();
    }

    public partial class Part
    {
        public Mesh Mesh => throw new NotImplementedException();
        public void Facet(DetailLevels levels, bool surfaceModel, ProgressNotification progress) => throw new NotImplementedException();
        public Task RemoveInternalGeometry() => throw new NotImplementedException();
    }

    public partial class GraphicComponentGroup
    {
        public Part MergeToPart() => throw new NotImplementedException();
    }

    public partial class Body
    {
        public Body[] Join(Body other) => throw new NotImplementedException();
        public Body[] Intersect(Body other) => throw new NotImplementedException();
        public Body[] Cut2(Body other) => throw new NotImplementedException();
        public Body Mirror(Plane plane) => throw new NotImplementedException();
        public IEnumerable<Face> FindFeatures(double blendSize, double chamferSize, double holeSize, ProgressNotification progress) => throw new NotImplementedException();
        public Body Defeature(double blendSize, double chamferSize, double holeSize, ProgressNotification progress) => throw new NotImplementedException();
    }
}
