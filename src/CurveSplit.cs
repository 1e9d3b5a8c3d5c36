/*
 * Splits a single wire into new bodies at a position the user enters. If the wire was chosen by
 * clicking in the graphics view, the position is pre-filled from that click: ObjectAdded records
 * whether the last selection came from the graphics view, GraphicPick keeps the picked position,
 * and the selector's change handler combines the two. Apply converts the point into the body's
 * frame, calls Body.SplitCurve, adds the results to the same part with the old local matrix and
 * deletes the original wire body. The two handlers hooked in OnLoad are unhooked in Dispose.
 */
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABBInternal.StationLogic;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace RobotStudio.UI.Modeling
{
    public class CurveSplit : ToolControlBase
    {
        /// <summary>
        /// Wire to split; null until one is chosen, and Apply stays disabled while it is null.
        /// </summary>
        private Wire _wire;

        // Gfx picking
        private bool _gfxPick = false;
        /// <summary>
        /// Last graphics pick; it is copied into the position control, whose value Apply treats as
        /// global.
        /// </summary>
        private Vector3 _pickPos;

        #region Visual Designer

        private IContainer components;
        private ObjectSelectionControl curveSelector;
        private PositionControl positionSplitPoint;

        public CurveSplit()
        {
            InitializeComponent();
        }

        protected override async void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            curveSelector.AddValidType(typeof(Wire));

            _wire = CurveSupport.GetSelectedWire();
            if (_wire != null)
                curveSelector.SelectedObject = _wire;

            SelectionModeHelper.SetSelectionMode(SelectionModes.Local);
            UpdateControlState();

            Selection.SelectedObjects.ObjectAdded += SelectedObjects_ObjectAdded;
            GraphicPicker.GraphicPick += GraphicPicker_GraphicPick;

            if (_wire != null)
            {
                // Awaiting lets the rest of loading finish before focus is moved.
                await Task.Delay(50);
                positionSplitPoint.SetFocus(); // this doesn't work without the delay
            }
        }

        private void SelectedObjects_ObjectAdded(object sender, SelectionEventArgs e)
        {
            _gfxPick = e.Reason == SelectionReason.GraphicView;
        }

        private void GraphicPicker_GraphicPick(object sender, GraphicPickEventArgs e)
        {
            _pickPos = e.PickedPosition;
        }

        private void curveSelector_SelectedObjectChanged(object sender, EventArgs e)
        {
            _wire = curveSelector.SelectedObject as Wire;
            // Only graphics-view picks pre-fill the position; choosing a wire another way keeps
            // whatever position is already entered.
            if (_gfxPick && _wire != null)
                positionSplitPoint.Value = _pickPos;
            UpdateControlState();
        }

        private void UpdateControlState()
        {
            bool enabled = _wire != null;

            EnableApplyButton(enabled);
        }

        private void CurveSplit_Apply(object sender, EventArgs e)
        {
            // The local matrix is saved so the new bodies can take it after the original is
            // deleted.
            var mat = _wire.Body.Transform.Matrix;

            var matInv = _wire.Body.Transform.GlobalMatrix.Inverse();
            // The entered position is global; the inverse global matrix brings it into the body
            // frame that SplitCurve is given.
            var pos = matInv.MultiplyPoint(positionSplitPoint.Value);
            var newBodies = Body.SplitCurve(_wire, pos);
            // A null or empty result counts as failure: a warning is logged and the original wire
            // is left in place.
            if (newBodies == null || newBodies.Length == 0)
            {
                Logger.AddMessage(new LogMessage(ModelingToolResource.FailedModifyCurve, LogMessageSeverity.Warning));
                return;
            }

            var part = (Part) _wire.Body.Parent;
            foreach (Body newBody in newBodies)
            {
                part.Bodies.Add(newBody);
                newBody.Transform.Matrix = mat;
            }

            // False keeps the part even if it ends up empty; the body is removed only when all its
            // wires are in the given list.
            CurveSupport.DeleteWireBodies(new[] {_wire}, false);
            curveSelector.SelectedObject = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            if (disposing)
            {
                // Removes the handlers added in OnLoad so they stop firing after disposal.
                Selection.SelectedObjects.ObjectAdded -= SelectedObjects_ObjectAdded;
                GraphicPicker.GraphicPick -= GraphicPicker_GraphicPick;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CurveSplit));
            this.curveSelector = new ABB.Robotics.RobotStudio.Stations.Forms.ObjectSelectionControl();
            this.positionSplitPoint = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
            this.SuspendLayout();
            // 
            // curveSelector
            // 
            resources.ApplyResources(this.curveSelector, "curveSelector");
            this.curveSelector.AutoSelectNextControl = true;
            this.curveSelector.Filter = null;
            this.curveSelector.InitialText = "";
            this.curveSelector.Name = "curveSelector";
            this.curveSelector.ReadOnly = false;
            this.curveSelector.SelectedObject = null;
            this.curveSelector.SelectedObjectChanged += new System.EventHandler(this.curveSelector_SelectedObjectChanged);
            // 
            // positionSplitPoint
            // 
            resources.ApplyResources(this.positionSplitPoint, "positionSplitPoint");
            this.positionSplitPoint.ErrorProviderControl = null;
            this.positionSplitPoint.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Position;
            this.positionSplitPoint.Name = "positionSplitPoint";
            this.positionSplitPoint.NumTextBoxes = 3;
            this.positionSplitPoint.ReadOnly = false;
            this.positionSplitPoint.RefCoordSys = null;
            this.positionSplitPoint.ShowLabel = true;
            this.positionSplitPoint.VerticalLayout = false;
            // 
            // CurveSplit
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.positionSplitPoint);
            this.Controls.Add(this.curveSelector);
            this.Name = "CurveSplit";
            this.ShowApplyButton = true;
            this.ShowClearButton = true;
            this.ShowCloseButton = true;
            this.Apply += new System.EventHandler(this.CurveSplit_Apply);
            this.ResumeLayout(false);

        }

        #endregion Visual Designer
    }
}
