/*
 * Projects the selected wires onto the selected target bodies along the negative Z axis of the
 * station's UCS, and places the resulting curves in a new part with a unique name. While the tool
 * is active, yellow arrows are drawn at every distinct wire vertex. They are redrawn when the
 * curve selection or the UCS changes, and deleted on deactivate, after apply and before each
 * redraw. Focusing a selector switches the selection mode between curves and parts. Activate
 * subscribes to UCSChanged and Deactivate unsubscribes, so the two must stay paired.
 */
using System;
using System.Collections.Generic;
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
	public class CurveProject : ToolControlBase
	{
		public CurveProject()
		{
			this.InitializeComponent();
			base.Activate += this.CurveProject_Activate;
			base.Deactivate += this.CurveProject_Deactivate;
			this.curveMultiSelector.GotFocus += this.curveMultiSelector_GotFocus;
			this.targetMultiSelector.GotFocus += this.targetMultiSelector_GotFocus;
			this.curveMultiSelector.SelectedObjectsChanged += this.curveMultiSelector_SelectedObjectsChanged;
			this.targetMultiSelector.SelectedObjectsChanged += this.targetMultiSelector_SelectedObjectsChanged;
		}

		private void CurveProject_Activate(object sender, EventArgs e)
		{
			// Set before wires are added below, since a curve selection change draws preview
			// arrows into this collection.
			this._tempGfx = Station.ActiveStation.TemporaryGraphics;
			this.curveMultiSelector.AddTypeFilter<Wire>();
			this.targetMultiSelector.AddTypeFilter<Body>();
			foreach (Wire wire in CurveSupport.GetSelectedWires())
			{
				this.curveMultiSelector.SelectedObjects.Add(wire);
			}
			SelectionModeHelper.SetSelectionMode(SelectionModes.Curve);
			this.UpdateControlState();
			Station.ActiveStation.UCSChanged += this.ActiveStation_UCSChanged;
		}

		private void CurveProject_Deactivate(object sender, EventArgs e)
		{
			this.ClearTempGfx();
			Station.ActiveStation.UCSChanged -= this.ActiveStation_UCSChanged;
		}

		private void ActiveStation_UCSChanged(object sender, EventArgs e)
		{
			this.UpdateProjectionPreview();
		}

		private void targetMultiSelector_SelectedObjectsChanged(object sender, EventArgs e)
		{
			this.UpdateControlState();
		}

		private void curveMultiSelector_SelectedObjectsChanged(object sender, EventArgs e)
		{
			this.UpdateProjectionPreview();
			this.UpdateControlState();
		}

		private void targetMultiSelector_GotFocus(object sender, EventArgs e)
		{
			SelectionModeHelper.SetSelectionMode(SelectionModes.Part);
		}

		private void curveMultiSelector_GotFocus(object sender, EventArgs e)
		{
			SelectionModeHelper.SetSelectionMode(SelectionModes.Curve);
		}

		private void UpdateControlState()
		{
			// Apply is enabled as soon as any curve is selected; target bodies are not checked
			// here.
			base.EnableApplyButton(this.curveMultiSelector.SelectedObjects.Count > 0);
		}

		private void CurveProject_Apply(object sender, EventArgs e)
		{
			Station activeStation = Station.ActiveStation;
			// The projection direction is the negated Z axis of the UCS matrix.
			Vector3 zdirection = -activeStation.UCS.Matrix.GetAxisVector(Axis.AxisZ);
			Wire[] wires = this.curveMultiSelector.SelectedObjects.OfType<Wire>().ToArray();
			Body[] bodies = this.targetMultiSelector.SelectedObjects.OfType<Body>().ToArray();
			Body[] projected = Body.ProjectCurve(wires, bodies, zdirection);
			// A null result ends silently, while an empty result logs a warning that there was no
			// intersection.
			if (projected == null)
			{
				return;
			}
			if (projected.Length == 0)
			{
				Logger.AddMessage(new LogMessage(ModelingToolResource.ProjectNoIntersection, LogMessageSeverity.Warning));
				return;
			}
			Part part = new Part();
			foreach (Body body in projected)
			{
				part.Bodies.Add(body);
			}
			string uniqueName = NamingManager.GetUniqueNameFromBaseName(NamingManager.GetDefaultNameForType(typeof(Part)), typeof(Part), activeStation);
			part.Name = uniqueName;
			activeStation.GraphicComponents.Add(part);
			Logger.AddMessage(new LogMessage(string.Format(ModelingToolResource.CurveIsProjected, uniqueName), LogMessageSeverity.Information));
			// Clearing both selectors and the arrows resets the tool for the next projection.
			this.curveMultiSelector.Clear();
			this.targetMultiSelector.Clear();
			this.ClearTempGfx();
		}

		/// <summary>
		/// Removes the old arrows and draws one per vertex. Distinct drops vertices listed twice,
		/// such as the shared end of two adjacent edges.
		/// </summary>
		private void UpdateProjectionPreview()
		{
			this.ClearTempGfx();
			IEnumerable<Vertex> vertices = (from w in this.curveMultiSelector.SelectedObjects.OfType<Wire>()
			from e in w.GetEdges()
			from v in new Vertex[]
			{
				e.StartVertex,
				e.EndVertex
			}
			select v).Distinct();
			Vector3 translation = -Station.ActiveStation.UCS.Matrix.GetAxisVector(Axis.AxisZ);
			// The current graphics frame size sets the arrow size and its length: with a frame
			// size of 50, the tail lies 500 units from the head along the negated UCS Z axis.
			double frameSize = (double)Options.GetValue("RobotStudio", "Graphics.FrameSize.Current");
			foreach (Vertex vertex in vertices)
			{
				Matrix4 matrix = vertex.Body.Transform.GlobalMatrix;
				// The arrow head sits at the vertex's global position.
				Vector3 head = matrix.MultiplyPoint(vertex.Position);
				Vector3 tail = head + translation * frameSize * 10.0;
				this._projectionPreview.Add(this._tempGfx.DrawArrow(tail, head, frameSize, 2.0, System.Drawing.Color.Yellow));
			}
		}

		/// <summary>
		/// Deletes each arrow and empties the list, so no stale graphics remain tracked.
		/// </summary>
		private void ClearTempGfx()
		{
			foreach (TemporaryGraphic arrow in this._projectionPreview)
			{
				arrow.Delete();
			}
			this._projectionPreview.Clear();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(CurveProject));
			this.curveMultiSelector = new ABBInternal.GUISupport.MultiObjectSelectionControl();
			this.targetMultiSelector = new ABBInternal.GUISupport.MultiObjectSelectionControl();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			base.SuspendLayout();
			this.curveMultiSelector.FormattingEnabled = true;
			componentResourceManager.ApplyResources(this.curveMultiSelector, "curveMultiSelector");
			this.curveMultiSelector.Name = "curveMultiSelector";
			this.targetMultiSelector.FormattingEnabled = true;
			componentResourceManager.ApplyResources(this.targetMultiSelector, "targetMultiSelector");
			this.targetMultiSelector.Name = "targetMultiSelector";
			componentResourceManager.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			componentResourceManager.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			componentResourceManager.ApplyResources(this, "$this");
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(this.label2);
			base.Controls.Add(this.label1);
			base.Controls.Add(this.targetMultiSelector);
			base.Controls.Add(this.curveMultiSelector);
			base.Name = "CurveProject";
			base.ShowApplyButton = true;
			base.ShowClearButton = true;
			base.ShowCloseButton = true;
			base.Apply += this.CurveProject_Apply;
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		/// <summary>
		/// Assigned in CurveProject_Activate.
		/// </summary>
		private TemporaryGraphicCollection _tempGfx;

		/// <summary>
		/// Holds every preview arrow currently drawn; only ClearTempGfx empties it.
		/// </summary>
		private List<TemporaryGraphic> _projectionPreview = new List<TemporaryGraphic>();

		private MultiObjectSelectionControl curveMultiSelector;

		private MultiObjectSelectionControl targetMultiSelector;

		private System.Windows.Forms.Label label1;

		private System.Windows.Forms.Label label2;

		private System.ComponentModel.IContainer components;
	}
}
