using System;

using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;

using ABBInternal.StationLogic;

namespace RobotStudio.UI.Modeling
{
  /// <summary>
  /// User control for creating 2D surface polygon.
  /// </summary>
  public partial class Create2DSurfacePolygon : ToolControlBase
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public Create2DSurfacePolygon()
    {
      InitializeComponent();

      // Set user controls to default values
      numericTextBoxVertices.Value = 3;
      // Vertex count is a plain count, not a distance or angle, so no unit conversion is applied.
      numericTextBoxVertices.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.None;
      (positionControlFirstVertexPoint[2] as NumericTextBox).Enabled = false;

    }

    /// <summary>Validate user input in UI</summary>
    /// <returns>Whether the user input is valid or invalid</returns>
    /// <remarks>User-defined controls that are derived from <see cref="ToolControlBase"/>
    /// must override this method in order to verify user input.</remarks>
    protected override bool ValidateToolControl()
    {
      // Accepted range is 3 to 50 vertices, the same as the text box limits.
      double verticesQuantity = numericTextBoxVertices.Value;
      if (verticesQuantity <= 2 || verticesQuantity > 50)
      {
        return false;
      }
      // Check if Center point and the first vertex point values are the same
      Vector3 centerPoint = positionControlCenterPoint.Value;
      Vector3 firstVertexPoint = positionControlFirstVertexPoint.Value;

      // Only the in-plane distance counts; a first vertex straight above the centre would give a
      // zero radius.
      centerPoint.z = firstVertexPoint.z = 0;

      if (centerPoint.AlmostEquals(firstVertexPoint))
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Check if all user input is correct
    /// </summary>
    /// <returns>Whether user input is correct</returns>
    private bool UserInputIsOK()
    {
      return ValidateToolControl();
    }

    /// <summary>
    /// Create 2d surface polygon
    /// </summary>
    private void CreateSurfacePolygon()
    {
      Vector3 centerPoint = positionControlCenterPoint.Value;
      Vector3 firstVertexPoint = positionControlFirstVertexPoint.Value;
      int verticesQuantity = (int)numericTextBoxVertices.Value;
      // The first vertex's z box is disabled; the polygon lies at the centre's height.
      firstVertexPoint.z = centerPoint.z;

      // The polygon is built round the origin and then moved onto the centre point in the chosen
      // reference frame.
      Matrix4 positionMatrix = refCoordSys.Current.Transform.GlobalMatrix * new Matrix4(centerPoint);
      Station station = Station.ActiveStation;
      Part part = new Part();
      Body body = Body.CreateSurfacePolygon(
        new Vector3(0, 0, 0), firstVertexPoint - centerPoint, verticesQuantity);
      part.Bodies.Add(body);
      station.GraphicComponents.Add(part);

      // Set position directly
      // - Don't add it to the queue since manual repositioning will then not work
      // - Don't invalidate bodies since the body is not calculated
      body.Transform.Matrix = positionMatrix;

      string partName = NamingManager.GetUniqueNameForType(typeof(Part), station);
      part.Name = partName;
      Logger.AddMessage(new LogMessage(string.Format(ModelingToolResource.SURFACE_CREATED, partName), LogMessageSeverity.Information));
      // The API automatically selects the current body.
      // Reset the selection to the parent part
      Selection.SelectedObjects.Clear();
      // Selecting the part rather than its body keeps later operations on the whole part.
      Selection.SelectedObjects.Add(part);
    }

    /// <summary>Handler for Apply button push</summary>
    /// <param name="sender">The sender of the event</param>
    /// <param name="e">Event arguments</param>
    private void Create2DSurfacePolygon_Apply(object sender, EventArgs e)
    {
      if (UserInputIsOK())
      {
        // Start an undo step
        Project.UndoContext.BeginUndoStep();
        // EndUndoStep runs even when creation throws, so every begun step is always closed.
        try
        {
          // Create surface polygon
          CreateSurfacePolygon();
        }
        finally
        {
          // End the undo step
          Project.UndoContext.EndUndoStep();
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
