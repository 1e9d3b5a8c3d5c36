// Stand-in for the host SDK's station model: projects, stations, parts, groups, bodies, wires,
// faces and transforms. Written for this project from the add-in's calls; the host is not available.
// Host-side members (what the host itself does, used by tests and the example):
//   Project.ActiveProject = new Station()   creates the active station.
//   Logger.Messages (Text, Severity)        the log
//   new Body(BodyType), Body.AddWire / AddFace / Points, Wire.Points, Face.Outline / SphereRadius,
//   GraphicComponents / Bodies .Count and [i]   build and read geometry as the host's own file loading does
//   Project.UndoContext.Steps / Cancelled   the undo steps opened and cancelled
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio.Stations.Forms;

namespace ABB.Robotics.RobotStudio
{
    public enum ProjectObjectChangeType { Added, Removed, Modified, ModifiedStandardAttachedPart }

    public class ProjectObjectChangedEventArgs : EventArgs
    {
        public ProjectObjectChangedEventArgs(ProjectObjectChangeType type) { ChangeType = type; }
        public ProjectObjectChangeType ChangeType { get; }
    }

    public delegate void ProjectObjectChangedEventHandler(object sender, ProjectObjectChangedEventArgs e);

    public abstract class ProjectObject
    {
        public static event ProjectObjectChangedEventHandler ProjectObjectChanged;

        public virtual string Name { get; set; } = "";
        public ProjectObject Parent { get; internal set; }

        public Project ContainingProject
        {
            get
            {
                for (ProjectObject o = this; o != null; o = o.Parent)
                    if (o is Project p) return p;
                return null;
            }
        }

        protected internal static void OnChanged(ProjectObject obj, ProjectObjectChangeType type) =>
            ProjectObjectChanged?.Invoke(obj, new ProjectObjectChangedEventArgs(type));

        public override string ToString() => Name;
    }

    public enum CancelUndoStepType { Cancel, Silent, DiscardUndoStep }

    /// <summary>Records the undo steps that the add-in opens, ends and cancels.</summary>
    public class UndoContext
    {
        public List<string> Steps { get; } = new List<string>();
        public List<CancelUndoStepType> Cancelled { get; } = new List<CancelUndoStepType>();

        public void BeginUndoStep() => BeginUndoStep("");
        public void BeginUndoStep(string name) => Steps.Add(name ?? "");
        /// <summary>
        /// In this stub AppendToUndoStep adds a separate entry to Steps, whereas RobotStudio adds
        /// the work to the undo step already open instead of starting another one.
        /// </summary>
        public void AppendToUndoStep(string name) => BeginUndoStep(name);
        /// <summary>
        /// EndUndoStep has an empty body here, so a step that was begun is never closed and Steps
        /// keeps every name; in RobotStudio this call closes the step opened by BeginUndoStep.
        /// </summary>
        public void EndUndoStep() { }
        public void CancelUndoStep(CancelUndoStepType type) => Cancelled.Add(type);
    }

    public class Project : ProjectObject
    {
        public static Project ActiveProject { get; set; }

        public static UndoContext UndoContext { get; } = new UndoContext();
    }

    public enum LogMessageSeverity { Information, Warning, Error }

    public class LogMessage
    {
        public LogMessage(string text) : this(text, LogMessageSeverity.Information) { }
        public LogMessage(string text, LogMessageSeverity severity) { Text = text; Severity = severity; }
        public string Text { get; }
        public LogMessageSeverity Severity { get; }
        public override string ToString() => Text;
    }

    /// <summary>The output log. Host side: <see cref="Messages"/> reads it.</summary>
    public static class Logger
    {
        public static List<LogMessage> Messages { get; } = new List<LogMessage>();
        public static void AddMessage(string text) => AddMessage(new LogMessage(text));
        public static void AddMessage(LogMessage message)
        {
            Messages.Add(message);
            Console.WriteLine("[{0}] {1}", message.Severity, message.Text);
        }
    }

    public enum SelectionReason { Main, Select, Program, GraphicView, UserAction }

    public class SelectionEventArgs : EventArgs
    {
        public SelectionEventArgs(object obj, SelectionReason reason) { Object = obj; Reason = reason; }
        public object Object { get; }
        public SelectionReason Reason { get; }
    }

    public delegate void SelectionEventHandler(object sender, SelectionEventArgs e);
}

namespace ABB.Robotics.RobotStudio.Selection
{
    using StationSelection = ABB.Robotics.RobotStudio.Stations.Selection;

    /// <summary>Forwards to the one selection collection.</summary>
    public static class SelectedObjects
    {
        public static object SingleSelectedObject => StationSelection.SelectedObjects.SingleSelectedObject;
        public static void Clear() => StationSelection.SelectedObjects.Clear();
        public static void Add(object obj) => StationSelection.SelectedObjects.Add(obj);
        public static void Add(object obj, SelectionReason reason) => StationSelection.SelectedObjects.Add(obj, reason);

        public static event SelectionEventHandler ObjectAdded
        {
            add => StationSelection.SelectedObjects.ObjectAdded += value;
            remove => StationSelection.SelectedObjects.ObjectAdded -= value;
        }
    }
}

namespace ABB.Robotics.RobotStudio.Stations
{
    /// <summary>The selection: an ordered set of selected objects.</summary>
    public class Selection : IEnumerable<object>
    {
        readonly List<object> m_items = new List<object>();

        public static Selection SelectedObjects { get; } = new Selection();

        public event SelectionEventHandler ObjectAdded;
        internal event SelectionEventHandler ObjectRemoved;

        public int Count => m_items.Count;
        public object SingleSelectedObject => m_items.Count == 1 ? m_items[0] : null;

        public void Add(object obj) => Add(obj, SelectionReason.Program);
        public void Add(object obj, SelectionReason reason)
        {
            if (obj == null || m_items.Contains(obj)) return;
            m_items.Add(obj);
            ObjectAdded?.Invoke(this, new SelectionEventArgs(obj, reason));
        }

        public void Remove(object obj)
        {
            if (m_items.Remove(obj)) ObjectRemoved?.Invoke(this, new SelectionEventArgs(obj, SelectionReason.Program));
        }

        public void Clear()
        {
            foreach (object o in m_items.ToArray()) Remove(o);
        }

        public IEnumerator<object> GetEnumerator() => m_items.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface IHasTransform
    {
        Transform Transform { get; }
    }

    public interface IHasGraphicComponents
    {
        GraphicComponentCollection GraphicComponents { get; }
    }

    /// <summary>A frame relative to its owner's parent: GlobalMatrix = parent's GlobalMatrix x Matrix.</summary>
    public class Transform
    {
        Matrix4 m_matrix = Matrix4.Identity;

        public Transform(ProjectObject owner) { Owner = owner; }
        internal ProjectObject Owner { get; }

        public Matrix4 Matrix
        {
            get => m_matrix;
            set { m_matrix = value; if (Owner != null) ProjectObject.OnChanged(Owner, ProjectObjectChangeType.Modified); }
        }

        Matrix4 ParentGlobal =>
            (Owner?.Parent as IHasTransform)?.Transform.GlobalMatrix ?? Matrix4.Identity;

        public Matrix4 GlobalMatrix
        {
            get => ParentGlobal * m_matrix;
            set => Matrix = ParentGlobal.Inverse() * value;
        }
    }

    public class GraphicComponentCollection : IEnumerable<GraphicComponent>
    {
        readonly List<GraphicComponent> m_items = new List<GraphicComponent>();
        readonly ProjectObject m_owner;
        public GraphicComponentCollection(ProjectObject owner) { m_owner = owner; }

        public int Count => m_items.Count;
        public GraphicComponent this[int i] => m_items[i];

        public void Add(GraphicComponent gc)
        {
            if (gc.Parent is IHasGraphicComponents old) old.GraphicComponents.Remove(gc);
            m_items.Add(gc);
            gc.Parent = m_owner;
            ProjectObject.OnChanged(gc, ProjectObjectChangeType.Added);
        }

        public void Remove(GraphicComponent gc) => Remove(gc, false);

        /// <summary>Removes the component; <paramref name="deleteChildren"/> is passed on by the host and changes nothing here.</summary>
        public void Remove(GraphicComponent gc, bool deleteChildren)
        {
            if (!m_items.Remove(gc)) return;
            gc.Parent = null;
            Selection.SelectedObjects.Remove(gc);
            ProjectObject.OnChanged(gc, ProjectObjectChangeType.Removed);
        }

        public IEnumerator<GraphicComponent> GetEnumerator() => m_items.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Station : Project, IHasGraphicComponents, IHasTransform
    {
        Transform m_ucs;

        public Station()
        {
            Name = "Station";
            GraphicComponents = new GraphicComponentCollection(this);
            Transform = new Transform(this);
            m_ucs = new Transform(null);
        }

        public static Station ActiveStation => ActiveProject as Station;

        public GraphicComponentCollection GraphicComponents { get; }
        public Transform Transform { get; }
        public TemporaryGraphicCollection TemporaryGraphics { get; } = new TemporaryGraphicCollection();

        /// <summary>The user coordinate system, in world coordinates.</summary>
        public Transform UCS
        {
            get => m_ucs;
            set { m_ucs = value; UCSChanged?.Invoke(this, EventArgs.Empty); }
        }

        public event EventHandler UCSChanged;
    }

    public abstract class GraphicComponent : ProjectObject, IHasTransform
    {
        protected GraphicComponent() { Transform = new Transform(this); }
        public Transform Transform { get; }

        /// <summary>The library this component was loaded from, or null.</summary>
        public object Library { get; set; }
    }

    public class BodyCollection : IEnumerable<Body>
    {
        readonly List<Body> m_items = new List<Body>();
        readonly Part m_owner;
        public BodyCollection(Part owner) { m_owner = owner; }

        public int Count => m_items.Count;
        public Body this[int i] => m_items[i];
        public Body[] ToArray() => m_items.ToArray();

        public void Add(Body body)
        {
            if (body.Parent is Part old && old != m_owner) old.Bodies.Remove(body);
            if (!m_items.Contains(body)) m_items.Add(body);
            body.Parent = m_owner;
            if (string.IsNullOrEmpty(body.Name)) body.Name = "Body" + m_items.Count;
            ProjectObject.OnChanged(body, ProjectObjectChangeType.Added);
        }

        public void Remove(Body body)
        {
            if (!m_items.Remove(body)) return;
            body.Parent = null;
            Selection.SelectedObjects.Remove(body);
            ProjectObject.OnChanged(body, ProjectObjectChangeType.Removed);
        }

        public IEnumerator<Body> GetEnumerator() => m_items.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class Part : GraphicComponent
    {
        public Part() { Bodies = new BodyCollection(this); }
        public BodyCollection Bodies { get; }

        /// <summary>True where the part holds bodies (geometry), false for a mesh-only part.</summary>
        public bool HasGeometry => Bodies.Count > 0;
    }

    public partial class GraphicComponentGroup : GraphicComponent, IHasGraphicComponents
    {
        public GraphicComponentGroup() { GraphicComponents = new GraphicComponentCollection(this); }
        public GraphicComponentCollection GraphicComponents { get; }
    }

    public class SmartComponent : GraphicComponent, IHasGraphicComponents
    {
        public SmartComponent() { GraphicComponents = new GraphicComponentCollection(this); }
        public GraphicComponentCollection GraphicComponents { get; }
    }

    public enum BodyType { Wire, Surface, Solid }

    /// <summary>
    /// A body of the plain geometry model: its points are in its own frame. A wire body holds
    /// wires; a surface or solid body holds faces.
    /// </summary>
    public partial class Body : ProjectObject, IHasTransform
    {
        public Body(BodyType type)
        {
            BodyType = type;
            Transform = new Transform(this);
        }

        public Transform Transform { get; }
        public BodyType BodyType { get; }
        public List<Wire> Wires { get; } = new List<Wire>();
        public List<Face> Faces { get; } = new List<Face>();

        public Wire AddWire(IEnumerable<Vector3> points, bool closed)
        {
            var w = new Wire(this, points, closed);
            Wires.Add(w);
            return w;
        }

        public Face AddFace(IEnumerable<Vector3> outline, Vector3 normal)
        {
            var f = new Face(this, outline, normal);
            Faces.Add(f);
            return f;
        }

        /// <summary>All points of the body, in its own frame.</summary>
        public IEnumerable<Vector3> Points =>
            Wires.SelectMany(w => w.Points).Concat(Faces.SelectMany(f => f.Outline));
    }

    public class Vertex
    {
        internal Vertex(Wire wire, Vector3 position) { Wire = wire; Position = position; }
        public Wire Wire { get; }
        public Body Body => Wire.Body;
        public Vector3 Position { get; }
        public Edge[] GetEdges() => Wire.GetEdges().Where(e => e.StartVertex == this || e.EndVertex == this).ToArray();
    }

    /// <summary>A straight edge between two neighbouring points of a wire.</summary>
    public class Edge
    {
        internal Edge(Vertex start, Vertex end) { StartVertex = start; EndVertex = end; }
        public Vertex StartVertex { get; }
        public Vertex EndVertex { get; }
        public Vector3 MidPoint => (StartVertex.Position + EndVertex.Position) * 0.5;

        /// <summary>The unit direction from start to end; the same at every point of a straight edge.</summary>
        public Vector3 GetTangent(Vector3 point)
        {
            Vector3 t = EndVertex.Position - StartVertex.Position;
            t.Normalize();
            return t;
        }
    }

    public class Coedge
    {
        internal Coedge(Edge edge) { Edge = edge; }
        public Edge Edge { get; }
        public bool Reversed => false;
        public Vertex StartVertex => Edge.StartVertex;
        public Vertex EndVertex => Edge.EndVertex;
    }

    /// <summary>An ordered list of points with straight edges between neighbours, open or closed.</summary>
    public partial class Wire : ProjectObject
    {
        List<Vertex> m_vertices;
        List<Edge> m_edges;

        internal Wire(Body body, IEnumerable<Vector3> points, bool closed)
        {
            Body = body;
            Closed = closed;
            SetPoints(points);
        }

        public Body Body { get; }
        public bool Closed { get; private set; }
        public IReadOnlyList<Vector3> Points => m_vertices.Select(v => v.Position).ToList();
        public override string Name { get => Body?.Parent?.Name ?? Body?.Name ?? "Wire"; set { } }

        internal void SetPoints(IEnumerable<Vector3> points)
        {
            m_vertices = points.Select(p => new Vertex(this, p)).ToList();
            m_edges = new List<Edge>();
            for (int i = 1; i < m_vertices.Count; i++) m_edges.Add(new Edge(m_vertices[i - 1], m_vertices[i]));
            if (Closed && m_vertices.Count > 2) m_edges.Add(new Edge(m_vertices[m_vertices.Count - 1], m_vertices[0]));
        }

        public Vertex StartVertex => m_vertices.FirstOrDefault();
        public Vertex EndVertex => Closed ? StartVertex : m_vertices.LastOrDefault();
        public Edge[] GetEdges() => m_edges.ToArray();
        public Coedge[] Coedges => m_edges.Select(e => new Coedge(e)).ToArray();
    }

    /// <summary>A planar face (outline and normal), or a sphere's face where <see cref="SphereRadius"/> is set.</summary>
    public partial class Face : ProjectObject
    {
        internal Face(Body body, IEnumerable<Vector3> outline, Vector3 normal)
        {
            Body = body;
            Outline = outline.ToList();
            normal.Normalize();
            Normal = normal;
        }

        public Body Body { get; }
        public List<Vector3> Outline { get; }
        internal Vector3 Normal { get; }
        internal Vector3 SphereCenter { get; set; }
        public double SphereRadius { get; set; }
        public override string Name { get => (Body?.Name ?? "") + ":Face"; set { } }
    }
}
