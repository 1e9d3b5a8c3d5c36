/*
 * Exercises each modelling panel through its controls: it opens a fresh station, types positions
 * and sizes in millimetres, presses Create, Apply or Clear, and checks the world geometry of the
 * part the panel adds. The first group of tests covers one job per panel. The second group covers
 * the rules those jobs rely on: disabled buttons on bad input, recomputed linked fields, frames,
 * and failure reporting through the log, message boxes and cancelled undo steps. The short helpers
 * find controls by name, place fixture parts at a translation, and map body points into world
 * coordinates. Pump waits for panels that update on timers, and ExecuteExtrude starts the extrude
 * panel through its command instead of showing it directly.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABBInternal.GUISupport;
using ABBInternal.StationLogic;
using ABB.Robotics.RobotStudio.Environment;
using RobotStudio.API.Internal;
using RobotStudio.UI.Modeling;
using Xunit;
using static Modeling.Tests.TestHost;

namespace Modeling.Tests
{
    public class SurfaceSolidToolTests
    {
        /// <summary>
        /// F, P, N and O find a control by name with the matching type, so a wrong name or type
        /// fails inside TestHost.Find.
        /// </summary>
        static T F<T>(Control tool, string name) where T : Control => TestHost.Find<T>(tool, name);
        static PositionControl P(Control tool, string name) => TestHost.Find<PositionControl>(tool, name);
        static NumericTextBox N(Control tool, string name) => TestHost.Find<NumericTextBox>(tool, name);
        static ObjectSelectionControl O(Control tool, string name) => TestHost.Find<ObjectSelectionControl>(tool, name);
        static void Type(VectorControl control, double x, double y, double z) => TestHost.Type(control, x, y, z);
        /// <summary>
        /// Compares against the exact text, so formatted messages must be built with the same
        /// resource and name.
        /// </summary>
        static bool Logged(string text) => Logger.Messages.Any(m => m.Text == text);

        /// <summary>
        /// The body goes into a new part, which is added to the station and then given a matrix
        /// built from the at vector. The tests rely on this as a pure translation; for example, a
        /// plate added at (0, 0, 1) has bounds starting at z 1.
        /// </summary>
        static Part AddPart(Station station, string name, Body body, Vector3 at)
        {
            var part = new Part { Name = name };
            part.Bodies.Add(body);
            station.GraphicComponents.Add(part);
            part.Transform.Matrix = new Matrix4(at);
            return part;
        }

        /// <summary>The part the panel created: the one the test did not name.</summary>
        static Part Created(Station station) => station.GraphicComponents.OfType<Part>().Single(p => p.Name.StartsWith("Part_"));
        /// <summary>
        /// Maps the first face's outline through the body's global matrix, so the points include
        /// both the part's and the body's placement.
        /// </summary>
        static Vector3[] FaceWorld(Body body) => body.Faces[0].Outline.Select(body.Transform.GlobalMatrix.MultiplyPoint).ToArray();
        static Vector3[] AllWorld(Body body) => body.Points.Select(body.Transform.GlobalMatrix.MultiplyPoint).ToArray();
        static void Near(Vector3 expected, Vector3 actual) => TestHost.AssertNear(expected, actual);
        /// <summary>
        /// Pairs expected and actual points in order, so the lists must list corresponding points
        /// at the same index.
        /// </summary>
        static void AllNear(Vector3[] expected, Vector3[] actual) => Assert.All(expected.Zip(actual, Tuple.Create), p => Near(p.Item1, p.Item2));

        /// <summary>Clicks into a number box (its Enter handlers run) and types a value in display units.</summary>
        static void TypeInto(NumericTextBox box, double value)
        {
            box.InnerTextBox.Focus();
            // The number is formatted in the current culture, the same format a user would type
            // into the box.
            box.InnerTextBox.Text = value.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>Lets the panel's timers run until the condition holds (at most 3 s).</summary>
        static void Pump(Func<bool> done)
        {
            var end = DateTime.Now.AddSeconds(3);
            // It polls every 10 ms while processing window messages. At the deadline it simply
            // returns, so the assertion that follows reports the failure.
            while (!done() && DateTime.Now < end) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
        }

        /// <summary>Starts the extrude panel through its command, wired by Setup, with the CAD service available.</summary>
        static ExtrudeSurfaceTool ExecuteExtrude(string commandId)
        {
            // Any non-null object marks the CAD service as available while the command runs. The
            // finally block clears it again even if Execute throws, so later tests start without
            // it.
            ApiServices.Geometry = new object();
            try { TestHost.ToolCommand(commandId, typeof(ExtrudeSurfaceTool)).Execute(); }
            finally { ApiServices.Geometry = null; }
            // The command is expected to make the extrude panel the active tool. The panel is read
            // from the tool manager rather than from Show.
            return Assert.IsType<ExtrudeSurfaceTool>(ToolControlManager.ActiveTool);
        }

        // ---- one test per job ----

        [Fact]
        public void RectangleIsPlacedByTheChosenFrame()
        {
            var station = TestHost.NewStation();
            // The UCS is moved 1 m along x. Choosing reference index 1 then places the typed start
            // point relative to that frame.
            station.UCS = new Transform(null) { Matrix = new Matrix4(V(1, 0, 0)) };
            var tool = TestHost.Show<Create2DSurfaceRectangle>();
            F<ReferenceComboBox>(tool, "referenceComboBox").SelectedIndex = 1;
            Type(P(tool, "positionControlStartPoint"), 100, 0, 0);
            Type(F<OrientationControl>(tool, "orientationControl"), 0, 0, 90);
            TypeInto(N(tool, "numericTextBoxLength"), 200);
            TypeInto(N(tool, "numericTextBoxWidth"), 100);
            Assert.True(tool.CreateButton.Enabled);

            tool.PressCreate();

            // The start point (0.1, 0, 0) in the UCS is (1.1, 0, 0) in world coordinates. A 90
            // degree turn about z sends the 0.2 m length along world +y and the 0.1 m width along
            // world -x, which gives these four corners in order.
            AllNear(new[] { V(1.1, 0, 0), V(1.1, 0.2, 0), V(1.0, 0.2, 0), V(1.0, 0, 0) }, FaceWorld(Created(station).Bodies.Single()));
            Assert.True(Logged(string.Format(ModelingToolResource.SURFACE_CREATED, "Part_1")));
            tool.PressClose();
        }

        [Fact]
        public void CircleFromCentreAndDiameter()
        {
            var station = TestHost.NewStation();
            var tool = TestHost.Show<Create2DSurfaceCircle>();
            Type(P(tool, "positionControlCenterPoint"), 100, 200, 0);
            TypeInto(N(tool, "numericTextBoxDiameter"), 100);
            // Diameter and radius are linked: typing a 100 mm diameter sets the radius to 0.05 m,
            // and typing a 40 mm radius sets the diameter to 0.08 m.
            Assert.Equal(0.05, N(tool, "numericTextBoxRadius").Value, 12);
            TypeInto(N(tool, "numericTextBoxRadius"), 40);
            Assert.Equal(0.08, N(tool, "numericTextBoxDiameter").Value, 12);

            tool.PressCreate();

            var outline = FaceWorld(Created(station).Bodies.Single());
            // Every outline point lies on the circle of radius 0.04 around the centre (0.1, 0.2,
            // 0) and in the z = 0 plane.
            Assert.All(outline, p => Assert.Equal(0.04, (p - V(0.1, 0.2, 0)).Length(), 9));
            Assert.All(outline, p => Assert.Equal(0, p.z, 12));
            tool.PressClose();
        }

        [Fact]
        public void PolygonFromCentreAndFirstVertex()
        {
            var station = TestHost.NewStation();
            var tool = TestHost.Show<Create2DSurfacePolygon>();
            var vertex = P(tool, "positionControlFirstVertexPoint");
            // The first vertex's z box is disabled, because the vertex takes the centre's height.
            Assert.False(vertex[2].Enabled);
            Type(P(tool, "positionControlCenterPoint"), 100, 100, 50);
            Type(vertex, 200, 100, 0);
            TypeInto(N(tool, "numericTextBoxVertices"), 6);

            tool.PressCreate();

            var outline = FaceWorld(Created(station).Bodies.Single());
            Assert.Equal(6, outline.Length);
            // The vertex typed at z 0 lands at the centre's z of 0.05. Its distance of 0.1 from
            // the centre sets the radius that all six vertices share.
            Near(V(0.2, 0.1, 0.05), outline[0]);
            Assert.All(outline, p => Assert.Equal(0.1, (p - V(0.1, 0.1, 0.05)).Length(), 9));
            tool.PressClose();
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SurfaceFromTheSelectedCurve(bool closed)
        {
            var station = TestHost.NewStation();
            var wireBody = new Body(BodyType.Wire);
            Wire wire = wireBody.AddWire(new[] { V(0, 0, 0), V(0.2, 0, 0), V(0.2, 0.1, 0), V(0, 0.1, 0) }, closed);
            // The curve part sits 1 m up, so the face's world points must include that offset.
            AddPart(station, "Curve", wireBody, V(0, 0, 1));
            // Counting the cancelled undo steps first lets the open case check only the step
            // cancelled by this Create.
            int cancelled = Project.UndoContext.Cancelled.Count;
            var tool = TestHost.Show<Create2DSurfaceFromCurve>();
            var box = F<TextBox>(tool, "textBoxSelectSurfaceFromGraphics");
            Selection.SelectedObjects.Add(wire);
            // The selection box fills in asynchronously, so the test waits until it shows text
            // before checking it.
            Pump(() => box.Text != "");
            Assert.Equal("(Wire) - Curve", box.Text);

            tool.PressCreate();

            if (closed)
            {
                var outline = FaceWorld(Created(station).Bodies.Single());
                // The face's outline must match the closed wire's world points exactly and in the
                // same order.
                Assert.Equal(TestHost.WorldPoints(wireBody), outline);
                Assert.True(Logged(string.Format(ModelingToolResource.SURFACE_CREATED, "Part_1")));
            }
            else
            {
                // An open wire cannot bound a face: only the curve part remains, a failure message
                // is logged, and the undo step is cancelled silently.
                Assert.Single(station.GraphicComponents);
                Assert.True(Logged(ModelingToolResource.SURFACE_FAILED_TO_BE_CREATED));
                Assert.Equal(CancelUndoStepType.Silent, Project.UndoContext.Cancelled.Skip(cancelled).Single());
            }
            tool.PressClose();
        }

        [Fact]
        public void BorderAroundTheSelectedFace()
        {
            var station = TestHost.NewStation();
            var tool = TestHost.Show<Create2DBorderAroundSurfaceTool>();
            // With no face selected, Create raises a message box naming the missing face. The
            // panel is then closed and reopened after a face is selected.
            Assert.Contains(ModelingToolResource.CREATE_2D_BORDER_AROUND_SURFACE_NO_FACE, TestHost.CloseMessageBox(tool.PressCreate));
            tool.PressClose();
            var plate = AddPart(station, "Plate", Body.CreateSurfaceRectangle(Matrix4.Identity, 0.2, 0.1), V(1, 0, 0));
            Selection.SelectedObjects.Add(plate.Bodies[0].Faces[0]);
            tool = TestHost.Show<Create2DBorderAroundSurfaceTool>();

            tool.PressCreate();

            var border = Created(station);
            Assert.True(border.Bodies.Single().Wires.Single().Closed);
            // The border's wire retraces the plate's face outline, including the plate's 1 m
            // offset along x.
            Assert.Equal(FaceWorld(plate.Bodies[0]), TestHost.WorldPoints(border.Bodies[0]));
            Assert.True(Logged(string.Format(ModelingToolResource.BORDER_CREATED, "Part_1")));
            tool.PressClose();
        }

        [Fact]
        public void BorderFromTypedPointsOnABody()
        {
            var station = TestHost.NewStation();
            var plate = AddPart(station, "Plate", Body.CreateSurfaceRectangle(Matrix4.Identity, 0.4, 0.4), V(0, 0, 1));
            var tool = TestHost.Show<Create2dBorderFromPoints>();
            O(tool, "objectSelectionControl1").SelectedObject = plate.Bodies[0];
            var position = P(tool, "positionControl1");
            var add = F<Button>(tool, "button1");
            Assert.False(tool.CreateButton.Enabled);
            // Points are typed at 1000 mm, which is the plate's height of 1 m, so they lie on the
            // chosen body.
            Type(position, 0, 0, 1000);
            add.PerformClick();
            Assert.Equal("Add", add.Text);
            Type(position, 200, 100, 1000);
            add.PerformClick();
            Assert.Equal(3, F<ListBox>(tool, "listBox1").Items.Count);
            // Create becomes enabled only after the panel's timer runs, so the test waits for it.
            Pump(() => tool.CreateButton.Enabled);
            Assert.True(tool.CreateButton.Enabled);

            tool.PressCreate();

            // The two added points become a two-point border at their world positions on the
            // plate.
            var points = TestHost.WorldPoints(Created(station).Bodies.Single());
            Assert.Equal(2, points.Length);
            Near(V(0, 0, 1), points[0]);
            Near(V(0.2, 0.1, 1), points[1]);
            tool.PressClose();
        }

        [Fact]
        public void BorderWhereABoxAndASheetMeet()
        {
            var station = TestHost.NewStation();
            var box = AddPart(station, "Box", Body.CreateSolidBox(Matrix4.Identity, V(0.2, 0.2, 0.2)), V(0, 0, 0));
            // The sheet is 0.4 m long, starts at x -0.1 and lies at z 0.1, so it cuts right
            // through the 0.2 m box at mid-height and the intersection yields wires.
            var sheet = AddPart(station, "Sheet", Body.CreateSurfaceRectangle(Matrix4.Identity, 0.4, 0.1), V(-0.1, 0.05, 0.1));
            var tool = TestHost.Show<Create2DBorder2Bodies>();
            O(tool, "objectSelectionControl1").SelectedObject = box;
            O(tool, "objectSelectionControl2").SelectedObject = sheet.Bodies[0];

            tool.PressCreate();

            Assert.NotEmpty(Created(station).Bodies.Single().Wires);
            Assert.True(Logged(string.Format(ModelingToolResource.BORDER_CREATED, "Part_1")));
            tool.PressClose();
        }

        [Fact]
        public void LineAlongTheFaceNormal()
        {
            var station = TestHost.NewStation();
            var plate = AddPart(station, "Plate", Body.CreateSurfaceRectangle(Matrix4.Identity, 0.4, 0.4), V(0, 0, 0.5));
            var tool = TestHost.Show<Create2DLineFromNormalTool>();
            O(tool, "objectSelectionControl1").SelectedObject = plate.Bodies[0].Faces[0];
            Type(P(tool, "positionControl1"), 100, 50, 0);
            var length = N(tool, "numericTextBox1");
            TypeInto(length, 200);
            var preview = station.TemporaryGraphics.Items.Single();
            // The typed point lies on the plate at z 0.5. A 200 mm length previews the line's end
            // 0.2 m along the normal, at z 0.7.
            Near(V(0.1, 0.05, 0.7), preview.Points[1]);
            // The check box flips the direction, so the created line runs from the face point down
            // to z 0.3.
            F<CheckBox>(tool, "checkBox1").Checked = true;

            tool.PressCreate();

            var points = TestHost.WorldPoints(Created(station).Bodies.Single());
            Near(V(0.1, 0.05, 0.5), points[0]);
            Near(V(0.1, 0.05, 0.3), points[1]);
            // A zero length disables Create, and pressing it anyway adds nothing: only the plate
            // and the first line remain.
            TypeInto(length, 0);
            Assert.False(tool.CreateButton.Enabled);
            tool.PressCreate();
            Assert.Equal(2, station.GraphicComponents.Count);
            tool.PressClose();
        }

        [Fact]
        public void BoxFromThreePointsWithAPreview()
        {
            var station = TestHost.NewStation();
            var tool = TestHost.Show<Create3DBoxFrom3Point>();
            Type(P(tool, "positionControlCornerPoint"), 100, 100, 0);
            Type(P(tool, "positionControlPointOnDiagonalOfXYPlan"), 400, 300, 0);
            Type(P(tool, "positionControlIndicationPointZAxis"), 0, 0, 200);
            var preview = station.TemporaryGraphics.Items.Single();
            Assert.Equal("Box", preview.Kind);
            // The box preview is drawn half transparent, with an alpha of 128.
            Assert.Equal(128, preview.Color.A);

            tool.PressCreate();

            var body = Created(station).Bodies.Single();
            Assert.Equal(BodyType.Solid, body.BodyType);
            // The corner (0.1, 0.1, 0) and the diagonal point (0.4, 0.3) fix the base, and the z
            // indication point gives a height of 0.2.
            AssertBounds(body, V(0.1, 0.1, 0), V(0.4, 0.3, 0.2));
            Assert.True(Logged(string.Format(ModelingToolResource.SOLID_CREATED, "Part_1")));
            tool.PressClose();
            // Closing the panel removes its preview from the temporary graphics.
            Assert.Empty(station.TemporaryGraphics.Items);
        }

        [Fact]
        public void PyramidFromCentreToCorner()
        {
            var station = TestHost.NewStation();
            var tool = TestHost.Show<Create3DPyramid>();
            Type(P(tool, "positionControlBaseCenterPoint"), 0, 0, 100);
            TypeInto(N(tool, "numericTextBoxCenterToCornerPoint"), 100);
            TypeInto(N(tool, "numericTextBoxHeight"), 300);
            // With the default four sides, the centre-to-side distance is the corner distance
            // times cos(pi/4): 0.1 times 0.7071 is about 0.0707.
            Assert.Equal(0.1 * Math.Cos(Math.PI / 4), N(tool, "numericTextBoxCenterToSide").Value, 12);
            var preview = station.TemporaryGraphics.Items.Single();
            Assert.Equal("Pyramid", preview.Kind);
            Assert.Equal(0.1, (preview.Points[0] - V(0, 0, 0.1)).Length(), 9); // the base's corner

            tool.PressCreate();

            // The base corners lie 0.1 m from the centre at z 0.1, and the 300 mm height puts the
            // top at z 0.4.
            AssertBounds(Created(station).Bodies.Single(), V(-0.1, -0.1, 0.1), V(0.1, 0.1, 0.4));
            Assert.True(Logged(string.Format(ModelingToolResource.SOLID_CREATED, "Part_1")));
            tool.PressClose();
        }

        [Fact]
        public void SphereFromCentreAndDiameter()
        {
            var station = TestHost.NewStation();
            station.UCS = new Transform(null) { Matrix = new Matrix4(V(0, 0, 1)) };
            var tool = TestHost.Show<Create3DSphere>();
            F<ReferenceComboBox>(tool, "referenceComboBox").SelectedIndex = 1; // UCS
            Type(P(tool, "positionControlCenterPoint"), 100, 0, 0);
            TypeInto(N(tool, "numericTextBoxDiameter"), 100);
            Assert.Equal(0.05, N(tool, "numericTextBoxRadius").Value, 12);
            var preview = station.TemporaryGraphics.Items.Single();
            Assert.Equal(0.05, preview.Size, 12);
            // The centre (0.1, 0, 0) in the UCS is (0.1, 0, 1) in world coordinates, because the
            // UCS is raised 1 m.
            Near(V(0.1, 0, 1), preview.Points[0]);

            tool.PressCreate();

            var body = Created(station).Bodies.Single();
            Assert.Equal(0.05, body.Faces.Single().SphereRadius, 12);
            // The bounds are the world centre plus and minus the 0.05 m radius on every axis.
            AssertBounds(body, V(0.05, -0.05, 0.95), V(0.15, 0.05, 1.05));
            tool.PressClose();
        }

        [Fact]
        public void ExtrudeAFaceAlongAVectorIntoASolid()
        {
            var station = TestHost.NewStation();
            var plate = AddPart(station, "Plate", Body.CreateSurfaceRectangle(Matrix4.Identity, 0.2, 0.1), V(0, 0, 1));
            Selection.SelectedObjects.Add(plate.Bodies[0].Faces[0]);
            // The face is selected before the command runs, and the command switches selection to
            // whole items.
            var tool = ExecuteExtrude("ExtrudeSurface");
            Assert.Equal(SelectionModes.Items, SelectionModeHelper.Current);
            Type(P(tool, "positionControl1"), 0, 0, 0);
            // The extrusion vector runs from the first point to the second, (0, 0, 0.1), and the
            // panel previews it as a line.
            Type(P(tool, "positionControl2"), 0, 0, 100);
            Assert.Equal("Line", station.TemporaryGraphics.Items.Single().Kind);

            tool.PressCreate();

            var body = Created(station).Bodies.Single();
            Assert.Equal(BodyType.Solid, body.BodyType);
            Assert.Equal(6, body.Faces.Count);
            // Sweeping the 0.2 by 0.1 face 0.1 m up gives a six-faced solid from z 1 to z 1.1.
            AssertBounds(body, V(0, 0, 1), V(0.2, 0.1, 1.1));
            Assert.True(Logged(string.Format(ModelingToolResource.SOLID_CREATED, "Part_1")));
            tool.PressClose();
        }

        [Fact]
        public void ExtrudeAWireAlongAPathIntoASurface()
        {
            var station = TestHost.NewStation();
            var profile = AddPart(station, "Profile", Body.CreateLine(V(0, 0, 0), V(0.2, 0, 0)), V(0, 0, 0));
            var path = AddPart(station, "Path", Body.CreateSpline(new[] { V(0, 0, 0), V(0, 0.3, 0.4), V(0, 0.6, 0) }, 3), V(5, 0, 0));
            var tool = ExecuteExtrude("ExtrudeWire");
            // The wire command switches selection to local edges, so single wires can be picked.
            Assert.Equal(SelectionModes.ItemLocalEdges, SelectionModeHelper.Current);
            O(tool, "objectSelectionControl1").SelectedObject = profile.Bodies[0].Wires[0];
            // radioButton3 switches the panel from a vector to a path, which enables the second
            // selection box.
            F<RadioButton>(tool, "radioButton3").Checked = true;
            O(tool, "objectSelectionControl2").SelectedObject = path.Bodies[0].Wires[0];
            F<CheckBox>(tool, "checkBox1").Checked = false;

            tool.PressCreate();

            var body = Created(station).Bodies.Single();
            Assert.Equal(BodyType.Surface, body.BodyType);
            // The path part is placed 5 m along x, yet the bounds stay near the origin, so the
            // sweep follows the path's shape from the profile's position.
            AssertBounds(body, V(0, 0, 0), V(0.2, 0.6, 0.4)); // up to the path's corner and down again
            Assert.True(Logged(string.Format(ModelingToolResource.SURFACE_CREATED, "Part_1")));
            tool.PressClose();
        }

        [Fact]
        public void SetLocalOriginKeepsTheBodyWhereItIs()
        {
            var station = TestHost.NewStation();
            var box = AddPart(station, "Box", Body.CreateSolidBox(Matrix4.Identity, V(0.1, 0.1, 0.1)), V(1, 0, 0));
            var before = AllWorld(box.Bodies[0]);
            Selection.SelectedObjects.Add(box);
            var tool = TestHost.Show<SetLocalPositionTool>();
            var position = P(tool, "positionControl");
            // The position box starts at the box's current origin, (1, 0, 0).
            Near(V(1, 0, 0), position.Value);
            // Apply stays disabled until the position or orientation is changed.
            Assert.False(tool.ApplyButton.Enabled);
            Type(position, 1000, 500, 0);
            Type(F<OrientationControl>(tool, "orientationControl"), 0, 0, 90);
            Assert.True(tool.ApplyButton.Enabled);

            tool.PressApply();

            Near(V(1, 0.5, 0), box.Transform.GlobalMatrix.Translation);
            // After a 90 degree turn about z, the part's x axis points along world y.
            Near(V(0, 1, 0), box.Transform.GlobalMatrix.x.Vec3);
            // Only the part's frame moves: every body point keeps its world position.
            AllNear(before, AllWorld(box.Bodies[0]));
            Assert.True(Logged(ModelingToolResource.LOCAL_ORIGIN_CHANGED));
            // A successful Apply disables the button again until the next change.
            Assert.False(tool.ApplyButton.Enabled);
            tool.PressClose();
        }

        // ---- the rules the jobs rest on ----

        [Theory]
        [InlineData(-300, 200, 100)]
        [InlineData(300, -200, 100)]
        [InlineData(-300, -200, 100)]
        [InlineData(300, 200, -100)]
        [InlineData(-300, 200, -100)]
        [InlineData(300, -200, -100)]
        [InlineData(-300, -200, -100)]
        [InlineData(0, 200, 100)]
        [InlineData(300, 200, 0)]
        public void BoxIsTurnedIntoTheQuadrantOfItsPoints(double dx, double dy, double dz)
        {
            var station = TestHost.NewStation();
            var tool = TestHost.Show<Create3DBoxFrom3Point>();
            Type(P(tool, "positionControlCornerPoint"), 50, 50, 50);
            Type(P(tool, "positionControlPointOnDiagonalOfXYPlan"), 50 + dx, 50 + dy, 0);
            Type(P(tool, "positionControlIndicationPointZAxis"), 0, 0, 50 + dz);
            // Any zero offset leaves the box flat on one axis, so Create must be disabled.
            // Pressing it then adds neither a part nor a preview.
            bool valid = dx != 0 && dy != 0 && dz != 0;
            Assert.Equal(valid, tool.CreateButton.Enabled);

            tool.PressCreate();

            if (valid)
            {
                // Only the diagonal point's x and y and the indication point's z count. For
                // example, (-300, 200, 100) gives b = (-0.25, 0.25, 0.15), so the bounds run from
                // (-0.25, 0.05, 0.05) to (0.05, 0.25, 0.15).
                Vector3 a = V(0.05, 0.05, 0.05), b = a + V(dx, dy, dz) / 1000;
                AssertBounds(Created(station).Bodies.Single(),
                    V(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)), V(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)));
            }
            else
            {
                Assert.Empty(station.GraphicComponents);
                Assert.Empty(station.TemporaryGraphics.Items);
            }
            tool.PressClose();
        }

        [Theory]
        [InlineData(3, 50, 100)]
        [InlineData(6, 86.6025403784, 100)]
        public void PyramidCornerFollowsTheSideAndTheSideCount(int sides, double centerToSide, double centerToCorner)
        {
            TestHost.NewStation();
            var tool = TestHost.Show<Create3DPyramid>();
            var corner = N(tool, "numericTextBoxCenterToCornerPoint");
            TypeInto(N(tool, "numericTextBoxCenterToSide"), centerToSide);
            // With four sides, the corner distance is the side distance divided by cos(pi/4).
            Assert.Equal(centerToSide / 1000 / Math.Cos(Math.PI / 4), corner.Value, 9);

            TypeInto(N(tool, "numericTextBoxNumberOfSides"), sides);

            // After the side count changes, the side distance is kept and the corner distance is
            // recomputed as side / cos(pi/n). For three sides, 50 / cos 60 degrees is 100; for
            // six, 86.6 / cos 30 degrees is 100.
            Assert.Equal(centerToCorner / 1000, corner.Value, 9);
            tool.PressClose();
        }

        [Theory]
        [InlineData(200, 0, 0.2)]
        [InlineData(0, 50, 0)]
        public void RectangleWithoutWidthIsASquareAndWithoutLengthNothing(double length, double width, double expectedWidth)
        {
            var station = TestHost.NewStation();
            var tool = TestHost.Show<Create2DSurfaceRectangle>();
            TypeInto(N(tool, "numericTextBoxLength"), length);
            TypeInto(N(tool, "numericTextBoxWidth"), width);

            tool.PressCreate();

            if (expectedWidth > 0)
                AssertBounds(Created(station).Bodies.Single(), V(0, 0, 0), V(length / 1000, expectedWidth, 0));
            else
                Assert.Empty(station.GraphicComponents);
            tool.PressClose();
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1e10)]
        public void CircleOutsideItsRadiusRangeCreatesNothing(double radius)
        {
            var station = TestHost.NewStation();
            var tool = TestHost.Show<Create2DSurfaceCircle>();
            // A zero radius and a radius of 1e10 mm both fall outside the accepted range.
            TypeInto(N(tool, "numericTextBoxRadius"), radius);
            Assert.False(tool.CreateButton.Enabled);
            tool.PressCreate();
            Assert.Empty(station.GraphicComponents);
            tool.PressClose();
        }

        [Fact]
        public void ClearPutsTheBoxesAndTheFaceBackAsThePanelWasShown()
        {
            var station = TestHost.NewStation();
            var plate = AddPart(station, "Plate", Body.CreateSurfaceRectangle(Matrix4.Identity, 0.4, 0.4), V(0, 0, 0.5));
            var tool = TestHost.Show<Create2DLineFromNormalTool>();
            var (face, position, length) = (O(tool, "objectSelectionControl1"), P(tool, "positionControl1"), N(tool, "numericTextBox1"));
            // The values shown when the panel opened are kept so that Clear can be checked against
            // them.
            var (shownPosition, shownLength) = (position.Value, length.Value);
            face.SelectedObject = plate.Bodies[0].Faces[0];
            Type(position, 100, 50, 0);
            TypeInto(length, 200);
            Assert.True(tool.CreateButton.Enabled);

            tool.PressClear();

            // Clear removes the chosen face, puts both boxes back to their shown values, and
            // disables Create.
            Assert.Null(face.SelectedObject);
            Near(shownPosition, position.Value);
            Assert.Equal(shownLength, length.Value);
            Assert.False(tool.CreateButton.Enabled);
            tool.PressClose();
        }

        [Fact]
        public void BordersBetweenBodiesThatDoNotMeetOrAnEmptyPart()
        {
            var station = TestHost.NewStation();
            var a = AddPart(station, "A", Body.CreateSolidBox(Matrix4.Identity, V(0.1, 0.1, 0.1)), V(0, 0, 0));
            var b = AddPart(station, "B", Body.CreateSolidBox(Matrix4.Identity, V(0.1, 0.1, 0.1)), V(1, 0, 0));
            var empty = new Part { Name = "Empty" };
            station.GraphicComponents.Add(empty);
            var tool = TestHost.Show<Create2DBorder2Bodies>();
            var first = O(tool, "objectSelectionControl1");
            first.SelectedObject = empty;
            // A part with no bodies is refused, so the selection stays null.
            Assert.Null(first.SelectedObject);
            first.SelectedObject = a;
            O(tool, "objectSelectionControl2").SelectedObject = b;

            tool.PressCreate();

            // The boxes are 1 m apart, so their intersection is empty. No part is added, and a
            // warning is logged instead.
            Assert.Equal(3, station.GraphicComponents.Count);
            Assert.Contains(Logger.Messages, m => m.Text == ModelingToolResource.CreateBorder_IntersectNoResult && m.Severity == LogMessageSeverity.Warning);
            tool.PressClose();
        }

        [Fact]
        public void ExtrudeRefusesAZeroVectorAndThePathAsProfileAndReportsAFailedSweep()
        {
            var station = TestHost.NewStation();
            var profile = AddPart(station, "Profile", Body.CreateLine(V(0, 0, 0), V(0.2, 0, 0)), V(0, 0, 0));
            var point = AddPart(station, "Point", Body.CreateLine(V(0, 0.1, 0), V(0, 0.1, 0)), V(0, 0, 0));
            var tool = TestHost.Show<ExtrudeSurfaceTool>();
            Wire wire = profile.Bodies[0].Wires[0];
            O(tool, "objectSelectionControl1").SelectedObject = wire;
            Type(P(tool, "positionControl1"), 10, 10, 10);
            Type(P(tool, "positionControl2"), 10, 10, 10);
            // Equal first and second points give a zero vector, so Apply stays disabled.
            Assert.False(tool.ApplyButton.Enabled);
            F<RadioButton>(tool, "radioButton3").Checked = true;
            var path = O(tool, "objectSelectionControl2");
            path.SelectedObject = wire;
            // The profile wire cannot also serve as the path, so Apply stays disabled.
            Assert.False(tool.ApplyButton.Enabled);
            // A zero-length line is accepted as a path, which enables Apply, but the sweep along
            // it fails.
            path.SelectedObject = point.Bodies[0].Wires[0];
            Assert.True(tool.ApplyButton.Enabled);
            int dialogs = ShellTaskDialog.Messages.Count, cancelled = Project.UndoContext.Cancelled.Count;

            tool.PressApply();

            // The failed sweep adds no part, shows a task dialog that starts with the failure
            // text, and discards the undo step.
            Assert.Equal(2, station.GraphicComponents.Count);
            Assert.StartsWith(ModelingToolResource.ExtrudeFailed, ShellTaskDialog.Messages.Skip(dialogs).Single());
            Assert.Equal(CancelUndoStepType.DiscardUndoStep, Project.UndoContext.Cancelled.Skip(cancelled).Single());
            tool.PressClose();
        }

        [Theory]
        [InlineData(1, 1, 0, 1)]  // Parent: the station
        [InlineData(2, 0, 0, 0)]  // Local
        [InlineData(3, 1, -2, 1)] // UCS
        public void LocalOriginKeepsTheBodyInEachFrame(int frame, double x, double y, double z)
        {
            var station = TestHost.NewStation();
            // The UCS sits at (0, 2, 0). Seen from it, the box at (1, 0, 1) is at (1, -2, 1); in
            // the parent frame it is at (1, 0, 1); and in its own local frame it is at 0.
            station.UCS = new Transform(null) { Matrix = new Matrix4(V(0, 2, 0)) };
            var box = AddPart(station, "Box", Body.CreateSolidBox(Matrix4.Identity, V(0.1, 0.1, 0.1)), V(1, 0, 1));
            var before = AllWorld(box.Bodies[0]);
            var tool = TestHost.Show<SetLocalPositionTool>();
            // The panel is shown before the selection is made, so it must pick up the selection
            // when it changes.
            Selection.SelectedObjects.Add(box);
            F<ReferenceComboBox>(tool, "referenceCombo").SelectedIndex = frame;
            var position = P(tool, "positionControl");
            Near(V(x, y, z), position.Value);

            // Adding 500 mm to y in any frame moves the origin to world (1, 0.5, 1), while the
            // body stays where it was.
            Type(position, x * 1000, y * 1000 + 500, z * 1000);
            tool.PressApply();

            Near(V(1, 0.5, 1), box.Transform.GlobalMatrix.Translation);
            AllNear(before, AllWorld(box.Bodies[0]));
            tool.PressClose();
        }

        [Fact]
        public void LocalOriginParentFrameIsTheHoldingGroup()
        {
            var station = TestHost.NewStation();
            var group = new GraphicComponentGroup { Name = "Group" };
            station.GraphicComponents.Add(group);
            group.Transform.Matrix = new Matrix4(V(1, 0, 0));
            var child = AddPart(station, "Child", Body.CreateSolidSphere(V(0, 0, 0), 0.1), V(0, 0, 0));
            group.GraphicComponents.Add(child);
            child.Transform.Matrix = new Matrix4(V(0.2, 0, 0));
            var tool = TestHost.Show<SetLocalPositionTool>();
            Selection.SelectedObjects.Add(child);
            F<ReferenceComboBox>(tool, "referenceCombo").SelectedIndex = 1;
            // The parent frame is the group, so the child shows its 0.2 offset within the group
            // rather than its world x of 1.2.
            Near(V(0.2, 0, 0), P(tool, "positionControl").Value);
            tool.PressClose();
        }

        [Fact]
        public void LocalOriginOfAGroupKeepsItsChildrenAndOtherSelectionsDisableThePanel()
        {
            var station = TestHost.NewStation();
            var group = new GraphicComponentGroup { Name = "Group" };
            station.GraphicComponents.Add(group);
            var child = new Part { Name = "Child" };
            group.GraphicComponents.Add(child);
            child.Transform.Matrix = new Matrix4(V(0.2, 0, 0));
            var library = AddPart(station, "Library", Body.CreateSolidSphere(V(0, 0, 0), 0.1), V(0, 0, 0));
            library.Library = "lib";
            var tool = TestHost.Show<SetLocalPositionTool>();
            Selection.SelectedObjects.Add(group);
            Assert.True(tool.Enabled);
            Type(P(tool, "positionControl"), 500, 0, 0);

            tool.PressApply();

            Near(V(0.5, 0, 0), group.Transform.GlobalMatrix.Translation);
            // Moving the group's origin to 0.5 leaves the child at world 0.2, so the children keep
            // their place.
            Near(V(0.2, 0, 0), child.Transform.GlobalMatrix.Translation);
            // A library part, or a body inside one, disables the panel.
            foreach (object other in new object[] { library, library.Bodies[0] })
            {
                Selection.SelectedObjects.Clear();
                Selection.SelectedObjects.Add(other);
                Assert.False(tool.Enabled);
            }
            tool.PressClose();
        }
    }
}
