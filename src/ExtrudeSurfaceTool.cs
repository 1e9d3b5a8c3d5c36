/*
 * A modeling tool panel extrudes a selected face or wire into new bodies, either along the vector
 * from one entered position to another or along a second, picked wire. While the vector option is
 * on, a yellow line previews the vector. The preview is kept in m_TempGfx; each change handler
 * calls ClearTempGfx and then UpdateTempGfx in that order, and UpdateTempGfx draws only when
 * ValidateToolControl passes. On Apply, Body.Extrude builds the bodies, which go into one new,
 * uniquely named Part that is added to the active station. Failures show an error dialog and may
 * discard the undo step.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABBInternal.GUISupport;
using ABBInternal.StationLogic;
using RobotStudio.API.Internal;

namespace RobotStudio.UI.Modeling
{
  /// <summary>
  /// Tool that extrudes a face or a wire along a vector or a path.
  /// </summary>
  public class ExtrudeSurfaceTool : ToolControlBase
  {
    #region Data Members

    /// <summary>
    /// Holds the preview line drawn by UpdateTempGfx, or null when none is shown. UpdateTempGfx
    /// overwrites it without deleting the old line, so any earlier line must be removed through
    /// ClearTempGfx first.
    /// </summary>
    TemporaryGraphic m_TempGfx = null;

    #endregion

    public ExtrudeSurfaceTool()
    {
      //
      // Required for Windows Form Designer support
      //
      this.InitializeComponent();

      // Valid picktypes
      this.objectSelectionControl1.AddValidType(typeof(Face));
      this.objectSelectionControl1.AddValidType(typeof(Wire));

      // If the SelectedObjects singleton contains a valid object - select it here
      ProjectObject projObj = Selection.SelectedObjects.SingleSelectedObject as ProjectObject;
      // The current selection is taken over only if it is a Face or a Wire. Any other object
      // leaves the first picker empty.
      if (projObj != null)
      {
        if ((projObj is Face) || (projObj is Wire))
          this.objectSelectionControl1.SelectedObject = projObj;
      }

      // Set up picking for the second selection control
      this.objectSelectionControl2.Enabled = false;
      // The second picker chooses the path wire. It stays disabled until
      // radioButton3_CheckedChanged turns on the path option.
      this.objectSelectionControl2.AddValidType(typeof(Wire));


      // Add event handlers
      this.Activate += new EventHandler(ExtrudeSurfaceTool_Activate);
      this.Disposed += new EventHandler(ExtrudeSurfaceTool_Disposed);

      // Set selection mode depending on which command activated this tool
      switch (Setup.m_lastCmdId)
      {
        // Surface extrusion picks whole items, while wire extrusion picks local edges. Any other
        // command id leaves the selection mode as it is.
        case "ExtrudeSurface":
          SelectionModeHelper.SetSelectionMode(SelectionModes.Items);
          break;
        case "ExtrudeWire":
          SelectionModeHelper.SetSelectionMode(SelectionModes.ItemLocalEdges);
          break;
      }
    }

    private void ExtrudeSurfaceTool_Activate(object sender, EventArgs e)
    {
      // Focus goes to a nested child of positionControl1, found by its index. A change to that
      // control's child layout would move the focus elsewhere.
      positionControl1.Controls[1].Controls[0].Focus();
    }

    private void ExtrudeSurfaceTool_Disposed(object sender, EventArgs e)
    {
      // Removes any preview line that is still shown, so it does not stay in the graphics view
      // after the tool is gone.
      ClearTempGfx();
    }

    #region Selection event handlers
    private void UpdateTempGfx()
    {
      // For example, in vector mode two equal positions fail validation, so no line is drawn.
      if (this.ValidateToolControl())
      {
        // Only the vector option shows a preview line
        if (radioButton2.Checked)
        {
          Vector3 p0 = this.positionControl1.Value;
          Vector3 p1 = this.positionControl2.Value;
          GraphicControl gfxControl = GraphicControl.ActiveGraphicControl;

          m_TempGfx = gfxControl.TemporaryGraphics.DrawLine(p0, p1, 2, Color.Yellow);
        }
      }
    }

    private void ClearTempGfx()
    {
      if (m_TempGfx != null)
      {
        m_TempGfx.Delete();
        m_TempGfx = null;
      }
    }
    #endregion

    #region Button click events

    private void ExtrudeSurfaceTool_Apply(object sender, EventArgs e)
    {
      ProjectObject obj = this.objectSelectionControl1.SelectedObject;
      if (obj != null)
      {
        try
        {
          // These defaults are passed on unless an option changes them. With the vector option, a
          // start of (0,0,0) and an end of (0,0,100) give the direction (0,0,100) and no path.
          // With the path option, the direction stays zero and the path is the picked wire.
          Vector3 direction = new Vector3(0, 0, 0);
          Wire path = null;

          // Determine options
          if (radioButton2.Checked)
          {
            direction = positionControl2.Value - positionControl1.Value;
          }
          else if (radioButton3.Checked)
          {
            path = this.objectSelectionControl2.SelectedObject as Wire;
          }

          // Sweep/extrude options
          SweepOptions options = new SweepOptions();
          options.MakeSolid = this.checkBox1.Checked;

          // Do the actual sweeping/extrusion
          Face face = this.objectSelectionControl1.SelectedObject as Face;
          // The first picker accepts only Face and Wire, so when face is null the wire branch is
          // used.
          Wire wire = this.objectSelectionControl1.SelectedObject as Wire;
          Body[] bodys = null;
          // The part is created here but reaches the station only if at least one body is
          // returned.
          Part prt = new Part();

          if (face != null)
          {
            bodys = Body.Extrude(face, direction, path, options);
          }
          else
          {
            bodys = Body.Extrude(wire, direction, path, options);
          }

          if (bodys.Length > 0)
          {
            string uniqueName = NamingManager.GetUniqueNameForType(typeof(Part), Station.ActiveStation);
            prt.Name = uniqueName;

            // Add to a part
            foreach (Body b in bodys)
              prt.Bodies.Add(b);

            // Add to the station
            ((Station)Project.ActiveProject).GraphicComponents.Add(prt);

            // Add message to log
            Logger.AddMessage(string.Format((options.MakeSolid ? ModelingToolResource.SOLID_CREATED : ModelingToolResource.SURFACE_CREATED), uniqueName));
          }
          else
          {
            // An empty result is sent through the same GeoException handler as a failed extrusion.
            throw new GeoException("Empty body list"); //Causes a message to be dumped to output view
          }
        }
        catch (GeoException)
        {
          // After the error dialog, the tool's own undo step is discarded, but only when the
          // default undo step is in use.
          ShellTaskDialog.ShowErrorMessage(ModelingToolResource.ExtrudeFailed + Environment.NewLine + ModelingToolResource.SeeOutput);
          if (UseDefaultUndoStep)
            Project.UndoContext.CancelUndoStep(CancelUndoStepType.DiscardUndoStep);
        }
        finally
        {
          // The global selection is cleared on success and on failure alike.
          Selection.SelectedObjects.Clear();
        }
      }
    }
    #endregion

    private void radioButton2_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton2.Checked)
      {
        this.positionControl1.Enabled = true;
        this.positionControl1.Focus();
        this.positionControl2.Enabled = true;
        // The vector option switches back to item picking.
        SelectionModeHelper.SetSelectionMode(SelectionModes.Items);
      }
      else
      {
        this.positionControl1.Enabled = false;
        this.positionControl2.Enabled = false;
      }
      // Switching options fires the CheckedChanged handler of both radio buttons. Both clear the
      // preview, and only vector mode draws it again.
      this.ClearTempGfx();
      this.UpdateTempGfx();
    }

    private void radioButton3_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton3.Checked)
      {
        this.objectSelectionControl2.Enabled = true;
        this.objectSelectionControl2.Focus();
        // Edge picking lets a wire be chosen as the path.
        SelectionModeHelper.SetSelectionMode(SelectionModes.ItemLocalEdges);
      }
      else
      {
        this.objectSelectionControl2.Enabled = false;
      }
      this.ClearTempGfx();
      this.UpdateTempGfx();
    }

    /// <summary>
    /// Check if the tool inputs are valid before enabling the Apply button. This is overridden so that
    /// only selections of StationObjects can be accepted, ie not shapes.
    /// </summary>
    /// <returns></returns>
    protected override bool ValidateToolControl()
    {
      object o = this.objectSelectionControl1.SelectedObject;
      if (o == null)
        return false;
      else
      {
        // Validation for the vector option
        if (radioButton2.Checked)
        {
          Vector3 v = positionControl1.Value;
          // A distance under 1e-7 between the two positions counts as a zero vector and is
          // rejected.
          if ((positionControl2.Value - v).Length() < 1e-7)
            return false;
        }
        // Validation for the path option
        else if (radioButton3.Checked)
        {
          object t = this.objectSelectionControl2.SelectedObject;
          // The path must also be a different object from the source that is being extruded.
          if (t == null)
            return false;
          else
          {
            // Verify that they are not the same object.
            if (o == t)
              return false;
          }
        }
      }

      // Default (base) validation
      return base.ValidateToolControl();
    }
    /// <summary>
    /// Every edit to either position redraws the preview line.
    /// </summary>
    private void positionControl1_ValueChanged(object sender, EventArgs e)
    {
      ClearTempGfx();
      UpdateTempGfx();
    }

    private void positionControl2_ValueChanged(object sender, EventArgs e)
    {
      ClearTempGfx();
      UpdateTempGfx();
    }

    #region Windows Form Designer generated code
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// This method is required for Windows Forms designer support. The contents
    /// may not be modified in the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtrudeSurfaceTool));
      this.objectSelectionControl1 = new ABB.Robotics.RobotStudio.Stations.Forms.ObjectSelectionControl();
      this.radioButton2 = new System.Windows.Forms.RadioButton();
      this.radioButton3 = new System.Windows.Forms.RadioButton();
      this.objectSelectionControl2 = new ABB.Robotics.RobotStudio.Stations.Forms.ObjectSelectionControl();
      this.positionControl1 = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
      this.positionControl2 = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
      this.checkBox1 = new System.Windows.Forms.CheckBox();
      this.panel1 = new System.Windows.Forms.Panel();
      this.SuspendLayout();
      // 
      // objectSelectionControl1
      // 
      this.objectSelectionControl1.AutoSelectNextControl = true;
      resources.ApplyResources(this.objectSelectionControl1, "objectSelectionControl1");
      this.objectSelectionControl1.Filter = null;
      this.objectSelectionControl1.InitialText = "";
      this.objectSelectionControl1.Name = "objectSelectionControl1";
      this.objectSelectionControl1.ReadOnly = false;
      this.objectSelectionControl1.SelectedObject = null;
      // 
      // radioButton2
      // 
      resources.ApplyResources(this.radioButton2, "radioButton2");
      this.radioButton2.Checked = true;
      this.radioButton2.Name = "radioButton2";
      this.radioButton2.TabStop = true;
      this.radioButton2.UseVisualStyleBackColor = true;
      this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
      // 
      // radioButton3
      // 
      resources.ApplyResources(this.radioButton3, "radioButton3");
      this.radioButton3.Name = "radioButton3";
      this.radioButton3.UseVisualStyleBackColor = true;
      this.radioButton3.CheckedChanged += new System.EventHandler(this.radioButton3_CheckedChanged);
      // 
      // objectSelectionControl2
      // 
      this.objectSelectionControl2.AutoSelectNextControl = true;
      resources.ApplyResources(this.objectSelectionControl2, "objectSelectionControl2");
      this.objectSelectionControl2.Filter = null;
      this.objectSelectionControl2.InitialText = "";
      this.objectSelectionControl2.Name = "objectSelectionControl2";
      this.objectSelectionControl2.ReadOnly = false;
      this.objectSelectionControl2.SelectedObject = null;
      // 
      // positionControl1
      // 
      resources.ApplyResources(this.positionControl1, "positionControl1");
      this.positionControl1.ErrorProviderControl = null;
      this.positionControl1.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
      this.positionControl1.Name = "positionControl1";
      this.positionControl1.NumTextBoxes = 3;
      this.positionControl1.ReadOnly = false;
      this.positionControl1.RefCoordSys = null;
      this.positionControl1.ShowLabel = true;
      this.positionControl1.VerticalLayout = false;
      this.positionControl1.ValueChanged += new System.EventHandler(this.positionControl1_ValueChanged);
      // 
      // positionControl2
      // 
      resources.ApplyResources(this.positionControl2, "positionControl2");
      this.positionControl2.ErrorProviderControl = null;
      this.positionControl2.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
      this.positionControl2.Name = "positionControl2";
      this.positionControl2.NumTextBoxes = 3;
      this.positionControl2.ReadOnly = false;
      this.positionControl2.RefCoordSys = null;
      this.positionControl2.ShowLabel = true;
      this.positionControl2.VerticalLayout = false;
      this.positionControl2.ValueChanged += new System.EventHandler(this.positionControl2_ValueChanged);
      // 
      // checkBox1
      // 
      resources.ApplyResources(this.checkBox1, "checkBox1");
      this.checkBox1.Checked = true;
      this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBox1.Name = "checkBox1";
      this.checkBox1.UseVisualStyleBackColor = true;
      // 
      // panel1
      // 
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      // 
      // ExtrudeSurfaceTool
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.checkBox1);
      this.Controls.Add(this.objectSelectionControl2);
      this.Controls.Add(this.radioButton3);
      this.Controls.Add(this.positionControl2);
      this.Controls.Add(this.panel1);
      this.Controls.Add(this.positionControl1);
      this.Controls.Add(this.radioButton2);
      this.Controls.Add(this.objectSelectionControl1);
      this.Name = "ExtrudeSurfaceTool";
      this.ShowClearButton = true;
      this.ShowCloseButton = true;
      this.ShowCreateButton = true;
      this.Apply += new System.EventHandler(this.ExtrudeSurfaceTool_Apply);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    private System.ComponentModel.IContainer components;
    private ObjectSelectionControl objectSelectionControl1;
    private RadioButton radioButton2;
    private RadioButton radioButton3;
    private ObjectSelectionControl objectSelectionControl2;
    private PositionControl positionControl1;
    private PositionControl positionControl2;
    private CheckBox checkBox1;
    private Panel panel1;
    #endregion
  }
}
