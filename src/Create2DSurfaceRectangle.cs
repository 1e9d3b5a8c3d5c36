using System;

using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;

using ABBInternal.StationLogic;

namespace RobotStudio.UI.Modeling
{
  /// <summary>
  /// User control for creating 2D surface rectangle.
  /// </summary>
  public partial class Create2DSurfaceRectangle : ToolControlBase
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public Create2DSurfaceRectangle()
    {
      InitializeComponent();
    }

    /// <summary>Validate user input in UI</summary>
    /// <returns>Whether the user input is valid or invalid</returns>
    /// <remarks>User-defined controls that are derived from <see cref="ToolControlBase"/>
    /// must override this method in order to verify user input.</remarks>
    protected override bool ValidateToolControl()
    {
      double length = numericTextBoxLength.Value;
      double width = numericTextBoxWidth.Value;
      // Length must be above zero; width may be zero, which CreateSurfaceRectangle turns into a
      // square.
      if (length <= 0 || length > 100000000 || width < 0 || width > 100000000)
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
    /// Create 2d surface rectangle
    /// </summary>
    private void CreateSurfaceRectangle()
    {
      Vector3 position = positionControlStartPoint.Value;
      Vector3 orientation = orientationControl.Value;
      double length = numericTextBoxLength.Value;
      double width = numericTextBoxWidth.Value;
      // Zero width means a square: length 200 and width 0 give a 200 by 200 surface.
      if (width == 0)
      {
        width = length;
      }

      // The start point and orientation are taken relative to the chosen reference frame, world or
      // UCS.
      Matrix4 positionMatrix = refCoordSys.Current.Transform.GlobalMatrix * new Matrix4(position, orientation);

      Station station = Station.ActiveStation;
      Part part = new Part();
      // The body is built at identity and placed afterwards by setting its transform.
      Body body = Body.CreateSurfaceRectangle(Matrix4.Identity, length, width);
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
    private void Create2DSurfaceRectangle_Apply(object sender, EventArgs e)
    {
      if (UserInputIsOK())
      {
        // Start an undo step
        Project.UndoContext.BeginUndoStep();
        // EndUndoStep runs even when creation throws, so every begun step is always closed.
        try
        {
          // Create surface rectangle
          CreateSurfaceRectangle();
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
