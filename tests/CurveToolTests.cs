/*
 * Runs xunit tests that drive the RobotStudio curve tools through their forms as a user would and
 * then check the station. Each test builds a fresh station through TestHost, adds wire or surface
 * parts, and sets up the selection. It opens a tool, types values into its boxes, picks in the
 * view or presses keys, and then presses Create or Apply. It checks the resulting parts and
 * bodies, the temporary preview graphics and the log messages. Values are typed in millimetres,
 * while station coordinates are in metres, so typing 100 is checked as 0.1.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABBInternal.GUISupport;
using RobotStudio.UI.Modeling;
using Xunit;
using static Modeling.Tests.TestHost;

namespace Modeling.Tests
{
    /// <summary>
    /// Tests of the 2D curve creation tools (polygon, arc, circle, three-point circle and spline)
    /// and of the curve edit tools (extend, join, project, reverse, split and trim), followed by
    /// tests of the rules those jobs depend on.
    /// </summary>
    public class CurveToolTests
    {

        /// <summary>Adds a part holding one wire body (points in the body's frame, placed by the body matrix).</summary>
        static Part AddWirePart(Station station, string name, Vector3 bodyOffset, bool closed, params Vector3[] points)
        {
            // The points are given in the body's own frame, and the body matrix set below moves
            // them, so the world points are each point plus bodyOffset.
            var body = new Body(BodyType.Wire);
            body.AddWire(points, closed);
            var part = new Part { Name = name };
            part.Bodies.Add(body);
            station.GraphicComponents.Add(part);
            body.Transform.Matrix = new Matrix4(bodyOffset);
            return part;
        }

        /// <summary>
        /// Single throws unless the part has exactly one body holding exactly one wire, so a call
        /// on a split or multi-wire part fails the test.
        /// </summary>
        static Wire WireOf(Part part) => part.Bodies.Single().Wires.Single();


        /// <summary>
        /// The value is formatted with the current culture, so the decimal separator matches the
        /// one the box text would show for the same user.
        /// </summary>
        static void TypeValue(Control tool, string box, double value) =>
            TestHost.Find<NumericTextBox>(tool, box).InnerTextBox.Text = value.ToString(System.Globalization.CultureInfo.CurrentCulture);

        /// <summary>
        /// Types x, y and z in millimetres into the three boxes of the named position control.
        /// </summary>
        static void Type3(Control tool, string name, double x, double y, double z) => TestHost.Type(TestHost.Find<PositionControl>(tool, name), x, y, z);

        /// <summary>Clicks into the box: it takes the focus and raises its Enter event.</summary>
        static void FocusInto(NumericTextBox box)
        {
            // Application.DoEvents lets the focus change be processed before the assertion checks
            // that the box really holds the focus.
            box.InnerTextBox.Focus();
            Application.DoEvents();
            Assert.True(box.ContainsFocus);
        }

        /// <summary>
        /// Types the point (mm) and adds it with the button, or with Enter, or picks it in the view while
        /// the position has focus.
        /// </summary>
        static void AddSplinePoint(Create2DSplineTool tool, double x, double y, double z, bool enter = false, bool pick = false)
        {
            if (pick)
            {
                // The pick is delivered to whichever control holds focus, so the first box of the
                // position is focused first. The picked point is divided by 1000 to turn the
                // millimetres into the metres the view uses, and no object is passed as the picked
                // target.
                TestHost.Find<PositionControl>(tool, "positionControl1")[0].InnerTextBox.Focus();
                Application.DoEvents();
                GraphicPicker.RaiseGraphicPick(null, V(x, y, z) / 1000);
                return;
            }
            Type3(tool, "positionControl1", x, y, z);
            if (!enter)
            {
                TestHost.Find<Button>(tool, "addCoordinatesButton").PerformClick();
                return;
            }
            // The focus goes to the z box, and then the tool's protected ProcessDialogKey is
            // called through reflection with Return, the same path a real Enter key press would
            // take.
            TestHost.Find<PositionControl>(tool, "positionControl1")[2].InnerTextBox.Focus();
            Application.DoEvents();
            typeof(Create2DSplineTool).GetMethod("ProcessDialogKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tool, new object[] { Keys.Return });
        }

        static void AssertPoints(Vector3[] expected, Vector3[] actual)
        {
            Assert.Equal(expected.Length, actual.Length);
            // Compares the arrays point by point, using TestHost's tolerance rather than exact
            // equality.
            for (int i = 0; i < expected.Length; i++) TestHost.AssertNear(expected[i], actual[i]);
        }

        /// <summary>
        /// OnKeyDown is protected on Control, so it is called through reflection to raise the
        /// KeyDown handlers without a real keystroke.
        /// </summary>
        static void PressKey(Control control, Keys key) =>
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new KeyEventArgs(key) });

        /// <summary>
        /// Temporary graphics are told apart only by their Kind text, such as "Line", "Arrow" or
        /// "Marker".
        /// </summary>
        static TemporaryGraphic[] Gfx(Station station, string kind) => station.TemporaryGraphics.Items.Where(g => g.Kind == kind).ToArray();

        /// <summary>
        /// Flattens the world points of every body in the part into one array, in body order.
        /// </summary>
        static Vector3[] World(Part part) => part.Bodies.SelectMany(TestHost.WorldPoints).ToArray();

        static void AssertCreated(string name) =>
            Assert.Contains(Logger.Messages, m => m.Text == string.Format(ModelingToolResource.CURVE_CREATED, name));

        // ---- the jobs ----

        [Fact]
        public void PolygonIsClosedWithItsFirstVertexAtTheGivenVertexInTheUcs()
        {
            var station = TestHost.NewStation();
            // The UCS is moved 1 m along x, so every point typed relative to it ends up shifted by
            // (1, 0, 0) in world coordinates.
            station.UCS = new Transform(null) { Matrix = new Matrix4(V(1, 0, 0)) };
            var tool = TestHost.Show<Create2DPolygonTool>();
            // Index 1 of the reference combo box is the reference whose result shows the UCS shift
            // in the assertions below.
            TestHost.Find<ReferenceComboBox>(tool, "referenceComboBox").SelectedIndex = 1;
            // With the UCS shift, the centre (100, 100, 50) mm becomes (1.1, 0.1, 0.05) and the
            // first vertex becomes (1.2, 0.1, 0) before it is lifted to the centre's height.
            Type3(tool, "positionControlCenterPoint", 100, 100, 50);
            Type3(tool, "positionControlFirstVertexPoint", 200, 100, 0);
            TypeValue(tool, "numericTextBoxVertices", 4);

            tool.PressCreate();

            var part = Assert.IsType<Part>(Assert.Single(station.GraphicComponents));
            Assert.True(part.Bodies.Single().Wires.Single().Closed);
            var points = World(part);
            Assert.Equal(4, points.Length);
            // With four vertices the polygon steps 90 degrees around the centre (1.1, 0.1). The
            // vertices are (1.2, 0.1), then (1.1, 0.2), then (1.0, 0.1), all at z 0.05.
            TestHost.AssertNear(V(1.2, 0.1, 0.05), points[0]); // at the centre's height
            TestHost.AssertNear(V(1.1, 0.2, 0.05), points[1]);
            TestHost.AssertNear(V(1.0, 0.1, 0.05), points[2]);
            AssertCreated(part.Name);
            tool.PressClose();
        }

        [Fact]
        public void ArcRunsFromTheFirstThroughTheSecondToTheThirdPoint()
        {
            var station = TestHost.NewStation();
            var tool = TestHost.Show<Create2DArcTool>();
            // The three points (0.1, 0, 0), (0.2, 0.1, 0) and (0.3, 0, 0) all lie on the circle
            // with centre (0.2, 0, 0) and radius 0.1. That is why the distance check below uses
            // those values.
            Type3(tool, "positionControl1", 100, 0, 0);
            Type3(tool, "positionControl2", 200, 100, 0);
            Type3(tool, "positionControl3", 300, 0, 0);

            tool.PressCreate();

            var part = Assert.IsType<Part>(Assert.Single(station.GraphicComponents));
            var points = World(part);
            TestHost.AssertNear(V(0.1, 0, 0), points.First());
            TestHost.AssertNear(V(0.3, 0, 0), points.Last());
            Assert.Contains(points, p => p.AlmostEquals(V(0.2, 0.1, 0)));
            Assert.All(points, p => Assert.InRange(p.Distance(V(0.2, 0, 0)), 0.1 - 1e-9, 0.1 + 1e-9));
            // Requiring y to be at least zero keeps every point on the upper half, the half that
            // passes through the middle point, rather than the other way round the circle.
            Assert.All(points, p => Assert.True(p.y >= -1e-9));
            AssertCreated(part.Name);
            tool.PressClose();
        }

        [Fact]
        public void CircleHasTheTypedRadiusInThePlaneOfTheOrientation()
        {
            var station = TestHost.NewStation();
            var tool = TestHost.Show<Create2DCircleTool>();
            var radius = TestHost.Find<NumericTextBox>(tool, "numericTextBoxRadius");
            var diameter = TestHost.Find<NumericTextBox>(tool, "numericTextBoxDiameter");
            Type3(tool, "positionControlCenterPoint", 100, 0, 0);
            TestHost.Type(TestHost.Find<OrientationControl>(tool, "orientationControl"), 90, 0, 0);
            // No radius has been typed yet, so pressing Create must leave the station empty.
            tool.PressCreate();
            Assert.Empty(station.GraphicComponents);

            // Each box is focused before typing, as a user would click into it. The other box then
            // follows: a diameter of 60 mm gives a radius of 0.03 m, and a radius of 50 mm gives a
            // diameter of 0.1 m.
            FocusInto(diameter);
            diameter.InnerTextBox.Text = "60";
            Assert.Equal(0.03, radius.Value, 9);
            FocusInto(radius);
            radius.InnerTextBox.Text = "50";
            Assert.Equal(0.1, diameter.Value, 9);
            tool.PressCreate();

            var part = Assert.IsType<Part>(Assert.Single(station.GraphicComponents));
            Assert.True(part.Bodies.Single().Wires.Single().Closed);
            var points = World(part);
            Assert.True(points.Length > 8);
            Assert.All(points, p => Assert.InRange(p.Distance(V(0.1, 0, 0)), 0.05 - 1e-9, 0.05 + 1e-9));
            // An orientation of 90, 0, 0 turns the circle's plane so that every point keeps y at 0
            // around the centre (0.1, 0, 0).
            Assert.All(points, p => Assert.InRange(p.y, -1e-9, 1e-9));
            tool.PressClose();
        }

        [Fact]
        public void ThreePointCirclePassesThroughAllPointsAndRejectsCollinearOnes()
        {
            var station = TestHost.NewStation();
            var tool = TestHost.Show<Create2DCircle3PointTool>();
            Type3(tool, "positionControl1", 0, 0, 0);
            Type3(tool, "positionControl2", 100, 0, 0);
            Type3(tool, "positionControl3", 0, 100, 0);

            tool.PressCreate();

            var points = World(Assert.IsType<Part>(Assert.Single(station.GraphicComponents)));
            // The circle through (0,0,0), (0.1,0,0) and (0,0.1,0) has its centre at (0.05, 0.05,
            // 0). Its radius is sqrt(0.05² + 0.05²), which is sqrt(0.005), about 0.0707 m.
            double r = Math.Sqrt(0.005);
            Assert.All(points, p => Assert.InRange(p.Distance(V(0.05, 0.05, 0)), r - 1e-9, r + 1e-9));
            Assert.All(points, p => Assert.InRange(p.z, -1e-9, 1e-9));

            // Moving the third point to (200, 0, 0) puts all three points on the x axis. Create
            // must then show a message containing "colinear" and add no second part.
            Type3(tool, "positionControl3", 200, 0, 0);
            Assert.Contains("colinear", TestHost.CloseMessageBox(tool.PressCreate));
            Assert.Single(station.GraphicComponents);
            tool.PressClose();
        }

        [Fact]
        public void SplineRunsThroughTheListedPointsWithTheFirstInItsTransform()
        {
            var station = TestHost.NewStation();
            var tool = TestHost.Show<Create2DSplineTool>();
            var list = TestHost.Find<ListBox>(tool, "listBox1");
            // One point alone does not enable Create. The next three points are added by Enter, by
            // the button and by a pick.
            AddSplinePoint(tool, 1000, 0, 0);
            Assert.False(tool.CreateButton.Enabled);
            AddSplinePoint(tool, 1010, 5, 0, enter: true);
            AddSplinePoint(tool, 1, 2, 3);
            AddSplinePoint(tool, 1020, 0, 0, pick: true);
            // Selecting an entry turns the add button into the modify button. Delete then removes
            // the entry (1, 2, 3), and the first entry is changed to (1000, 10, 0).
            list.SelectedIndex = 2;
            Assert.Equal(ModelingToolResource.TOOLCONTROL_MODIFYBUTTON, TestHost.Find<Button>(tool, "addCoordinatesButton").Text);
            PressKey(list, Keys.Delete);
            list.SelectedIndex = 0;
            Type3(tool, "positionControl1", 1000, 10, 0);
            TestHost.Find<Button>(tool, "addCoordinatesButton").PerformClick();
            Assert.Equal(4, list.Items.Count);
            Assert.True(tool.CreateButton.Enabled);

            tool.PressCreate();

            var body = Assert.IsType<Part>(Assert.Single(station.GraphicComponents)).Bodies.Single();
            // The body is placed at the first point, (1, 0.01, 0), and the wire starts at the
            // origin of the body frame. The world points come out as (1, 0.01), (1.01, 0.005) and
            // (1.02, 0).
            TestHost.AssertNear(V(1, 0.01, 0), body.Transform.Matrix.Translation);
            TestHost.AssertNear(V(0, 0, 0), body.Wires[0].Points[0]);
            var points = TestHost.WorldPoints(body);
            Assert.Equal(3, points.Length);
            TestHost.AssertNear(V(1, 0.01, 0), points[0]);
            TestHost.AssertNear(V(1.01, 0.005, 0), points[1]);
            TestHost.AssertNear(V(1.02, 0, 0), points[2]);
            tool.PressClose();
        }

        [Fact]
        public void ExtendReplacesTheWireByOneExtendedAlongItsEndTangents()
        {
            var station = TestHost.NewStation();
            // In world coordinates the wire runs (0, 0.2), (0.1, 0.2), (0.1, 0.3). Its start
            // tangent points along +x and its end tangent along +y.
            var part = AddWirePart(station, "Part_1", V(0, 0.2, 0), false, V(0, 0, 0), V(0.1, 0, 0), V(0.1, 0.1, 0));
            Select(part);
            var tool = TestHost.Show<CurveExtend>();
            TypeValue(tool, "numericStartLength", 10);
            TypeValue(tool, "numericEndLength", 20);
            // Once both lengths are typed, two "Line" previews are shown, one at each end.
            Assert.Equal(2, Gfx(station, "Line").Length);

            tool.PressApply();

            var points = World(part);
            Assert.Single(part.Bodies);
            // A start length of 10 mm extends the wire back along -x to (-0.01, 0.2, 0). An end
            // length of 20 mm extends it along +y from 0.3 to 0.32. The three points plus the two
            // new ends make five.
            TestHost.AssertNear(V(-0.01, 0.2, 0), points.First());
            TestHost.AssertNear(V(0.1, 0.32, 0), points.Last());
            Assert.Equal(5, points.Length);
            Assert.Empty(Gfx(station, "Line"));
            Assert.Contains(Logger.Messages, m => m.Text == string.Format(ModelingToolResource.CurveIsExtended, "Part_1"));
            tool.PressClose();
        }

        [Fact]
        public void JoinPutsTheJoinedWireInANewPartAndRemovesTheSources()
        {
            var station = TestHost.NewStation();
            var a = AddWirePart(station, "Part_1", V(0, 0, 0), false, V(0, 0, 0), V(0.1, 0, 0));
            // Part_2's points become (0.2, 0.0005) and (0.1, 0.0005) in world coordinates. Its
            // start lies 0.5 mm from Part_1's end at (0.1, 0), inside the 1 mm tolerance typed
            // below.
            var b = AddWirePart(station, "Part_2", V(0.1, 0, 0), false, V(0.1, 0.0005, 0), V(0, 0.0005, 0));
            Select(a, b);
            var tool = TestHost.Show<CurveJoin>();
            TypeValue(tool, "numericTolerance", 1);

            tool.PressApply();

            var part = Assert.IsType<Part>(Assert.Single(station.GraphicComponents));
            // Both sources are gone and only a new part remains. The joined wire has three points
            // and ends at Part_2's far end.
            Assert.Equal("Part_3", part.Name);
            var points = World(part);
            Assert.Equal(3, points.Length);
            TestHost.AssertNear(V(0.2, 0.0005, 0), points[2]);
            tool.PressClose();
        }

        [Fact]
        public void ProjectMovesTheWireDownOntoTheTargetWithAnArrowPerVertex()
        {
            var station = TestHost.NewStation();
            // The line lies at z 0.5 above a 1 m square surface whose body is raised to z 0.1.
            // Projecting straight down should therefore land both vertices at z 0.1.
            var line = AddWirePart(station, "Part_1", V(0, 0, 0.5), false, V(0.1, 0.1, 0), V(0.2, 0.3, 0));
            var target = new Body(BodyType.Surface);
            target.AddFace(new[] { V(0, 0, 0), V(1, 0, 0), V(1, 1, 0), V(0, 1, 0) }, V(0, 0, 1));
            var surface = new Part { Name = "Surface" };
            surface.Bodies.Add(target);
            station.GraphicComponents.Add(surface);
            target.Transform.Matrix = new Matrix4(V(0, 0, 0.1));
            // The frame size is 0.2 while the tool opens and 0.1 afterwards. The arrows still have
            // size 0.2, which shows that the size is read when the tool is shown.
            Options.SetValue("RobotStudio", "Graphics.FrameSize.Current", 0.2);
            Select(line);
            var tool = TestHost.Show<CurveProject>();
            Options.SetValue("RobotStudio", "Graphics.FrameSize.Current", 0.1);
            TestHost.Find<MultiObjectSelectionControl>(tool, "targetMultiSelector").SelectedObjects.Add(target);
            var arrows = Gfx(station, "Arrow");
            // There is one arrow for each of the wire's two vertices.
            Assert.Equal(2, arrows.Length);
            Assert.All(arrows, g => Assert.Equal(0.2, g.Size));

            tool.PressApply();

            var part = station.GraphicComponents.OfType<Part>().Last();
            Assert.Equal("Part_2", part.Name);
            var points = World(part);
            TestHost.AssertNear(V(0.1, 0.1, 0.1), points[0]);
            TestHost.AssertNear(V(0.2, 0.3, 0.1), points[1]);
            Assert.Empty(Gfx(station, "Arrow"));
            Assert.Contains(Logger.Messages, m => m.Text == string.Format(ModelingToolResource.CurveIsProjected, "Part_2"));
            tool.PressClose();
        }

        [Fact]
        public void ReverseReversesEverySelectedWireAndLogsEach()
        {
            var station = TestHost.NewStation();
            var a = AddWirePart(station, "Part_1", V(0, 0, 0), false, V(0, 0, 0), V(0.1, 0, 0));
            var b = AddWirePart(station, "Part_2", V(0, 1, 0), false, V(0, 0, 0), V(0, 0.1, 0));
            Select(a, b);
            var tool = TestHost.Show<CurveReverse>();
            // Each selected wire shows direction arrows, six in total for the two wires, both
            // before and after the reverse.
            Assert.Equal(6, Gfx(station, "Arrow").Length);

            tool.PressApply();

            // After the reverse, each wire starts at what was its last point.
            TestHost.AssertNear(V(0.1, 0, 0), WireOf(a).Points[0]);
            TestHost.AssertNear(V(0, 0.1, 0), WireOf(b).Points[0]);
            var arrows = Gfx(station, "Arrow");
            Assert.Equal(6, arrows.Length);
            TestHost.AssertNear(V(0.1, 0, 0), arrows[0].Matrix.Translation);
            TestHost.AssertNear(V(0.001, 0, 0), arrows[0].Points[1]);
            Assert.Contains(Logger.Messages, m => m.Text == string.Format(ModelingToolResource.CurveIsReversed, "Part_1"));
            Assert.Contains(Logger.Messages, m => m.Text == string.Format(ModelingToolResource.CurveIsReversed, "Part_2"));
            tool.PressClose();
        }

        [Fact]
        public void SplitReplacesTheWireBodyByTwoMeetingAtTheNearestPoint()
        {
            var station = TestHost.NewStation();
            var part = AddWirePart(station, "Part_1", V(0, 0.2, 0), false, V(0, 0, 0), V(0.1, 0, 0), V(0.1, 0.1, 0));
            var old = part.Bodies[0];
            Select(part);
            var tool = TestHost.Show<CurveSplit>();
            // The split point (40, 210, 0) mm is (0.04, 0.21, 0) in metres. Its nearest point on
            // the wire is (0.04, 0.2, 0) on the first segment, so the wire splits into a two-point
            // piece and a three-point piece.
            Type3(tool, "positionSplitPoint", 40, 210, 0);

            tool.PressApply();

            Assert.DoesNotContain(old, part.Bodies);
            Assert.Equal(2, part.Bodies.Count);
            AssertPoints(new[] { V(0, 0.2, 0), V(0.04, 0.2, 0) }, TestHost.WorldPoints(part.Bodies[0]));
            AssertPoints(new[] { V(0.04, 0.2, 0), V(0.1, 0.2, 0), V(0.1, 0.3, 0) }, TestHost.WorldPoints(part.Bodies[1]));
            Assert.False(tool.ApplyButton.Enabled); // the removed wire is let go
            tool.PressClose();
        }

        [Fact]
        public void SplitTakesThePointOfAPickInTheView()
        {
            var station = TestHost.NewStation();
            var part = AddWirePart(station, "Part_1", V(0, 0, 0), false, V(0, 0, 0), V(0.1, 0, 0));
            var wire = WireOf(part);
            var tool = TestHost.Show<CurveSplit>();
            Assert.False(tool.ApplyButton.Enabled);

            var selector = TestHost.Find<ObjectSelectionControl>(tool, "curveSelector");
            selector.Controls[1].Focus();
            // The pick lands 1 mm off the wire at x 0.03, so the split happens at (0.03, 0, 0).
            GraphicPicker.RaiseGraphicPick(wire, V(0.03, 0.001, 0));
            Selection.SelectedObjects.Add(wire, SelectionReason.GraphicView);
            // Messages are pumped up to 100 times until the selector has taken the picked wire, so
            // that Apply does not run before the selection arrives.
            for (int i = 0; i < 100 && selector.SelectedObject == null; i++) Application.DoEvents();
            tool.PressApply();

            Assert.Equal(2, part.Bodies.Count);
            AssertPoints(new[] { V(0, 0, 0), V(0.03, 0, 0) }, TestHost.WorldPoints(part.Bodies[0]));
            tool.PressClose();
            // After Close the tool must no longer be listening for events.
            Assert.False(TestHost.StillListens(tool));
        }

        [Fact]
        public void TrimRemovesThePickedSectionAndKeepsTheRestInThePart()
        {
            var station = TestHost.NewStation();
            // The body offset of 1 m along x puts the world points at x = 1, 2, 3 and 4.
            var part = AddWirePart(station, "Part_1", V(1, 0, 0), false, V(0, 0, 0), V(1, 0, 0), V(2, 0, 0), V(3, 0, 0));
            var tool = TestHost.Show<CurveTrim>();

            // Picking near x 2.5 selects the section between the world points 2 and 3. The markers
            // show its two ends, and Apply removes it, leaving the pieces 1–2 and 3–4.
            GraphicPicker.RaiseGraphicPick(WireOf(part), V(2.5, 0.1, 0));

            var markers = Gfx(station, "Marker");
            AssertPoints(new[] { V(2, 0, 0), V(3, 0, 0) }, markers.Select(m => m.Points[0]).ToArray());
            Assert.True(tool.ApplyButton.Enabled);
            tool.PressApply();

            Assert.Equal(2, part.Bodies.Count);
            AssertPoints(new[] { V(1, 0, 0), V(2, 0, 0) }, TestHost.WorldPoints(part.Bodies[0]));
            AssertPoints(new[] { V(3, 0, 0), V(4, 0, 0) }, TestHost.WorldPoints(part.Bodies[1]));
            Assert.Empty(Gfx(station, "Marker"));
            Assert.False(tool.ApplyButton.Enabled);
            tool.PressClose();
        }

        // ---- the rules the jobs rest on ----

        [Theory]
        [InlineData(2, 200, false)]
        [InlineData(3, 200, true)]
        [InlineData(50, 200, true)]
        [InlineData(51, 200, false)]
        [InlineData(5, 100, false)]
        public void PolygonTakesThreeToFiftyVerticesAndAFirstVertexOffTheCentre(double vertices, double firstX, bool created)
        {
            var station = TestHost.NewStation();
            var tool = TestHost.Show<Create2DPolygonTool>();
            // The centre and the first vertex differ in height only when firstX is 100. The vertex
            // is then lifted to the centre's height and lands on the centre, so that case is
            // refused like a vertex count outside 3 to 50.
            Type3(tool, "positionControlCenterPoint", 100, 0, 50);
            Type3(tool, "positionControlFirstVertexPoint", firstX, 0, 0);
            TypeValue(tool, "numericTextBoxVertices", vertices);
            Assert.Equal(created, tool.CreateButton.Enabled);

            tool.PressCreate();

            Assert.Equal(created ? 1 : 0, station.GraphicComponents.Count);
            if (created)
            {
                var points = World((Part)station.GraphicComponents[0]);
                // Each accepted count gives exactly that many polygon vertices.
                Assert.Equal((int)vertices, points.Length);
            }
            tool.PressClose();
        }

        [Theory]
        [InlineData(200, 0, 0)]
        [InlineData(0, 0, 0)]
        [InlineData(300, 0, 0)]
        public void ArcRejectsCollinearOrCoincidentPoints(double x2, double y2, double z2)
        {
            var station = TestHost.NewStation();
            var tool = TestHost.Show<Create2DArcTool>();
            // The three rows make the second point collinear at x 200, make it coincide with the
            // first point at 0, and make it coincide with the third point at 300.
            Type3(tool, "positionControl1", 0, 0, 0);
            Type3(tool, "positionControl2", x2, y2, z2);
            Type3(tool, "positionControl3", 300, 0, 0);

            Assert.Equal(ModelingToolResource.CREATE_2D_ARC_INVALID_POINTS, TestHost.CloseMessageBox(tool.PressCreate).Trim());
            Assert.Empty(station.GraphicComponents);
            tool.PressClose();
        }

        [Theory]
        [InlineData(new double[] { 0, 10, 10, 20 }, false)]
        [InlineData(new double[] { 0, 10, 0, 10 }, true)]
        public void SplineRejectsEqualNeighbouringPoints(double[] xs, bool created)
        {
            var station = TestHost.NewStation();
            var tool = TestHost.Show<Create2DSplineTool>();
            // Only neighbouring duplicates count. In 0, 10, 10, 20 two neighbours are equal, so it
            // is rejected. In 0, 10, 0, 10 values repeat but never side by side, so a spline is
            // created.
            foreach (double x in xs)
                AddSplinePoint(tool, x, 0, 0);

            string message = TestHost.CloseMessageBox(tool.PressCreate);

            Assert.Equal(created ? 1 : 0, station.GraphicComponents.Count);
            // When the spline is created no message is expected, so a null message stands for an
            // accepted spline.
            Assert.Equal(!created, message != null && message.Contains(ModelingToolResource.CREATE_2D_SPLINE_TOOL_INVALID_POINTS));
            tool.PressClose();
        }

        [Fact]
        public void GetSelectedWireNeedsOneObjectWithExactlyOneWire()
        {
            var station = TestHost.NewStation();
            var part = AddWirePart(station, "Part_1", V(0, 0, 0), false, V(0, 0, 0), V(1, 0, 0));
            var wire = WireOf(part);
            var two = AddWirePart(station, "Part_2", V(0, 0, 0), false, V(0, 0, 0), V(1, 0, 0));
            two.Bodies.Add(new Body(BodyType.Wire));
            var twoWires = new Body(BodyType.Wire);
            twoWires.AddWire(new[] { V(0, 0, 0), V(1, 0, 0) }, false);
            twoWires.AddWire(new[] { V(0, 1, 0), V(1, 1, 0) }, false);
            var surface = new Body(BodyType.Surface);

            // A wire, its part or its body each give that wire. A part with two bodies, a body
            // with two wires, a surface, two selected objects or an empty selection each give
            // null.
            foreach (var (selected, expected) in new (object[], Wire)[]
            {
                (new object[] { wire }, wire), (new object[] { part }, wire), (new object[] { part.Bodies[0] }, wire),
                (new object[] { two }, null), (new object[] { twoWires }, null), (new object[] { surface }, null),
                (new object[] { part, two }, null), (new object[0], null),
            })
            {
                // The selection is cleared on each pass, so every case starts from only the
                // objects it lists.
                Selection.SelectedObjects.Clear();
                Select(selected);
                Assert.Same(expected, CurveSupport.GetSelectedWire());
            }
        }

        [Fact]
        public void DeleteWireBodiesKeepsBodiesWithOtherWiresAndRemovesEmptiedPartsOnlyWhenAsked()
        {
            var station = TestHost.NewStation();
            var kept = AddWirePart(station, "Part_1", V(0, 0, 0), false, V(0, 0, 0), V(1, 0, 0));
            var other = kept.Bodies[0].AddWire(new[] { V(0, 1, 0), V(1, 1, 0) }, false);
            var a = AddWirePart(station, "Part_2", V(0, 0, 0), false, V(0, 0, 0), V(1, 0, 0));
            var b = AddWirePart(station, "Part_3", V(0, 0, 0), false, V(0, 0, 0), V(1, 0, 0));

            // Part_2 loses its body but stays in the station because false is passed. Part_3 is
            // removed because true is passed. Part_1's body keeps its other wire, so the body
            // stays.
            CurveSupport.DeleteWireBodies(new[] { WireOf(a) }, false);
            CurveSupport.DeleteWireBodies(new[] { kept.Bodies[0].Wires[0], WireOf(b) }, true);

            Assert.Single(kept.Bodies);
            Assert.Empty(a.Bodies);
            Assert.Equal(new[] { kept, a }, station.GraphicComponents);
        }

        [Fact]
        public void SplitAtAnEndLogsAFailureAndChangesNothing()
        {
            var station = TestHost.NewStation();
            var part = AddWirePart(station, "Part_1", V(0, 0, 0), false, V(0, 0, 0), V(0.1, 0, 0), V(0.1, 0.1, 0));
            var body = part.Bodies[0];
            Select(part);
            var tool = TestHost.Show<CurveSplit>();
            // The point (-10, 0, 0) mm is nearest to the wire's start point. A split there would
            // leave an empty piece, so the test expects a warning and an unchanged body.
            Type3(tool, "positionSplitPoint", -10, 0, 0);

            tool.PressApply();

            Assert.Same(body, Assert.Single(part.Bodies));
            Assert.Equal(3, body.Wires[0].Points.Count);
            Assert.Contains(Logger.Messages, m => m.Text == ModelingToolResource.FailedModifyCurve && m.Severity == LogMessageSeverity.Warning);
            tool.PressClose();
        }

        [Fact]
        public void ProjectionThatHitsNothingLogsAndCreatesNothing()
        {
            var station = TestHost.NewStation();
            // The line runs from x 1.5 to 2, outside the 1 m square, so no downward projection
            // meets the surface. The target body is never added to the station, so the station
            // still holds only the line's part afterwards.
            var line = AddWirePart(station, "Part_1", V(0, 0, 0.5), false, V(1.5, 0.5, 0), V(2, 0.5, 0));
            var target = new Body(BodyType.Surface);
            target.AddFace(new[] { V(0, 0, 0), V(1, 0, 0), V(1, 1, 0), V(0, 1, 0) }, V(0, 0, 1));
            Select(line);
            var tool = TestHost.Show<CurveProject>();
            TestHost.Find<MultiObjectSelectionControl>(tool, "targetMultiSelector").SelectedObjects.Add(target);

            tool.PressApply();

            Assert.Single(station.GraphicComponents);
            Assert.Contains(Logger.Messages, m => m.Text == ModelingToolResource.ProjectNoIntersection && m.Severity == LogMessageSeverity.Warning);
            tool.PressClose();
        }
    }
}
