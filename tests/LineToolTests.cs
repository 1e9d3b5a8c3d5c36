/*
 * Drives the two-point line panel the way a user would, using the shared TestHost helpers to open
 * a fresh station, type into the panel's position boxes and press its buttons. The first case
 * types two different end points, presses Create, and checks the station, the log and the
 * selection. The second case types the same point twice and expects only a message box.
 */
using System.Linq;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using RobotStudio.UI.Modeling;
using Xunit;

namespace Modeling.Tests
{
    public class LineToolTests
    {
        [Fact]
        public void TypedPointsCreateALinePart()
        {
            var station = TestHost.NewStation();
            var tool = TestHost.Show<Create2DLineTool>();
            // Points are typed in millimetres, but the created wire's world points are checked in
            // metres. So 100, 0, 0 becomes (0.1, 0, 0), and 300, 200, 0 becomes (0.3, 0.2, 0).
            TestHost.Type(TestHost.Find<PositionControl>(tool, "positionControl1"), 100, 0, 0);
            TestHost.Type(TestHost.Find<PositionControl>(tool, "positionControl2"), 300, 200, 0);
            Assert.True(tool.CreateButton.Enabled);

            tool.PressCreate();

            var part = Assert.IsType<Part>(Assert.Single(station.GraphicComponents));
            Assert.Equal("Part_1", part.Name);
            var body = Assert.Single(part.Bodies);
            Assert.Equal(BodyType.Wire, body.BodyType);
            var points = TestHost.WorldPoints(body);
            Assert.Equal(2, points.Length);
            TestHost.AssertNear(new Vector3(0.1, 0, 0), points[0]);
            TestHost.AssertNear(new Vector3(0.3, 0.2, 0), points[1]);
            // The log message uses the generated name, so this also confirms that the first new
            // part in an empty station is named Part_1.
            Assert.Contains(Logger.Messages, m => m.Text == string.Format(ModelingToolResource.CURVE_CREATED, "Part_1"));
            // The created part must become the whole selection, not just be added to it.
            Assert.Same(part, Selection.SelectedObjects.Single());
            tool.PressClose();
        }

        [Fact]
        public void EqualPointsShowAMessageAndCreateNothing()
        {
            var station = TestHost.NewStation();
            var tool = TestHost.Show<Create2DLineTool>();
            TestHost.Type(TestHost.Find<PositionControl>(tool, "positionControl1"), 100, 0, 0);
            TestHost.Type(TestHost.Find<PositionControl>(tool, "positionControl2"), 100, 0, 0);
            // Identical end points give a zero-length line, so Create is disabled. The test still
            // presses it through CloseMessageBox, which returns the text of the message box that
            // the press raises.
            Assert.False(tool.CreateButton.Enabled);

            string message = TestHost.CloseMessageBox(tool.PressCreate);

            Assert.Contains("Line could not be created", message);
            Assert.Empty(station.GraphicComponents);
            tool.PressClose();
        }
    }
}
