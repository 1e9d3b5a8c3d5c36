using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABB.Robotics.RobotStudio.Environment;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Modeling.Tests
{
    /// <summary>Plays the host for a test: a new active station, a shown panel, typed values.</summary>
    internal static partial class TestHost
    {
        public static Station NewStation()
        {
            Selection.SelectedObjects.Clear();
            Logger.Messages.Clear();
            var station = new Station();
            Project.ActiveProject = station;
            return station;
        }

        public static T Show<T>(string commandId = null) where T : ToolControlBase =>
            (T)ToolControlManager.ShowTool(typeof(T), commandId ?? typeof(T).Name);

        public static T Find<T>(Control root, string name) where T : Control =>
            (T)root.Controls.Find(name, true).Single();

        /// <summary>Types a vector, in the display units (mm), into the three boxes of a position control.</summary>
        public static void Type(VectorControl control, double x, double y, double z)
        {
            control[0].InnerTextBox.Text = x.ToString(System.Globalization.CultureInfo.CurrentCulture);
            control[1].InnerTextBox.Text = y.ToString(System.Globalization.CultureInfo.CurrentCulture);
            control[2].InnerTextBox.Text = z.ToString(System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>Runs an action that opens a message box, closes the box, and returns its text.</summary>
        public static string CloseMessageBox(Action action)
        {
            string text = null;
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (box == null) return;
                // The box paints its message; its text is read from the form's string fields.
                text = string.Join(" ", box.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(box)));
                timer.Stop();
                box.Close();
            };
            timer.Start();
            action();
            timer.Stop();
            return text;
        }

        public static Vector3 V(double x, double y, double z) => new Vector3(x, y, z);

        /// <summary>Whether a panel is still among the listeners of the host's selection and pick events.</summary>
        public static bool StillListens(Control panel) =>
            new[] { typeof(Selection).GetField("ObjectAdded", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Selection.SelectedObjects),
                typeof(GraphicPicker).GetField("GraphicPick", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) }
            .OfType<Delegate>().SelectMany(d => d.GetInvocationList()).Any(d => d.Target == panel);

        /// <summary>The world bounds (min, max) of a body's points.</summary>
        public static (Vector3, Vector3) Bounds(Body body)
        {
            var pts = body.Points.Select(body.Transform.GlobalMatrix.MultiplyPoint).ToList();
            return (V(pts.Min(p => p.x), pts.Min(p => p.y), pts.Min(p => p.z)), V(pts.Max(p => p.x), pts.Max(p => p.y), pts.Max(p => p.z)));
        }

        public static void AssertBounds(Body body, Vector3 lo, Vector3 hi)
        {
            var (min, max) = Bounds(body);
            AssertNear(lo, min);
            AssertNear(hi, max);
        }

        public static void Select(params object[] objects)
        {
            Selection.SelectedObjects.Clear();
            foreach (object o in objects) Selection.SelectedObjects.Add(o);
        }

        public static Vector3[] WorldPoints(Body body) =>
            body.Wires[0].Points.Select(p => body.Transform.GlobalMatrix.MultiplyPoint(p)).ToArray();

        public static void AssertNear(Vector3 expected, Vector3 actual, double tolerance = 1e-9) =>
            Assert.True((expected - actual).Length() < tolerance, $"expected {expected}, got {actual}");
    }
}
