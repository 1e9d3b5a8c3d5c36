/*
 * Runs the modeling commands end to end against the stub station. Each test builds a station with
 * TestHost, selects or picks objects, presses a panel's buttons or executes a command button, then
 * checks the station's components, the bodies' bounds, the log and the undo record. The TestHost
 * helpers build boxes, wires and mesh-only parts, and wire each command once through Setup's
 * non-public registration methods by reflection, so later tests reuse the same button. Picks go
 * through the shared selection and are awaited by polling a text box, because a panel's box
 * changes only after the selection event is handled. Logger.Messages and Project.UndoContext are
 * static, so tests that check them read the last entry or the entries added since a count they
 * recorded.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Forms;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABBInternal.GUISupport;
using RobotStudio.API.Internal;
using RobotStudio.UI.Modeling;
using Xunit;

namespace Modeling.Tests
{
    internal static partial class TestHost
    {
        /// <summary>A solid box between two corners (m), in its own frame.</summary>
        public static Body Box(double x0, double y0, double z0, double x1, double y1, double z1) =>
            Body.CreateSolidBox(new Matrix4(V(x0, y0, z0)), V(x1 - x0, y1 - y0, z1 - z0));

        /// <summary>
        /// One open wire with two points, 0.1 m along x, giving a curve body that the boolean and
        /// defeature commands are expected to reject.
        /// </summary>
        public static Body Wire() { var b = new Body(BodyType.Wire); b.AddWire(new[] { V(0, 0, 0), V(0.1, 0, 0) }, false); return b; }

        /// <summary>A part holding the bodies, added to the owner.</summary>
        public static Part AddPart(IHasGraphicComponents owner, string name, params Body[] bodies)
        {
            var part = new Part { Name = name };
            // Bodies.Add gives an unnamed body the name Body plus its position, so expected texts
            // such as "P - Body3" depend on the order of the bodies argument.
            foreach (Body b in bodies) part.Bodies.Add(b);
            owner.GraphicComponents.Add(part);
            return part;
        }

        /// <summary>A part without geometry whose Fine mesh has a body per count, holding that many one-triangle faces.</summary>
        public static Part AddMeshPart(IHasGraphicComponents owner, string name, params int[] facesPerBody)
        {
            var part = new Part { Name = name };
            var mesh = new MeshPart();
            foreach (int n in facesPerBody)
            {
                var body = new MeshBody();
                // Every face is the same single triangle (0,0,0), (1,0,0), (0,1,0). For example,
                // facesPerBody 2, 1 gives two mesh bodies with two triangles and one triangle.
                for (int i = 0; i < n; i++) { var f = new MeshFace(); f.Vertices.AddRange(new[] { V(0, 0, 0), V(1, 0, 0), V(0, 1, 0) }); body.Faces.Add(f); }
                mesh.Bodies.Add(body);
            }
            // Only the Fine level is filled and Bodies stays empty, so HasGeometry is false and
            // the part counts as mesh-only.
            part.Mesh[DetailLevels.Fine] = mesh;
            owner.GraphicComponents.Add(part);
            return part;
        }

        /// <summary>Selects the object alone and pumps messages until the box's text changes (at most about a second).</summary>
        public static void Pick(Control box, ProjectObject obj)
        {
            // The text is read before the selection changes so that the loop can tell when the
            // panel has reacted.
            string before = box.Text;
            // Clearing first makes obj the single selected object, and it also guarantees that
            // ObjectAdded fires, because Add ignores an object that is already selected.
            Selection.SelectedObjects.Clear();
            Selection.SelectedObjects.Add(obj);
            // Runs up to 100 rounds of DoEvents and a 10 ms sleep, about one second. If the pick
            // leaves the text unchanged, as for an object the box does not accept, the call
            // returns after that time without failing.
            for (int i = 0; i < 100 && box.Text == before; i++) { Application.DoEvents(); Thread.Sleep(10); }
        }

        /// <summary>A new station with part P (a box), library part L (a box), group G and mesh-only part M; selects the named ones ("P.body" is P's body).</summary>
        public static void SelectIn(string names)
        {
            var station = NewStation();
            var p = AddPart(station, "P", Box(0, 0, 0, 1, 1, 1));
            var l = AddPart(station, "L", Box(0, 0, 0, 1, 1, 1));
            // Any non-null Library marks L as loaded from a library.
            l.Library = new object();
            var g = new GraphicComponentGroup { Name = "G" };
            station.GraphicComponents.Add(g);
            var all = new System.Collections.Generic.Dictionary<string, object>
                { { "P", p }, { "P.body", p.Bodies[0] }, { "L", l }, { "L.body", l.Bodies[0] }, { "G", g }, { "M", AddMeshPart(station, "M", 1) } };
            // Names are split on spaces. "P M" selects part P and mesh part M, "" selects nothing,
            // and a name missing from the table throws KeyNotFoundException.
            Select(names.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(n => all[n]).ToArray());
        }

        /// <summary>The command button, wired once by the register step.</summary>
        public static CommandBarButton Command(string id, Action register)
        {
            // The register step runs only while the button has no execute handler, so a command is
            // wired once however many tests ask for it.
            CommandBarButton button = CommandBarButton.FromID(id);
            if (!button.HasExecuteHandler) register();
            return button;
        }

        /// <summary>
        /// Looks up a non-public static Setup method by name and exact parameter types, which picks
        /// the right overload. If none matches, GetMethod returns null and the Invoke call throws
        /// NullReferenceException.
        /// </summary>
        public static object CallSetup(string method, Type[] types, params object[] args) =>
            typeof(Setup).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static, null, types, null).Invoke(null, args);

        /// <summary>
        /// Binds a non-public static Setup method, found by name alone, as a delegate of type T.
        /// The name must not be overloaded, or GetMethod throws AmbiguousMatchException.
        /// </summary>
        public static Delegate SetupHandler<T>(string method) =>
            Delegate.CreateDelegate(typeof(T), typeof(Setup).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static));

        /// <summary>A tool command wired once through Setup's own registration helpers.</summary>
        public static CommandBarButton ToolCommand(string id, Type panel, string updateHandler = null)
        {
            // Registration is skipped when the id is already known, keeping one registration per
            // id across tests.
            if (!ToolControlManager.IsRegistered(id))
            {
                // Without an update handler the two-argument RegisterToolControl overload is used.
                // Otherwise the three-argument overload receives the named Setup handler, which
                // the selection-rule test relies on for Defeature and ReposLocalOrigin.
                if (updateHandler == null)
                    CallSetup("RegisterToolControl", new[] { typeof(string), typeof(Type) }, id, panel);
                else
                    CallSetup("RegisterToolControl", new[] { typeof(string), typeof(Type), typeof(UpdateCommandUIEventHandler) },
                        id, panel, SetupHandler<UpdateCommandUIEventHandler>(updateHandler));
            }
            return CommandBarButton.FromID(id);
        }

        /// <summary>
        /// Mirror commands are wired through SubscribeToCommonEvents with the command id rather
        /// than through a register method.
        /// </summary>
        public static CommandBarButton Mirror(string id) =>
            Command(id, () => CallSetup("SubscribeToCommonEvents", new[] { typeof(string) }, id));
    }

    public class BooleanMeshCommandTests
    {
        /// <summary>
        /// Panel controls are found by their control names, so renaming a control in a panel breaks
        /// these lookups.
        /// </summary>
        static TextBox First(Control tool) => TestHost.Find<TextBox>(tool, "textBoxFirstObject");
        static TextBox Second(Control tool) => TestHost.Find<TextBox>(tool, "textBoxSecondObject");
        static CheckBox KeepOriginal(Control tool) => TestHost.Find<CheckBox>(tool, "checkBoxKeepOriginal");

        /// <summary>Shows the boolean panel and picks the two bodies into its boxes.</summary>
        static ToolControlBase ShowBoolean(Type panel, Body first, Body second)
        {
            var tool = ToolControlManager.ShowTool(panel, panel.Name);
            // The first box is picked before the second, and each Pick waits on the box it expects
            // to fill.
            TestHost.Pick(First(tool), first);
            TestHost.Pick(Second(tool), second);
            return tool;
        }

        [Fact]
        public void UnionOfTwoPickedBodiesReplacesTheOriginals()
        {
            var station = TestHost.NewStation();
            // a spans x 0 to 0.1 and b spans x 0.05 to 0.15, both 0 to 0.1 in y and z. They
            // overlap, so their union spans (0,0,0) to (0.15,0.1,0.1).
            Body a = TestHost.Box(0, 0, 0, 0.1, 0.1, 0.1), b = TestHost.Box(0.05, 0, 0, 0.15, 0.1, 0.1);
            TestHost.AddPart(station, "A", a);
            TestHost.AddPart(station, "B", b);
            var tool = ShowBoolean(typeof(BooleanOperationUnion), a, b);
            Assert.Equal("A - Body1", First(tool).Text);
            Assert.Equal("B - Body1", Second(tool).Text);
            // With Keep original unchecked, the union replaces A and B, so the station is left
            // with only the new part.
            KeepOriginal(tool).Checked = false;
            Assert.True(tool.CreateButton.Enabled);

            tool.PressCreate();

            var part = Assert.IsType<Part>(Assert.Single(station.GraphicComponents));
            Assert.Equal("Part_1", part.Name);
            TestHost.AssertBounds(Assert.Single(part.Bodies), TestHost.V(0, 0, 0), TestHost.V(0.15, 0.1, 0.1));
            // Steps is static and grows across tests, so only its last entry belongs to this
            // create.
            Assert.Equal(ModelingToolResource.UNDO_UNION, Project.UndoContext.Steps.Last());
            tool.PressClose();
        }

        [Fact]
        public void IntersectAddsTheOverlapAndKeepsTheOriginals()
        {
            var station = TestHost.NewStation();
            // b is shifted 0.05 in x and y, so the overlap is (0.05,0.05,0) to (0.1,0.1,0.1). Keep
            // original is left as the panel sets it, and the originals are expected to stay ahead
            // of the new part.
            Body a = TestHost.Box(0, 0, 0, 0.1, 0.1, 0.1), b = TestHost.Box(0.05, 0.05, 0, 0.15, 0.15, 0.1);
            TestHost.AddPart(station, "A", a);
            TestHost.AddPart(station, "B", b);
            var tool = ShowBoolean(typeof(BooleanOperationIntersect), a, b);

            tool.PressCreate();

            Assert.Equal(new[] { "A", "B", "Part_1" }, station.GraphicComponents.Select(c => c.Name));
            var part = (Part)station.GraphicComponents[2];
            TestHost.AssertBounds(Assert.Single(part.Bodies), TestHost.V(0.05, 0.05, 0), TestHost.V(0.1, 0.1, 0.1));
            tool.PressClose();
        }

        [Fact]
        public void SubtractCutsTheSecondBodyFromTheFirst()
        {
            var station = TestHost.NewStation();
            // b starts at x 0.05 and reaches far past a in y and z, so subtracting it leaves the
            // slab of a from x 0 to 0.05.
            Body a = TestHost.Box(0, 0, 0, 0.1, 0.1, 0.1), b = TestHost.Box(0.05, -1, -1, 0.2, 1, 1);
            TestHost.AddPart(station, "A", a);
            TestHost.AddPart(station, "B", b);
            var tool = ShowBoolean(typeof(BooleanOperationSubtract), a, b);

            tool.PressCreate();

            var part = (Part)station.GraphicComponents.Last();
            TestHost.AssertBounds(Assert.Single(part.Bodies), TestHost.V(0, 0, 0), TestHost.V(0.05, 0.1, 0.1));
            Assert.Equal(3, station.GraphicComponents.Count);
            tool.PressClose();
        }

        [Theory]
        [InlineData(typeof(BooleanOperationUnion))]
        [InlineData(typeof(BooleanOperationIntersect))]
        [InlineData(typeof(BooleanOperationSubtract))]
        public void PicksAlternateBetweenTheBoxesUnlessOneIsFocused(Type panel)
        {
            var station = TestHost.NewStation();
            // Three equal boxes go into one part P, as Body1 to Body3. a is selected before the
            // panel opens, so it lands in the first box at once.
            Body a = TestHost.Box(0, 0, 0, 1, 1, 1), b = TestHost.Box(0, 0, 0, 1, 1, 1), c = TestHost.Box(0, 0, 0, 1, 1, 1);
            var part = TestHost.AddPart(station, "P", a, b, c);
            TestHost.Select(a);
            var tool = ToolControlManager.ShowTool(panel, panel.Name);
            Assert.Equal("P - Body1", First(tool).Text);
            // Create stays disabled until both boxes hold a body.
            Assert.False(tool.CreateButton.Enabled);

            // The expected sequence: b fills the second box, the part P is not a body and changes
            // nothing, and c then goes back to the first box, replacing a.
            TestHost.Pick(Second(tool), b);
            TestHost.Pick(First(tool), part);
            TestHost.Pick(First(tool), c);

            Assert.Equal("P - Body3", First(tool).Text);
            Assert.Equal("P - Body2", Second(tool).Text);
            Assert.True(tool.CreateButton.Enabled);
            // With the first box focused, the next pick goes into that box instead of alternating
            // to the second.
            Assert.True(First(tool).Focus());
            TestHost.Pick(First(tool), a);
            Assert.Equal("P - Body1", First(tool).Text);
            tool.PressClose();
            // After closing, the panel is expected to have stopped listening to selection events.
            Assert.False(TestHost.StillListens(tool));
        }

        [Theory]
        [InlineData(typeof(BooleanOperationUnion), 0)]
        [InlineData(typeof(BooleanOperationUnion), 1)]
        [InlineData(typeof(BooleanOperationIntersect), 0)]
        [InlineData(typeof(BooleanOperationIntersect), 1)]
        [InlineData(typeof(BooleanOperationSubtract), 0)]
        [InlineData(typeof(BooleanOperationSubtract), 1)]
        public void RemovedBodiesTakeTheirPartOnlyWhenItIsLeftEmpty(Type panel, int keeper)
        {
            var station = TestHost.NewStation();
            // spare lies well away from a and b, at 1 to 2 on each axis, and is added to the part
            // chosen by keeper.
            Body a = TestHost.Box(0, 0, 0, 0.1, 0.1, 0.1), b = TestHost.Box(0.05, 0, 0, 0.15, 0.1, 0.1), spare = TestHost.Box(1, 1, 1, 2, 2, 2);
            var parts = new[] { TestHost.AddPart(station, "A", a), TestHost.AddPart(station, "B", b) };
            parts[keeper].Bodies.Add(spare);
            var tool = ShowBoolean(panel, a, b);
            KeepOriginal(tool).Checked = false;

            tool.PressCreate();

            // The part whose only body was consumed is removed. The keeper stays because spare is
            // still in it, and the new part follows it.
            Assert.Equal(new[] { parts[keeper].Name, "Part_1" }, station.GraphicComponents.Select(c => c.Name));
            Assert.Same(spare, Assert.Single(parts[keeper].Bodies));
            tool.PressClose();
        }

        [Theory]
        [InlineData(typeof(BooleanOperationUnion))]
        [InlineData(typeof(BooleanOperationIntersect))]
        [InlineData(typeof(BooleanOperationSubtract))]
        public void AnOperandFromALibraryForcesKeepOriginal(Type panel)
        {
            var station = TestHost.NewStation();
            Body a = TestHost.Box(0, 0, 0, 0.1, 0.1, 0.1), b = TestHost.Box(0.05, 0, 0, 0.15, 0.1, 0.1);
            TestHost.AddPart(station, "A", a);
            TestHost.AddPart(station, "B", b).Library = new object();
            var tool = ToolControlManager.ShowTool(panel, panel.Name);
            // Unchecked before the picks; because B's part comes from a library, the box is
            // expected to end up checked and disabled, and both originals remain.
            KeepOriginal(tool).Checked = false;
            TestHost.Pick(First(tool), a);
            TestHost.Pick(Second(tool), b);

            tool.PressCreate();

            Assert.True(KeepOriginal(tool).Checked);
            Assert.False(KeepOriginal(tool).Enabled);
            Assert.Equal(new[] { "A", "B", "Part_1" }, station.GraphicComponents.Select(c => c.Name));
            tool.PressClose();
        }

        [Theory]
        [InlineData(typeof(BooleanOperationUnion))]
        [InlineData(typeof(BooleanOperationIntersect))]
        [InlineData(typeof(BooleanOperationSubtract))]
        public void AWireOperandIsLoggedAndAddsNothing(Type panel)
        {
            var station = TestHost.NewStation();
            Body a = TestHost.Box(0, 0, 0, 0.1, 0.1, 0.1), wire = TestHost.Wire();
            TestHost.AddPart(station, "A", a);
            TestHost.AddPart(station, "W", wire);
            var tool = ShowBoolean(panel, a, wire);
            KeepOriginal(tool).Checked = false;

            tool.PressCreate();

            // Assert.Single expects this error to be the only log entry at this point; the text
            // joins the failure and its reason with ": ".
            var message = Assert.Single(Logger.Messages);
            Assert.Equal(ModelingToolResource.FailedBooleanOperation + ": " + ModelingToolResource.CurvesNotSupported, message.Text);
            Assert.Equal(LogMessageSeverity.Error, message.Severity);
            // Nothing is added or removed, even though Keep original was unchecked.
            Assert.Equal(new[] { "A", "W" }, station.GraphicComponents.Select(c => c.Name));
            tool.PressClose();
        }

        [Fact]
        public void DisjointBodiesIntersectToNothing()
        {
            var station = TestHost.NewStation();
            // b starts at x 0.2, past a's end at 0.1, so the intersection is empty and no part is
            // added; the originals stay even with Keep original unchecked.
            Body a = TestHost.Box(0, 0, 0, 0.1, 0.1, 0.1), b = TestHost.Box(0.2, 0, 0, 0.3, 0.1, 0.1);
            TestHost.AddPart(station, "A", a);
            TestHost.AddPart(station, "B", b);
            var tool = ShowBoolean(typeof(BooleanOperationIntersect), a, b);
            KeepOriginal(tool).Checked = false;

            tool.PressCreate();

            Assert.Equal(new[] { "A", "B" }, station.GraphicComponents.Select(c => c.Name));
            tool.PressClose();
        }

        [Theory]
        [InlineData("MirrorObjectYZ", 0)]
        [InlineData("MirrorObjectZX", 1)]
        [InlineData("MirrorObjectXY", 2)]
        public void MirrorCopiesThePartAcrossTheUcsPlane(string id, int axis)
        {
            var station = TestHost.NewStation();
            // Worked example for axis 0: the UCS origin is at x 0.5, and the source box, moved by
            // 0.2, spans x 0.2 to 0.3. Mirroring across the plane x = 0.5 sends 0.2 to 0.8 and 0.3
            // to 0.7, giving 0.7 to 0.8, while the other two axes keep 0.2 to 0.3. Indexes 0, 1
            // and 2 are the x, y and z normals of the YZ, ZX and XY planes.
            station.UCS.Matrix = new Matrix4(TestHost.V(0.5, 0.5, 0.5));
            var source = TestHost.AddPart(station, "Src", TestHost.Box(0, 0, 0, 0.1, 0.1, 0.1));
            source.Transform.Matrix = new Matrix4(TestHost.V(0.2, 0.2, 0.2));
            TestHost.Select(source);

            TestHost.Mirror(id).Execute();

            var mirrored = Assert.IsType<Part>(station.GraphicComponents.Last());
            Assert.Equal("Part_1", mirrored.Name);
            Vector3 lo = TestHost.V(0.2, 0.2, 0.2), hi = TestHost.V(0.3, 0.3, 0.3);
            lo[axis] = 0.7; hi[axis] = 0.8;
            TestHost.AssertBounds(Assert.Single(mirrored.Bodies), lo, hi);
            // The source is copied, not moved, so its body keeps its bounds.
            TestHost.AssertBounds(source.Bodies[0], TestHost.V(0.2, 0.2, 0.2), TestHost.V(0.3, 0.3, 0.3));
        }

        [Fact]
        public void DefeaturePreviewHighlightsFeaturesAndApplyRemovesThem()
        {
            var station = TestHost.NewStation();
            Body body = TestHost.Box(0, 0, 0, 0.1, 0.1, 0.1);
            // Adds a small 5 mm square face at z 0 to the box, as the feature that the defeature
            // tool should find.
            Face chamfer = body.AddFace(new[] { TestHost.V(0, 0, 0), TestHost.V(0.005, 0, 0), TestHost.V(0.005, 0.005, 0), TestHost.V(0, 0.005, 0) }, TestHost.V(0, 0, 1));
            var part = TestHost.AddPart(station, "P", body);
            var tool = TestHost.Show<DefeatureTool>();
            Assert.False(tool.ApplyButton.Enabled);
            TestHost.Select(part, body); // the body counts once
            Assert.True(tool.ApplyButton.Enabled);
            // The tool's three limits are typed into the inner text boxes of the NumericTextBox
            // controls.
            TestHost.Find<NumericTextBox>(tool, "numericTextBoxBlends").InnerTextBox.Text = "8";
            TestHost.Find<NumericTextBox>(tool, "numericTextBoxChamfers").InnerTextBox.Text = "0";
            TestHost.Find<NumericTextBox>(tool, "numericTextBoxHoles").InnerTextBox.Text = "0";

            TestHost.Find<Button>(tool, "buttonPreview").PerformClick();

            // Preview marks only the added face, with a single cyan render state, leaves the box's
            // own faces unmarked, and logs a count of one.
            Assert.Equal(System.Drawing.Color.Cyan, chamfer.Gfx.RenderStates.Single().Value);
            Assert.Empty(body.Faces[0].Gfx.RenderStates);
            Assert.Equal(string.Format(ModelingToolResource.DefeaturePreview, 1), Logger.Messages.Last().Text);

            tool.PressApply();

            Assert.Empty(chamfer.Gfx.RenderStates);
            Body result = Assert.Single(part.Bodies);
            // Apply clears the highlight and replaces the body with a new one that has the box's
            // six faces, without the added face.
            Assert.NotSame(body, result);
            Assert.Equal(6, result.Faces.Count);
            Assert.Equal(string.Format(ModelingToolResource.DefeatureApply, 1, 2, 72), Logger.Messages.Last().Text);
            Assert.Equal(ModelingToolResource.Defeature, Project.UndoContext.Steps.Last());
            // The progress dialog shown during apply must be closed afterwards.
            Assert.True(ProgressDialog.Shown.Last().Closed);
            tool.PressClose();
        }

        [Fact]
        public void AFailedDefeatureIsLoggedAndItsUndoStepCancelled()
        {
            var station = TestHost.NewStation();
            var part = TestHost.AddPart(station, "P", TestHost.Wire());
            var tool = TestHost.Show<DefeatureTool>();
            TestHost.Select(part);
            // Cancelled is static and accumulates across tests, so the count taken here lets Skip
            // isolate the one entry that this apply adds.
            int cancelled = Project.UndoContext.Cancelled.Count;

            tool.PressApply();

            Assert.Equal(LogMessageSeverity.Error, Assert.Single(Logger.Messages).Severity);
            Assert.Equal(CancelUndoStepType.Cancel, Project.UndoContext.Cancelled.Skip(cancelled).Single());
            // The part with the wire is left in place as the station's only component.
            Assert.Same(part, station.GraphicComponents.Single());
            tool.PressClose();
        }

        [Fact]
        public void AToolCommandNeedsAStationAndTheCadServiceAndShowsItsPanel()
        {
            var button = TestHost.ToolCommand("BooleanOperationUnion", typeof(BooleanOperationUnion));
            try
            {
                // With no station and no Geometry service, the button is disabled but gives no
                // reason.
                Project.ActiveProject = null;
                ApiServices.Geometry = null;
                Assert.False(button.IsEnabled());
                Assert.Null(button.GetDisabledReason());

                // A station alone is not enough; the reason becomes CadNotAvailable.
                TestHost.NewStation();
                Assert.False(button.IsEnabled());
                Assert.Equal(ModelingToolResource.CadNotAvailable, button.GetDisabledReason());

                // Once Geometry is set, the reason clears, and executing shows the Union panel and
                // records its id in Setup.m_lastCmdId.
                ApiServices.Geometry = new object();
                Assert.Null(button.GetDisabledReason());
                button.Execute();

                Assert.Equal("BooleanOperationUnion", Setup.m_lastCmdId);
                Assert.IsType<BooleanOperationUnion>(ToolControlManager.ActiveTool).PressClose();
            }
            finally
            {
                // Geometry is static, so it is reset for the tests that follow, even when an
                // assertion fails.
                ApiServices.Geometry = null;
            }
        }

        /// <summary>
        /// Each row names the selected objects, as defined in SelectIn, and the commands expected
        /// to be enabled; every other command in the list must be disabled. For example, "P L"
        /// mixes a plain part with a library part and enables nothing, and "P P.body" enables
        /// nothing either, because a part and its own body are selected together.
        /// </summary>
        [Theory]
        [InlineData("", "")]
        [InlineData("P.body", "Mirror Defeature")]
        [InlineData("P", "Mirror Defeature Repos Recreate RemoveInternal")]
        [InlineData("M", "Repos Split RemoveInternal")]
        [InlineData("G", "Repos Merge")]
        [InlineData("L", "Mirror")]
        [InlineData("L.body", "Mirror")]
        [InlineData("P M", "RemoveInternal")]
        [InlineData("P L", "")]
        [InlineData("P P.body", "")]
        public void CommandsEnableByTheirSelectionRules(string selected, string enabled)
        {
            TestHost.SelectIn(selected);
            var commands = new[]
            {
                ("Mirror", TestHost.Mirror("MirrorObjectYZ")),
                ("Defeature", TestHost.ToolCommand("Defeature", typeof(DefeatureTool), "cmdDefeature_UpdateCommandUI")),
                ("Repos", TestHost.ToolCommand("ReposLocalOrigin", typeof(SetLocalPositionTool), "cmdReposLocalOrigin_UpdateCommandUI")),
                ("Split", TestHost.Command("SplitPart", SplitPartCommand.Register)),
                ("Recreate", TestHost.Command("PartRecreateGraphics", RecreateGraphicsCtrl.Register)),
                ("RemoveInternal", TestHost.Command("PartRemoveInternalGeometry", RemoveInternalGeometry.Register)),
                ("Merge", TestHost.Command("MergeToPart", MergeToPart.Register)),
            };
            foreach (var (name, button) in commands)
                Assert.True(enabled.Split(' ').Contains(name) == button.IsEnabled(), name);
        }

        [Fact]
        public void MergeToPartCopiesTheGroupsBodiesIntoANewSelectedPart()
        {
            var station = TestHost.NewStation();
            var group = new GraphicComponentGroup { Name = "Cell" };
            var inner = new GraphicComponentGroup { Name = "Sub" };
            station.GraphicComponents.Add(group);
            group.GraphicComponents.Add(inner);
            // Cell holds part A, moved 1 m in x, and the inner group Sub, which holds part B.
            TestHost.AddPart(group, "A", TestHost.Box(0, 0, 0, 0.1, 0.1, 0.1)).Transform.Matrix = new Matrix4(TestHost.V(1, 0, 0));
            TestHost.AddPart(inner, "B", TestHost.Box(0, 0, 0, 0.2, 0.2, 0.2));
            TestHost.Select(group);

            TestHost.Command("MergeToPart", MergeToPart.Register).Execute();

            // The merged part is added after the group, named with the group's name plus
            // MergedPartSuffix, and the group keeps its two children.
            Assert.Equal(new[] { "Cell", "Cell" + ModelingToolResource.MergedPartSuffix }, station.GraphicComponents.Select(c => c.Name));
            var merged = (Part)station.GraphicComponents[1];
            Assert.Equal(2, merged.Bodies.Count);
            // The bodies are expected in this order: B's body first, at 0 to 0.2, then A's body at
            // 1 to 1.1 in x. As in the mirror test, the bounds include the part's placement.
            TestHost.AssertBounds(merged.Bodies[0], TestHost.V(0, 0, 0), TestHost.V(0.2, 0.2, 0.2));
            TestHost.AssertBounds(merged.Bodies[1], TestHost.V(1, 0, 0), TestHost.V(1.1, 0.1, 0.1));
            Assert.Equal(2, group.GraphicComponents.Count);
            Assert.Same(merged, Selection.SelectedObjects.Single());
            Assert.True(ProgressDialog.Shown.Last().Closed);
        }

        [Fact]
        public void SplitPartReplacesAMeshPartByAGroupPerBodyOfAPartPerFace()
        {
            var station = TestHost.NewStation();
            var cell = new GraphicComponentGroup { Name = "Cell" };
            station.GraphicComponents.Add(cell);
            // Scan's mesh has two bodies, of two faces and one face, each face a single triangle,
            // and the part sits 1 m up in z inside Cell.
            var scan = TestHost.AddMeshPart(cell, "Scan", 2, 1);
            scan.Transform.Matrix = new Matrix4(TestHost.V(0, 0, 1));
            TestHost.Select(scan);

            TestHost.Command("SplitPart", SplitPartCommand.Register).Execute();

            // Scan is replaced in Cell by a single group with the same name and placement.
            var group = Assert.IsType<GraphicComponentGroup>(Assert.Single(cell.GraphicComponents));
            Assert.Equal("Scan", group.Name);
            Assert.True(group.Transform.Matrix.AlmostEquals(scan.Transform.Matrix));
            // There is one group per mesh body, Body1 and Body2, each holding one part per face,
            // named Face1, Face2 and so on.
            Assert.Equal(new[] { "Body1", "Body2" }, group.GraphicComponents.Select(c => c.Name));
            var bodies = group.GraphicComponents.Cast<GraphicComponentGroup>().ToList();
            Assert.Equal(new[] { "Face1", "Face2" }, bodies[0].GraphicComponents.Select(c => c.Name));
            var face = Assert.IsType<Part>(Assert.Single(bodies[1].GraphicComponents));
            Assert.Equal("Face1", face.Name);
            var info = face.Mesh.GetInfo();
            // Each face part's mesh holds exactly one body, one face and one triangle.
            Assert.Equal((1, 1, 1), (info.NumberOfBodies, info.NumberOfFaces, info.NumberOfTriangles));
            Assert.Same(group, Selection.SelectedObjects.Single());
        }

        [Fact]
        public async Task RemoveInternalGeometryDropsInnerBodiesAndLogsPerPart()
        {
            var station = TestHost.NewStation();
            // inner lies wholly within the unit box and is expected to go. The third box, from 0.5
            // to 1.5, reaches outside the unit box and stays.
            Body inner = TestHost.Box(0.2, 0.2, 0.2, 0.4, 0.4, 0.4);
            var part = TestHost.AddPart(station, "P", TestHost.Box(0, 0, 0, 1, 1, 1), inner, TestHost.Box(0.5, 0.5, 0.5, 1.5, 1.5, 1.5));
            TestHost.Select(part);

            await TestHost.Command("PartRemoveInternalGeometry", RemoveInternalGeometry.Register).Execute();

            // The command asks for confirmation first, and the question it showed is checked.
            Assert.Equal(ModelingToolResource.RemoveInternalGeoQuestion, ShellTaskDialog.Messages.Last());
            Assert.Equal(2, part.Bodies.Count);
            Assert.DoesNotContain(inner, part.Bodies);
            // The log line for part P is the resource formatted with the part's name and three
            // numbers.
            Assert.Equal(string.Format(ModelingToolResource.RemoveInternalGeoMsg, "P", 1, 6, 12), Logger.Messages.Last().Text);
        }

        [Fact]
        public async Task RecreateGraphicsFacetsThePartAtTheCheckedLevels()
        {
            var station = TestHost.NewStation();
            var part = TestHost.AddPart(station, "P", TestHost.Box(0, 0, 0, 1, 1, 1));
            TestHost.Select(part);

            await TestHost.Command("PartRecreateGraphics", RecreateGraphicsCtrl.Register).Execute();

            // Executing leaves the RecreateGraphicsCtrl page pending in the dialog, whose single
            // button is OK.
            var page = Assert.IsType<RecreateGraphicsCtrl>(DialogBox.Pending);
            var ok = DialogBox.Window.Controls.OfType<Button>().Single();
            // Medium is checked by default and Fine is not.
            Assert.True(TestHost.Find<CheckBox>(page, "checkBoxMedium").Checked);
            Assert.False(TestHost.Find<CheckBox>(page, "checkBoxFine").Checked);
            TestHost.Find<CheckBox>(page, "checkBoxMedium").Checked = false;
            // With no level checked, OK is disabled and Ok returns false, leaving the page
            // pending.
            Assert.False(ok.Enabled);
            Assert.False(await DialogBox.Ok());
            TestHost.Find<CheckBox>(page, "checkBoxFine").Checked = true;
            TestHost.Find<CheckBox>(page, "checkBoxCoarse").Checked = true;
            TestHost.Find<CheckBox>(page, "checkBoxSurfaceModel").Checked = true;
            Assert.True(ok.Enabled);

            Assert.True(await DialogBox.Ok());

            // Coarse and Fine are facetted together with SurfaceModel set; the progress reaches
            // 1.0, the dialog closes and nothing is left pending.
            Assert.Equal(DetailLevels.Coarse | DetailLevels.Fine, part.Mesh.GetInfo().DetailLevels);
            Assert.True(part.Mesh.SurfaceModel);
            Assert.Equal(1.0, ProgressDialog.Shown.Last().Progress);
            Assert.True(ProgressDialog.Shown.Last().Closed);
            Assert.Null(DialogBox.Pending);
        }
    }
}
