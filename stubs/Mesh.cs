// Stand-in for the host's geometry kernel: booleans, mirror, defeature, face highlighting and the
// part's graphics mesh. Written for this project after the plain geometry model; the host's kernel
// is not available.
// Host-side members (what the host itself records; tests and the example read them):
//   Gfx.RenderStates        the render states set on a face (usage and priority -> colour)
//   Mesh.SurfaceModel       the surface-model flag passed to the last Part.Facet
//   MeshFace.Vertices       a mesh face's triangles, three points each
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

    /// <summary>A face of a graphics mesh: its triangles, three vertices each.</summary>
    public class MeshFace
    {
        public List<Vector3> Vertices { get; } = new List<Vector3>();
        public int NumberOfTriangles => Vertices.Count / 3;

        public MeshFace Clone()
        {
            var face = new MeshFace();
            face.Vertices.AddRange(Vertices);
            return face;
        }
    }

    public class MeshBody
    {
        public List<MeshFace> Faces { get; } = new List<MeshFace>();
    }

    public class MeshPart
    {
        public List<MeshBody> Bodies { get; } = new List<MeshBody>();
    }

    /// <summary>
    /// A part's graphics. A part with bodies is meshed from its bodies (each planar face fanned
    /// into triangles) at the levels it was last faceted at; a mesh-only part holds the mesh parts
    /// set per level.
    /// </summary>
    public class Mesh
    {
        const int BytesPerTriangle = 36;
        readonly Part m_part;
        readonly Dictionary<DetailLevels, MeshPart> m_levels = new Dictionary<DetailLevels, MeshPart>();
        internal DetailLevels m_faceted = DetailLevels.Medium;

        internal Mesh(Part part) { m_part = part; }

        public bool SurfaceModel { get; internal set; }

        public MeshInfo GetInfo()
        {
            MeshPart mesh = Closest(DetailLevels.Fine);
            var faces = mesh?.Bodies.SelectMany(b => b.Faces).ToList() ?? new List<MeshFace>();
            int triangles = faces.Sum(f => f.NumberOfTriangles);
            return new MeshInfo
            {
                NumberOfBodies = mesh?.Bodies.Count ?? 0,
                NumberOfFaces = faces.Count,
                NumberOfTriangles = triangles,
                PersistentBytes = triangles * BytesPerTriangle,
                DetailLevels = m_part.HasGeometry ? m_faceted : m_levels.Keys.Aggregate((DetailLevels)0, (a, l) => a | l),
            };
        }

        /// <summary>The mesh at the level, else at the nearest level that has one; null where there is none.</summary>
        public MeshPart Closest(DetailLevels level)
        {
            if (m_part.HasGeometry) return FromBodies();
            return m_levels.OrderBy(l => System.Math.Abs((int)l.Key - (int)level)).Select(l => l.Value).FirstOrDefault();
        }

        public MeshPart this[DetailLevels level]
        {
            get => m_part.HasGeometry ? FromBodies() : m_levels.TryGetValue(level, out MeshPart mesh) ? mesh : null;
            set => m_levels[level] = value;
        }

        /// <summary>Rebuilds the graphics from the mesh; there is no renderer, so nothing is drawn.</summary>
        public void Rebuild() { }

        public void Rebuild(ProgressNotification progress) => progress?.Invoke(1);

        /// <summary>Moves the vertices of every mesh set on a mesh-only part by the matrix.</summary>
        public void Transform(Matrix4 matrix, ProgressNotification progress)
        {
            foreach (MeshFace face in m_levels.Values.SelectMany(m => m.Bodies).SelectMany(b => b.Faces))
                for (int i = 0; i < face.Vertices.Count; i++)
                    face.Vertices[i] = matrix.MultiplyPoint(face.Vertices[i]);
            progress?.Invoke(1);
        }

        MeshPart FromBodies()
        {
            var mesh = new MeshPart();
            foreach (Body body in m_part.Bodies)
            {
                var meshBody = new MeshBody();
                foreach (Face face in body.Faces)
                {
                    var meshFace = new MeshFace();
                    for (int i = 2; i < face.Outline.Count; i++)
                        meshFace.Vertices.AddRange(new[] { face.Outline[0], face.Outline[i - 1], face.Outline[i] });
                    meshBody.Faces.Add(meshFace);
                }
                mesh.Bodies.Add(meshBody);
            }
            return mesh;
        }
    }

    public enum GfxRenderStateUsage { Gui }

    /// <summary>An object's graphics: the render states set on it are recorded.</summary>
    public class Gfx
    {
        public Dictionary<(GfxRenderStateUsage, int), Color> RenderStates { get; } = new Dictionary<(GfxRenderStateUsage, int), Color>();

        public void AddRenderState(GfxRenderStateUsage usage, Color color, int priority) => RenderStates[(usage, priority)] = color;
        public void RemoveRenderState(GfxRenderStateUsage usage, int priority) => RenderStates.Remove((usage, priority));
    }

    public interface IGfxObject
    {
        Gfx Gfx { get; }
    }

    public partial class Face : IGfxObject
    {
        Gfx m_gfx;
        public Gfx Gfx => m_gfx ?? (m_gfx = new Gfx());
    }

    public partial class Part
    {
        Mesh m_mesh;
        public Mesh Mesh => m_mesh ?? (m_mesh = new Mesh(this));

        /// <summary>Facets the part's bodies at the levels; the levels and the surface-model flag are recorded.</summary>
        public void Facet(DetailLevels levels, bool surfaceModel, ProgressNotification progress)
        {
            Mesh.m_faceted = levels;
            Mesh.SurfaceModel = surfaceModel;
            progress?.Invoke(1);
        }

        /// <summary>Drops each body whose bounds lie wholly inside those of another body kept in the part.</summary>
        public Task RemoveInternalGeometry()
        {
            foreach (Body body in Bodies)
            {
                var inner = MeshKernel.Bounds(body, body.Transform.Matrix);
                if (Bodies.Any(o => o != body && MeshKernel.Contains(MeshKernel.Bounds(o, o.Transform.Matrix), inner)))
                    Bodies.Remove(body);
            }
            return Task.CompletedTask;
        }
    }

    public partial class GraphicComponentGroup
    {
        /// <summary>A new part holding copies of the bodies of all parts in the group, placed where they are in the station.</summary>
        public Part MergeToPart()
        {
            var part = new Part();
            foreach (Part source in MeshKernel.Parts(this))
                foreach (Body body in source.Bodies)
                {
                    Body copy = MeshKernel.Copy(body, p => p, v => v, f => true);
                    copy.Transform.Matrix = body.Transform.GlobalMatrix;
                    part.Bodies.Add(copy);
                }
            return part;
        }
    }

    public partial class Body
    {
        /// <summary>One box over both bodies' bounds where they overlap, else a box for each.</summary>
        public Body[] Join(Body other)
        {
            var a = MeshKernel.WorldBounds(this, other, out var b);
            return MeshKernel.Overlap(a, b)
                ? new[] { MeshKernel.Box(MeshKernel.Min(a.Lo, b.Lo), MeshKernel.Max(a.Hi, b.Hi)) }
                : new[] { MeshKernel.Box(a.Lo, a.Hi), MeshKernel.Box(b.Lo, b.Hi) };
        }

        /// <summary>The box where both bodies' bounds overlap; empty where they do not.</summary>
        public Body[] Intersect(Body other)
        {
            var a = MeshKernel.WorldBounds(this, other, out var b);
            return MeshKernel.Overlap(a, b)
                ? new[] { MeshKernel.Box(MeshKernel.Max(a.Lo, b.Lo), MeshKernel.Min(a.Hi, b.Hi)) }
                : new Body[0];
        }

        /// <summary>This body's bounds less the other's: the boxes left on each side of the cut.</summary>
        public Body[] Cut2(Body other)
        {
            var a = MeshKernel.WorldBounds(this, other, out var b);
            if (!MeshKernel.Overlap(a, b)) return new[] { MeshKernel.Box(a.Lo, a.Hi) };
            var pieces = new List<Body>();
            Vector3 lo = a.Lo, hi = a.Hi;
            for (int i = 0; i < 3; i++)
            {
                if (b.Lo[i] > lo[i]) { Vector3 h = hi; h[i] = b.Lo[i]; pieces.Add(MeshKernel.Box(lo, h)); lo[i] = b.Lo[i]; }
                if (b.Hi[i] < hi[i]) { Vector3 l = lo; l[i] = b.Hi[i]; pieces.Add(MeshKernel.Box(l, hi)); hi[i] = b.Hi[i]; }
            }
            return pieces.ToArray();
        }

        /// <summary>A copy of the body mirrored across the plane (given in world coordinates), in world coordinates.</summary>
        public Body Mirror(Plane plane)
        {
            Matrix4 m = Transform.GlobalMatrix;
            Func<Vector3, Vector3> vector = v => v - plane.Normal * (2 * v.Dot(plane.Normal));
            return MeshKernel.Copy(this, p => plane.Mirror(m.MultiplyPoint(p)), v => vector(m.MultiplyVector(v)), f => true);
        }

        /// <summary>The faces smaller than the largest of the given sizes.</summary>
        public IEnumerable<Face> FindFeatures(double blendSize, double chamferSize, double holeSize, ProgressNotification progress)
        {
            if (BodyType == BodyType.Wire) throw new InvalidOperationException("A wire body has no features.");
            double size = System.Math.Max(blendSize, System.Math.Max(chamferSize, holeSize));
            var features = Faces.Where(f => MeshKernel.Size(f) < size).ToList();
            progress?.Invoke(1);
            return features;
        }

        /// <summary>A copy of the body without its features.</summary>
        public Body Defeature(double blendSize, double chamferSize, double holeSize, ProgressNotification progress)
        {
            var features = FindFeatures(blendSize, chamferSize, holeSize, progress);
            Body result = MeshKernel.Copy(this, p => p, v => v, f => !features.Contains(f));
            result.Transform.Matrix = Transform.Matrix;
            return result;
        }
    }

    /// <summary>The plain rules the stand-in kernel's calls above share.</summary>
    static class MeshKernel
    {
        internal static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(System.Math.Min(a.x, b.x), System.Math.Min(a.y, b.y), System.Math.Min(a.z, b.z));
        internal static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(System.Math.Max(a.x, b.x), System.Math.Max(a.y, b.y), System.Math.Max(a.z, b.z));

        /// <summary>The axis-aligned bounds (min, max) of the body's points (a sphere's whole extent) under the matrix.</summary>
        internal static (Vector3 Lo, Vector3 Hi) Bounds(Body body, Matrix4 m)
        {
            var points = body.Points.Concat(body.Faces.Where(f => f.SphereRadius > 0).SelectMany(f =>
                new[] { f.SphereCenter - new Vector3(1, 1, 1) * f.SphereRadius, f.SphereCenter + new Vector3(1, 1, 1) * f.SphereRadius }))
                .Select(m.MultiplyPoint).ToList();
            if (points.Count == 0) return (Vector3.ZeroVector, Vector3.ZeroVector);
            return (points.Aggregate(Min), points.Aggregate(Max));
        }

        /// <summary>Both bodies' bounds in world coordinates; a wire body throws.</summary>
        internal static (Vector3 Lo, Vector3 Hi) WorldBounds(Body a, Body b, out (Vector3 Lo, Vector3 Hi) boundsB)
        {
            if (a.BodyType == BodyType.Wire || b.BodyType == BodyType.Wire)
                throw new InvalidOperationException("Curves are not supported by boolean operations.");
            boundsB = Bounds(b, b.Transform.GlobalMatrix);
            return Bounds(a, a.Transform.GlobalMatrix);
        }

        internal static bool Overlap((Vector3 Lo, Vector3 Hi) a, (Vector3 Lo, Vector3 Hi) b)
        {
            for (int i = 0; i < 3; i++)
                if (a.Lo[i] >= b.Hi[i] || b.Lo[i] >= a.Hi[i]) return false;
            return true;
        }

        internal static bool Contains((Vector3 Lo, Vector3 Hi) outer, (Vector3 Lo, Vector3 Hi) inner)
        {
            for (int i = 0; i < 3; i++)
                if (inner.Lo[i] < outer.Lo[i] || inner.Hi[i] > outer.Hi[i]) return false;
            return true;
        }

        /// <summary>The largest distance between two points of the face's outline (a sphere's diameter).</summary>
        internal static double Size(Face face) =>
            face.SphereRadius > 0 ? 2 * face.SphereRadius :
            face.Outline.SelectMany(p => face.Outline.Select(q => (p - q).Length())).DefaultIfEmpty(0).Max();

        /// <summary>A solid box between two corners, in world coordinates.</summary>
        internal static Body Box(Vector3 lo, Vector3 hi) => Body.CreateSolidBox(new Matrix4(lo), hi - lo);

        /// <summary>A new body of the same type and name with the kept faces and all wires, their points and normals mapped.</summary>
        internal static Body Copy(Body body, Func<Vector3, Vector3> point, Func<Vector3, Vector3> vector, Func<Face, bool> keep)
        {
            var copy = new Body(body.BodyType) { Name = body.Name };
            foreach (Wire wire in body.Wires)
                copy.AddWire(wire.Points.Select(point), wire.Closed);
            foreach (Face face in body.Faces.Where(keep))
            {
                Face f = copy.AddFace(face.Outline.Select(point), vector(face.Normal));
                f.SphereCenter = point(face.SphereCenter);
                f.SphereRadius = face.SphereRadius;
            }
            return copy;
        }

        /// <summary>The parts in a group and in the groups below it.</summary>
        internal static IEnumerable<Part> Parts(IHasGraphicComponents owner) =>
            owner.GraphicComponents.SelectMany(c => c is Part p ? new[] { p } : c is IHasGraphicComponents h ? Parts(h) : Enumerable.Empty<Part>());
    }
}
