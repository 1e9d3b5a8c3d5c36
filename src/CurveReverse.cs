/*
 * Lets the user pick one or more wires and reverse their direction, while yellow arrows drawn
 * along each selected wire show which way it currently runs. On load the selector accepts only
 * wires and is seeded from the current selection through CurveSupport. Each change in the selector
 * re-evaluates the Apply button and rebuilds the arrows. Apply reverses every selected wire, logs
 * one message per wire, then redraws so the arrows show the new direction. Arrows live in _tmpGfx
 * and are deleted on every redraw and when the tool is deactivated.
 */
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABBInternal.GUISupport;
using ABBInternal.StationLogic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace RobotStudio.UI.Modeling
{
    public class CurveReverse : ToolControlBase
    {
        /// <summary>
        /// Arrows currently shown; owned by this control, so each redraw must empty it first or old
        /// arrows would pile up in the view.
        /// </summary>
        private List<TemporaryGraphic> _tmpGfx = new List<TemporaryGraphic>();
        private IContainer components;
        private MultiObjectSelectionControl curveMultiSelector;

        public CurveReverse()
        {
            InitializeComponent();

            curveMultiSelector.SelectedObjectsChanged += curveMultiSelector_SelectedObjectsChanged;
            // Removing the arrows on deactivation keeps them from lingering in the graphics view
            // once another tool takes over.
            Deactivate += CurveReverse_Deactivate;
        }

        void CurveReverse_Deactivate(object sender, EventArgs e)
        {
            ClearTempGfx();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            curveMultiSelector.AddTypeFilter<Wire>();

            foreach (Wire wire in CurveSupport.GetSelectedWires())
                curveMultiSelector.SelectedObjects.Add(wire);

            SelectionModeHelper.SetSelectionMode(SelectionModes.Local);

            UpdateControlState();
            curveMultiSelector.Focus();
        }

        private void curveMultiSelector_SelectedObjectsChanged(object sender, EventArgs e)
        {
            UpdateControlState();
            UpdateTempGfx();
        }

        private void UpdateControlState()
        {
            // Apply is allowed only while at least one wire is selected.
            EnableApplyButton(curveMultiSelector.SelectedObjects.Count > 0);
        }

        void ClearTempGfx()
        {
            foreach (TemporaryGraphic gfx in _tmpGfx)
                gfx.Delete();
            // Delete removes each arrow from the station; Clear then drops the references so the
            // next redraw starts from an empty list.
            _tmpGfx.Clear();
        }

        private void UpdateTempGfx()
        {
            ClearTempGfx();

            foreach (Wire wire in curveMultiSelector.SelectedObjects)
            {
                var matBody = wire.Body.Transform.GlobalMatrix;

                var first = true;
                // Every coedge gets arrows at its midpoint and end, and only the first coedge of
                // an open wire also gets one at its start; an open wire with 2 coedges gets 1+2+2
                // = 5 arrows, a closed one 4.
                foreach (Coedge coedge in wire.Coedges)
                {
                    // Skip start for closed curves because it overlaps with end of the last edge
                    if (first && !wire.Closed)
                    {
                        var point = coedge.StartVertex.Position;
                        var tangent = coedge.Edge.GetTangent(point);
                        // A reversed coedge runs against its edge, so the edge tangent is negated
                        // to show the wire's own direction.
                        DrawArrow(point, coedge.Reversed ? -tangent : tangent, matBody);
                    }
                    first = false;

                    var midPoint = coedge.Edge.MidPoint;
                    var midTangent = coedge.Edge.GetTangent(midPoint);
                    DrawArrow(midPoint, coedge.Reversed ? -midTangent : midTangent, matBody);

                    var endPoint = coedge.EndVertex.Position;
                    var endTangent = coedge.Edge.GetTangent(endPoint);
                    DrawArrow(endPoint, coedge.Reversed ? -endTangent : endTangent, matBody);
                }
            }
        }

        private void DrawArrow(Vector3 point, Vector3 tangent, Matrix4 matBody)
        {
            // The arrow is built at the origin and only afterwards placed by its matrix.
            TemporaryGraphic gfx = Station.ActiveStation.TemporaryGraphics.
                DrawArrow(Vector3.ZeroVector, -tangent * 0.001, 0.015, 0.0001, Color.Yellow);

            // Point and tangent are in the body's frame, so the position is mapped to world with
            // the body's global matrix and the arrow takes the body's rotation as well.
            gfx.Matrix = new Matrix4(matBody.MultiplyPoint(point), matBody.EulerZYX);
            gfx.FixedSize = true;
            _tmpGfx.Add(gfx);
        }

        private void CurveReverse_Apply(object sender, EventArgs e)
        {
            foreach (Wire wire in curveMultiSelector.SelectedObjects)
            {
                wire.ReverseDirection();
                Logger.AddMessage(string.Format(ModelingToolResource.CurveIsReversed, wire.Body.Parent.Name));
            }

            // Redrawing after the reversal makes the arrows point the new way.
            UpdateTempGfx();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CurveReverse));
            this.curveMultiSelector = new ABBInternal.GUISupport.MultiObjectSelectionControl();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // curveMultiSelector
            // 
            resources.ApplyResources(this.curveMultiSelector, "curveMultiSelector");
            this.curveMultiSelector.FormattingEnabled = true;
            this.curveMultiSelector.Name = "curveMultiSelector";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // CurveReverse
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.curveMultiSelector);
            this.Name = "CurveReverse";
            this.ShowApplyButton = true;
            this.ShowClearButton = true;
            this.ShowCloseButton = true;
            this.Apply += new System.EventHandler(this.CurveReverse_Apply);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label1;
    }
}
