using System;
using System.Windows.Forms;

using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;

using ABBInternal.StationLogic;

namespace RobotStudio.UI.Modeling
{
  /// <summary>
  /// User control for creating surface from curve.
  /// </summary>
  public partial class Create2DSurfaceFromCurve : ToolControlBase
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public Create2DSurfaceFromCurve()
    {
      // The selection handler is registered here and removed in Dispose only while a project is
      // active.
      InitializeComponent();

      // Register event handlers.
      Selection.SelectedObjects.ObjectAdded +=new SelectionEventHandler(Selection_ObjectAdded);
    }

    protected override void Dispose(bool disposing)
    {
      // Unsubscribing only while a project is active; with no active project the handler stays
      // attached to the selection list.
      if (ABB.Robotics.RobotStudio.Project.ActiveProject != null)
      {
        // Unregister event handlers.
        ABB.Robotics.RobotStudio.Selection.SelectedObjects.ObjectAdded -= new SelectionEventHandler(Selection_ObjectAdded);
      }
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>Validate user input in UI</summary>
    /// <returns>Whether the user input is valid or invalid</returns>
    /// <remarks>User-defined controls that are derived from <see cref="ToolControlBase"/>
    /// must override this method in order to verify user input.</remarks>
    protected override bool ValidateToolControl()
    {
      // An empty box means no wire has been picked yet; the Tag holding the wire is set together
      // with the text on each pick.
      if (textBoxSelectSurfaceFromGraphics.Text == "")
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
    /// Create surface from curve
    /// </summary>
    private void CreateSurfaceFromCurve()
    {
      Station station = Station.ActiveStation;
      Part part = new Part();
      // The Tag holds the last wire picked from the graphics, set by the selection timer.
      Wire wire = ( textBoxSelectSurfaceFromGraphics.Tag as Wire );
      Body body = null;
      try
      {
        // A failed surface build leaves body null, so nothing is added to the station below.
        body = Body.CreateSurfaceFromCurve(wire);
      }
      catch
      {
        Logger.AddMessage(new LogMessage(ModelingToolResource.SURFACE_FAILED_TO_BE_CREATED, LogMessageSeverity.Error));
        // The step opened by the Apply handler is cancelled silently here, and the handler's
        // finally block still calls EndUndoStep.
        Project.UndoContext.CancelUndoStep(CancelUndoStepType.Silent);
      }
      if (body != null)
      {
        part.Bodies.Add(body);
        station.GraphicComponents.Add(part);

        // The new surface takes the wire body's global placement so it lies where the curve is.
        body.Transform.GlobalMatrix = wire.Body.Transform.GlobalMatrix;

        string partName = NamingManager.GetUniqueNameForType(typeof(Part), station);
        part.Name = partName;
        Logger.AddMessage(new LogMessage(string.Format(ModelingToolResource.SURFACE_CREATED, partName), LogMessageSeverity.Information));
        // The API automatically selects the current body.
        // Reset the selection to the parent part
        Selection.SelectedObjects.Clear();
        // Selecting the part rather than its body keeps later move and delete commands on the
        // whole part.
        Selection.SelectedObjects.Add(part);
      }
    }

    /// <summary>Handler refreshing the timer for the selection handler</summary>
    /// <param name="sender">The timer object</param>
    /// <param name="e">Event arguments</param>
    private void timerSelectionHandler_Tick(object sender, EventArgs e)
    {
      // Check if a valid object is selected
      Wire wire = Selection.SelectedObjects.SingleSelectedObject as Wire;
      // Only a single selected wire is accepted; any other selection leaves the previous pick in
      // place.
      if (wire != null)
      {
        textBoxSelectSurfaceFromGraphics.Tag = wire;
        textBoxSelectSurfaceFromGraphics.Text = "(Wire) - " + wire.Body.Parent.Name;
        // Moving focus back to the box keeps the wire selection mode set by the Enter handler
        // active.
        textBoxSelectSurfaceFromGraphics.Focus();
      }

      // Stop the timer
      if (timerSelectionHandler.Enabled == true)
      {
        // The timer serves as a one-shot deferral after a selection change, so each selection is
        // checked once.
        timerSelectionHandler.Stop();
      }
    }

    /// <summary>Handler for objects being added to the selection</summary>
    /// <param name="sender">The sender of the event</param>
    /// <param name="e">Event arguments</param>
    private void Selection_ObjectAdded(object sender, SelectionEventArgs e)
    {
      // Start the handler timer for selected object validation
      timerSelectionHandler.Start();
    }

    /// <summary>Handler for when entering selection in the text box field</summary>
    /// <param name="sender">The sender of the event</param>
    /// <param name="e">Event arguments</param>
    private void textBoxSelectSurfaceFromGraphics_Enter(object sender, EventArgs e)
    {
      // Restricting picking to wires matches the only object type the timer accepts.
      SelectionModeHelper.SetSelectionMode(SelectionModes.Wire);
    }

    /// <summary>Handler for Apply button push</summary>
    /// <param name="sender">The sender of the event</param>
    /// <param name="e">Event arguments</param>
    private void Create2DSurfaceFromCurve_Apply(object sender, EventArgs e)
    {
      // Invalid input opens no undo step, so nothing is recorded.
      if (UserInputIsOK())
      {
        // Start an undo step
        Project.UndoContext.BeginUndoStep();
        // EndUndoStep runs even when creation throws, so every begun step is always closed.
        try
        {
          // Create surface from curve
          CreateSurfaceFromCurve();
        }
        finally
        {
          // End the undo step
          Project.UndoContext.EndUndoStep();
        }
      }
    }
  }
}
