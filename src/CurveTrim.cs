/*
 * Trims a wire using the section found under the user's click in the graphics view. While the tool
 * is active, each pick on a wire stores that wire, shows its name, maps the pick into the body's
 * frame to find the section there, and marks the section's start and end with yellow markers.
 * Apply passes wire and section to Body.TrimCurve, puts the resulting bodies into the same part
 * with the old local matrix, deletes the original body and clears the state and markers. Activate
 * and Deactivate hook and unhook the pick handler as a pair.
 */
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABBInternal.StationLogic;
using System;
using System.ComponentModel;
using System.Drawing;

namespace RobotStudio.UI.Modeling
{
    public class CurveTrim : ToolControlBase
    {
        private Wire _wire;
        /// <summary>
        /// Section under the last pick, in body coordinates; passed unchanged to TrimCurve.
        /// </summary>
        private CurveSection _section;

        /// <summary>
        /// Markers at the section ends; null whenever none are shown.
        /// </summary>
        private TemporaryGraphic _startMarker, _endMarker;
        /// <summary>
        /// Station's temporary graphics, cached on each Activate and used to draw the markers.
        /// </summary>
        private TemporaryGraphicCollection _tempGfx;

        public CurveTrim()
        {
            InitializeComponent();
            // Picks are handled only between Activate and Deactivate, and leaving the tool also
            // removes the markers.
            Deactivate += CurveTrim_Deactivate;
            Activate += CurveTrim_Activate;
        }

        void CurveTrim_Deactivate(object sender, EventArgs e)
        {
            GraphicPicker.GraphicPick -= GraphicPicker_GraphicPick;
            ClearTempGfx();
        }

        void CurveTrim_Activate(object sender, EventArgs e)
        {
            SelectionModeHelper.SetSelectionMode(SelectionModes.Local);
            GraphicPicker.GraphicPick += GraphicPicker_GraphicPick;
            _tempGfx = Station.ActiveStation.TemporaryGraphics;
        }

        void GraphicPicker_GraphicPick(object sender, GraphicPickEventArgs e)
        {
            // Get the picked wire
            var wire = e.PickedObject as Wire;
            // Picks on anything but a wire are ignored, leaving the previous wire, section and
            // markers as they were.
            if (wire != null)
            {
                _wire = wire;
                textBoxWire.Text = _wire.ToString();

                // Check if there is a section defined at the picked position
                var matInv = _wire.Body.Transform.GlobalMatrix.InverseRigid();
                // The pick is moved into the body's frame before asking the wire which section
                // contains it.
                _section = wire.GetSection(matInv.MultiplyPoint(e.PickedPosition));
                UpdateControlState();

                // Present feedback
                ClearTempGfx();
                // The section ends are in body coordinates, so they are mapped back to world with
                // the global matrix before the markers are drawn.
                var mat = _wire.Body.Transform.GlobalMatrix;
                _startMarker = _tempGfx.DrawMarker(mat.MultiplyPoint(_section.SectionStart), 20, 4, true, Color.Yellow);
                _endMarker = _tempGfx.DrawMarker(mat.MultiplyPoint(_section.SectionEnd), 20, 4, true, Color.Yellow);
            }
        }

        private void ClearTempGfx()
        {
            if (_startMarker != null)
                _startMarker.Delete();

            if (_endMarker != null)
                _endMarker.Delete();

            // Nulling the fields keeps a second clear from deleting the same markers again.
            _startMarker = _endMarker = null;
        }

        private void UpdateControlState()
        {
            // Apply is enabled once a wire has been picked.
            var enable = _wire != null;
            EnableApplyButton(enable);
        }

        private void CurveTrim_Apply(object sender, EventArgs e)
        {
            var newBodies = Body.TrimCurve(_wire, _section);
            // On failure a warning is logged and the wire, section and markers are kept.
            if (newBodies == null || newBodies.Length == 0)
            {
                Logger.AddMessage(new LogMessage(ModelingToolResource.FailedModifyCurve, LogMessageSeverity.Warning));
                return;
            }

            // Replacement bodies go into the same part as the original wire body before it is
            // removed, with its local matrix, so they stay where the wire was.
            var part = (Part) _wire.Body.Parent;
            var mat = _wire.Body.Transform.Matrix;
            foreach (Body newBody in newBodies)
            {
                part.Bodies.Add(newBody);
                newBody.Transform.Matrix = mat;
            }

            // False keeps the part even if it ends up empty.
            CurveSupport.DeleteWireBodies(new[] {_wire}, false);
            ClearTempGfx();

            // Resetting means a new pick is needed before Apply is enabled again.
            _wire = null;
            textBoxWire.Text = "";
            UpdateControlState();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxWire;
        private System.Windows.Forms.Label label2;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CurveTrim));
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxWire = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // textBoxWire
            // 
            resources.ApplyResources(this.textBoxWire, "textBoxWire");
            this.textBoxWire.Name = "textBoxWire";
            this.textBoxWire.ReadOnly = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // CurveTrim
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxWire);
            this.Controls.Add(this.label1);
            this.Name = "CurveTrim";
            this.ShowApplyButton = true;
            this.ShowClearButton = true;
            this.ShowCloseButton = true;
            this.Apply += new System.EventHandler(this.CurveTrim_Apply);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion Component Designer generated code
    }
}
