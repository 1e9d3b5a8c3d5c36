/*
 * Extends one selected wire at its start, its end or both by straight segments that follow the
 * curve's tangent at that vertex. While lengths are edited, yellow preview lines are drawn in the
 * station's temporary graphics, and a marker shows the vertex whose length box has focus. Every
 * value change discards the previous preview and redraws it through UpdatePreview, which computes
 * points in the wire body's local space with GetExtendedPoint and maps them into global space.
 * Apply builds the segments as line bodies in the wire's part and joins them with the wire. The
 * three preview fields own their graphics, which ClearPreview deletes on deactivate and after
 * apply.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;

namespace RobotStudio.UI.Modeling
{
	public class CurveExtend : ToolControlBase
	{
		public CurveExtend()
		{
			this.InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Only Wire objects can be picked in the selector.
			this.curveSelector.AddValidType(typeof(Wire));
			// Preselects a wire from the current selection when there is one; otherwise the tool
			// starts empty with the length boxes disabled.
			this._wire = CurveSupport.GetSelectedWire();
			if (this._wire != null)
			{
				this.curveSelector.SelectedObject = this._wire;
			}
			ABBInternal.StationLogic.SelectionModeHelper.SetSelectionMode(SelectionModes.Curve);
			this.curveSelector.Focus();
			this.UpdateControlState();
			// This is subscribed after the preselection above, so that assignment cannot reach the
			// handler; _wire was already set directly.
			this.curveSelector.SelectedObjectChanged += this.curveSelector_SelectedObjectChanged;
			this.numericStartLength.InnerTextBox.GotFocus += this.numericStartLength_GotFocus;
			this.numericStartLength.InnerTextBox.LostFocus += this.numericStartLength_LostFocus;
			this.numericEndLength.InnerTextBox.GotFocus += this.numericEndLength_GotFocus;
			this.numericEndLength.InnerTextBox.LostFocus += this.numericEndLength_LostFocus;
			this.numericStartLength.ValueChanged += this.numericStartLength_ValueChanged;
			this.numericEndLength.ValueChanged += this.numericEndLength_ValueChanged;
			// The focus handlers and UpdatePreview draw into this collection.
			this._tempGfx = Station.ActiveStation.TemporaryGraphics;
			base.Deactivate += this.CurveExtend_Deactivate;
		}

		private void CurveExtend_Deactivate(object sender, EventArgs e)
		{
			this.ClearPreview();
		}

		/// <summary>
		/// Deletes each preview graphic that exists and nulls all three fields, so a later call
		/// does not delete the same graphic twice.
		/// </summary>
		private void ClearPreview()
		{
			if (this._startLinePreview != null)
			{
				this._startLinePreview.Delete();
			}
			if (this._endLinePreview != null)
			{
				this._endLinePreview.Delete();
			}
			if (this._vertexIndicator != null)
			{
				this._vertexIndicator.Delete();
			}
			this._startLinePreview = null;
			this._endLinePreview = null;
			this._vertexIndicator = null;
		}

		private void curveSelector_SelectedObjectChanged(object sender, EventArgs e)
		{
			this._wire = (this.curveSelector.SelectedObject as Wire);
			this.UpdateControlState();
		}

		private void UpdateControlState()
		{
			bool hasWire = this._wire != null;
			this.numericStartLength.Enabled = hasWire;
			this.numericEndLength.Enabled = hasWire;
		}

		protected override bool ValidateToolControl()
		{
			// Needs a wire and at least one positive length: start 0 and end 5 is valid, but both
			// 0 is not.
			return this._wire != null && (this.numericStartLength.Value > 0.0 || this.numericEndLength.Value > 0.0);
		}

		private void numericStartLength_LostFocus(object sender, EventArgs e)
		{
			if (this._vertexIndicator != null)
			{
				this._vertexIndicator.Delete();
				this._vertexIndicator = null;
			}
		}

		private void numericStartLength_GotFocus(object sender, EventArgs e)
		{
			// The vertex position is in body-local coordinates, so it is mapped through the body's
			// global matrix before drawing. This relies on _wire being set, and the box is enabled
			// only while a wire is selected.
			Vector3 position = this._wire.Body.Transform.GlobalMatrix.MultiplyPoint(this._wire.StartVertex.Position);
			if (this._vertexIndicator != null)
			{
				// Both length boxes share this one marker, so the old marker is removed before
				// drawing the new one.
				this._vertexIndicator.Delete();
			}
			this._vertexIndicator = this._tempGfx.DrawMarker(position, 20.0, 4.0, true, System.Drawing.Color.Yellow);
		}

		private void numericEndLength_LostFocus(object sender, EventArgs e)
		{
			if (this._vertexIndicator != null)
			{
				this._vertexIndicator.Delete();
				this._vertexIndicator = null;
			}
		}

		private void numericEndLength_GotFocus(object sender, EventArgs e)
		{
			Vector3 position = this._wire.Body.Transform.GlobalMatrix.MultiplyPoint(this._wire.EndVertex.Position);
			if (this._vertexIndicator != null)
			{
				this._vertexIndicator.Delete();
			}
			this._vertexIndicator = this._tempGfx.DrawMarker(position, 20.0, 4.0, true, System.Drawing.Color.Yellow);
		}

		private void numericStartLength_ValueChanged(object sender, EventArgs e)
		{
			this.UpdateControlState();
			this.UpdatePreview();
		}

		private void numericEndLength_ValueChanged(object sender, EventArgs e)
		{
			this.UpdateControlState();
			this.UpdatePreview();
		}

		/// <summary>
		/// Both lines are always discarded first, and only the sides with a positive length are
		/// drawn again, so setting a length back to 0 removes that line.
		/// </summary>
		private void UpdatePreview()
		{
			if (this._startLinePreview != null)
			{
				this._startLinePreview.Delete();
			}
			if (this._endLinePreview != null)
			{
				this._endLinePreview.Delete();
			}
			this._startLinePreview = null;
			this._endLinePreview = null;
			if (this.numericStartLength.Value > 0.0)
			{
				Vector3 vertexPoint = this._wire.Body.Transform.GlobalMatrix.MultiplyPoint(this._wire.StartVertex.Position);
				// The extended point is computed in local space and then transformed, so it lines
				// up with the global vertex point from the line above.
				Vector3 extendedPoint = this._wire.Body.Transform.GlobalMatrix.MultiplyPoint(this.GetExtendedPoint(this._wire.StartVertex, this.numericStartLength.Value));
				this._startLinePreview = this._tempGfx.DrawLine(vertexPoint, extendedPoint, 2.0, System.Drawing.Color.Yellow);
			}
			if (this.numericEndLength.Value > 0.0)
			{
				Vector3 vertexPoint = this._wire.Body.Transform.GlobalMatrix.MultiplyPoint(this._wire.EndVertex.Position);
				Vector3 extendedPoint = this._wire.Body.Transform.GlobalMatrix.MultiplyPoint(this.GetExtendedPoint(this._wire.EndVertex, this.numericEndLength.Value));
				this._endLinePreview = this._tempGfx.DrawLine(vertexPoint, extendedPoint, 2.0, System.Drawing.Color.Yellow);
			}
		}

		/// <summary>
		/// The new segments are built in the wire's local coordinates and get the wire body's local
		/// Transform.Matrix, so they sit in the same frame as the wire inside the same part.
		/// </summary>
		private void CurveExtend_Apply(object sender, EventArgs e)
		{
			Part part = (Part)this._wire.Body.Parent;
			Matrix4 matrix = this._wire.Body.Transform.Matrix;
			List<Wire> wires = new List<Wire>();
			if (this.numericStartLength.Value > 0.0)
			{
				// The segment runs from the extended point to the start vertex, so it ends where
				// the wire begins. The list order is start segment, wire, end segment.
				Body body = Body.CreateLine(this.GetExtendedPoint(this._wire.StartVertex, this.numericStartLength.Value), this._wire.StartVertex.Position);
				part.Bodies.Add(body);
				body.Transform.Matrix = matrix;
				wires.Add(body.Wires[0]);
			}
			wires.Add(this._wire);
			if (this.numericEndLength.Value > 0.0)
			{
				Vector3 position = this.GetExtendedPoint(this._wire.EndVertex, this.numericEndLength.Value);
				Body body = Body.CreateLine(this._wire.EndVertex.Position, position);
				part.Bodies.Add(body);
				body.Transform.Matrix = matrix;
				wires.Add(body.Wires[0]);
			}
			Body[] joined = Body.JoinCurves(wires.ToArray());
			// Only a single joined body is accepted. Otherwise the segment bodies already added
			// above stay in the part as separate bodies next to the original wire.
			if (joined != null && joined.Length == 1)
			{
				CurveSupport.DeleteWireBodies(wires, false);
				part.Bodies.Add(joined[0]);
				joined[0].Transform.Matrix = matrix;
			}
			this.ClearPreview();
			// Resets the selection so that another wire must be picked before the next apply.
			this.curveSelector.SelectedObject = null;
			Logger.AddMessage(string.Format(ModelingToolResource.CurveIsExtended, part.Name));
		}

		/// <summary>
		/// Takes the first edge at the vertex and its normalized tangent there, and flips it when
		/// the vertex is that edge's start. For an edge from (0,0,0) to (10,0,0) with tangent
		/// (1,0,0), a length of 5 gives (15,0,0) at the end and (-5,0,0) at the start. The result
		/// is in the vertex's local coordinates.
		/// </summary>
		private Vector3 GetExtendedPoint(Vertex vertex, double length)
		{
			Edge edge = vertex.GetEdges()[0];
			Vector3 vector = edge.GetTangent(vertex.Position);
			vector.Normalize();
			if (vertex == edge.StartVertex)
			{
				vector = -vector;
			}
			return vertex.Position + vector * length;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Both length boxes accept values from 0 to 1e9 and start at 0. The Apply event is
		/// connected here.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(CurveExtend));
			this.curveSelector = new ABB.Robotics.RobotStudio.Stations.Forms.ObjectSelectionControl();
			this.numericStartLength = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
			this.numericEndLength = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.curveSelector, "curveSelector");
			this.curveSelector.AutoSelectNextControl = true;
			this.curveSelector.Filter = null;
			this.curveSelector.InitialText = "";
			this.curveSelector.Name = "curveSelector";
			this.curveSelector.ReadOnly = false;
			this.curveSelector.SelectedObject = null;
			this.numericStartLength.ErrorProviderControl = null;
			componentResourceManager.ApplyResources(this.numericStartLength, "numericStartLength");
			this.numericStartLength.MaxValue = 1000000000.0;
			this.numericStartLength.MinValue = 0.0;
			this.numericStartLength.Name = "numericStartLength";
			this.numericStartLength.Quantity = BuiltinQuantity.Length;
			this.numericStartLength.ReadOnly = false;
			this.numericStartLength.ShowLabel = true;
			this.numericStartLength.StepSize = 1.0;
			this.numericStartLength.UserEdited = false;
			this.numericStartLength.Value = 0.0;
			this.numericEndLength.ErrorProviderControl = null;
			componentResourceManager.ApplyResources(this.numericEndLength, "numericEndLength");
			this.numericEndLength.MaxValue = 1000000000.0;
			this.numericEndLength.MinValue = 0.0;
			this.numericEndLength.Name = "numericEndLength";
			this.numericEndLength.Quantity = BuiltinQuantity.Length;
			this.numericEndLength.ReadOnly = false;
			this.numericEndLength.ShowLabel = true;
			this.numericEndLength.StepSize = 1.0;
			this.numericEndLength.UserEdited = false;
			this.numericEndLength.Value = 0.0;
			componentResourceManager.ApplyResources(this, "$this");
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(this.numericEndLength);
			base.Controls.Add(this.numericStartLength);
			base.Controls.Add(this.curveSelector);
			base.Name = "CurveExtend";
			base.ShowApplyButton = true;
			base.ShowClearButton = true;
			base.ShowCloseButton = true;
			base.Apply += this.CurveExtend_Apply;
			base.ResumeLayout(false);
		}

		private TemporaryGraphicCollection _tempGfx;

		/// <summary>
		/// A single marker for whichever length box has focus; it is null when none is shown.
		/// </summary>
		private TemporaryGraphic _vertexIndicator;

		/// <summary>
		/// This and _endLinePreview are null whenever that side has no preview.
		/// </summary>
		private TemporaryGraphic _startLinePreview;

		private TemporaryGraphic _endLinePreview;

		/// <summary>
		/// Null when no wire is selected. It gates ValidateToolControl and the enabled state of the
		/// length boxes.
		/// </summary>
		private Wire _wire;

		private IContainer components;

		private ObjectSelectionControl curveSelector;

		private NumericTextBox numericStartLength;

		private NumericTextBox numericEndLength;
	}
}
