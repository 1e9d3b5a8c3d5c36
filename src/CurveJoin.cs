/*
 * Joins the selected wires into new bodies within a user-set tolerance and puts them into a new
 * part with a unique name. The input wires are then handed to CurveSupport.DeleteWireBodies.
 * Activate preloads wires from the current selection, and each selection change re-runs
 * validation, which requires more than one wire.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABBInternal.StationLogic;
using ABBInternal.GUISupport;

namespace RobotStudio.UI.Modeling
{
	public class CurveJoin : ToolControlBase
	{
		public CurveJoin() {
      InitializeComponent();
      // Revalidates after every selection change so the tool's state follows the wire count.
      curveMultiSelector.SelectedObjectsChanged += delegate(object sender, EventArgs e) {
        ValidateToolControlInternal();
      };
      Activate += CurveJoin_Activate;
		}

    private void CurveJoin_Activate(object sender, EventArgs e) {
      curveMultiSelector.AddTypeFilter<Wire>();
      foreach (Wire wire in CurveSupport.GetSelectedWires()) {
        curveMultiSelector.SelectedObjects.Add(wire);
      }
      SelectionModeHelper.SetSelectionMode(SelectionModes.Curve);
      ValidateToolControlInternal();
    }

		protected override bool ValidateToolControl() {
      // A single wire is not enough, because at least two are needed to join.
      return curveMultiSelector.SelectedObjects.Count > 1;
		}

    private void CurveJoin_Apply(object sender, EventArgs e) {
      var wires = curveMultiSelector.SelectedObjects.OfType<Wire>().ToArray();

      if (wires.Length==0) {
        return;
      }
      // The first wire decides placement: every joined body gets its body's local matrix, and the
      // new part gets its part's matrix.
      Body body = wires[0].Body;
      var part = (Part)body.Parent;
      // The tolerance box ranges from 0 to 1e9 and defaults to 0.
      double tolerance = numericTolerance.Value;

      var joinedBodies = Body.JoinCurves(wires, tolerance);

      // When the join returns null or an empty result, nothing is created or deleted.
      if (joinedBodies==null || joinedBodies.Length==0) {
        return;
      }
      Part newPart = new Part();
      Station activeStation = Station.ActiveStation;
      string uniqueName = NamingManager.GetUniqueNameFromBaseName(NamingManager.GetDefaultNameForType(typeof(Part)), typeof(Part), activeStation);
      newPart.Name = uniqueName;
      activeStation.GraphicComponents.Add(newPart);
      foreach (Body joinedBody in joinedBodies) {
        newPart.Bodies.Add(joinedBody);
        joinedBody.Transform.Matrix = body.Transform.Matrix;
      }
      newPart.Transform.Matrix = part.Transform.Matrix;
      // The inputs are deleted only after the new part holds the joined bodies.
      CurveSupport.DeleteWireBodies(wires, true);
      curveMultiSelector.Clear();
    }

    protected override void Dispose(bool disposing) {
			if (disposing && (this.components!=null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CurveJoin));
      this.label1 = new System.Windows.Forms.Label();
      this.curveMultiSelector = new ABBInternal.GUISupport.MultiObjectSelectionControl();
      this.numericTolerance = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
      this.SuspendLayout();
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // curveMultiSelector
      // 
      resources.ApplyResources(this.curveMultiSelector, "curveMultiSelector");
      this.curveMultiSelector.FormattingEnabled = true;
      this.curveMultiSelector.Name = "curveMultiSelector";
      // 
      // numericTolerance
      // 
      resources.ApplyResources(this.numericTolerance, "numericTolerance");
      this.numericTolerance.ErrorProviderControl = null;
      this.numericTolerance.MaxValue = 1000000000;
      this.numericTolerance.MinValue = 0;
      this.numericTolerance.Name = "numericTolerance";
      this.numericTolerance.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
      this.numericTolerance.ReadOnly = false;
      this.numericTolerance.ShowLabel = true;
      this.numericTolerance.StepSize = 1;
      this.numericTolerance.UserEdited = false;
      this.numericTolerance.Value = 0;
      // 
      // CurveJoin
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.numericTolerance);
      this.Controls.Add(this.curveMultiSelector);
      this.Controls.Add(this.label1);
      this.Name = "CurveJoin";
      this.ShowApplyButton = true;
      this.ShowClearButton = true;
      this.ShowCloseButton = true;
      this.Apply += new System.EventHandler(this.CurveJoin_Apply);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    private Label label1;
    private ABBInternal.GUISupport.MultiObjectSelectionControl curveMultiSelector;
    private IContainer components;
    private ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox numericTolerance;
  }
}
