/*
 * Builds a tool panel that adds a straight line part to the active station from a start and an end
 * point. The two point inputs and the reference combo box share one coordinate-system selector,
 * which offers World and UCS and starts on World. On Apply the points are checked first. Then,
 * inside one undo step, the line is built from the offset between the points, placed with the
 * chosen frame's matrix, named, logged and selected.
 */
using System;

namespace RobotStudio.UI.Modeling {
    public class Create2DLineTool : ABB.Robotics.RobotStudio.Stations.Forms.ToolControlBase {
        private ABB.Robotics.RobotStudio.Stations.Forms.PositionControl positionControl1;
        private ABB.Robotics.RobotStudio.Stations.Forms.PositionControl positionControl2;
        /// <summary>
        /// Shared by both position controls and the combo box, so one choice of frame governs both
        /// points.
        /// </summary>
        private ABB.Robotics.RobotStudio.Stations.Forms.RefCoordSys refCoordSys;
        private ABB.Robotics.RobotStudio.Stations.Forms.WorldRefCoordSys worldRefCoordSys1;
        private ABB.Robotics.RobotStudio.Stations.Forms.UcsRefCoordSys ucsRefCoordSys1;
        private ABB.Robotics.RobotStudio.Stations.Forms.ReferenceComboBox referenceComboBox1;
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBox;

        public Create2DLineTool() {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Create2DLineTool));
            this.positionControl1 = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
            this.refCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.RefCoordSys();
            this.worldRefCoordSys1 = new ABB.Robotics.RobotStudio.Stations.Forms.WorldRefCoordSys("World");
            this.ucsRefCoordSys1 = new ABB.Robotics.RobotStudio.Stations.Forms.UcsRefCoordSys("UCS");
            this.positionControl2 = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
            this.referenceComboBox1 = new ABB.Robotics.RobotStudio.Stations.Forms.ReferenceComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox).BeginInit();
            this.SuspendLayout();
            // 
            // positionControl1
            // 
            resources.ApplyResources(this.positionControl1, "positionControl1");
            this.positionControl1.ErrorProviderControl = null;
            this.positionControl1.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.positionControl1.Name = "positionControl1";
            this.positionControl1.NumTextBoxes = 3;
            this.positionControl1.ReadOnly = false;
            this.positionControl1.RefCoordSys = this.refCoordSys;
            this.positionControl1.ShowLabel = true;
            this.positionControl1.VerticalLayout = false;
            // 
            // refCoordSys
            // 
            this.refCoordSys.Current = this.worldRefCoordSys1;
            this.refCoordSys.Items.Add(this.worldRefCoordSys1);
            this.refCoordSys.Items.Add(this.ucsRefCoordSys1);
            // 
            // worldRefCoordSys1
            // 
            resources.ApplyResources(this.worldRefCoordSys1, "worldRefCoordSys1");
            // 
            // ucsRefCoordSys1
            // 
            resources.ApplyResources(this.ucsRefCoordSys1, "ucsRefCoordSys1");
            // 
            // positionControl2
            // 
            resources.ApplyResources(this.positionControl2, "positionControl2");
            this.positionControl2.ErrorProviderControl = null;
            this.positionControl2.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.positionControl2.Name = "positionControl2";
            this.positionControl2.NumTextBoxes = 3;
            this.positionControl2.ReadOnly = false;
            this.positionControl2.RefCoordSys = this.refCoordSys;
            this.positionControl2.ShowLabel = true;
            this.positionControl2.VerticalLayout = false;
            // 
            // referenceComboBox1
            // 
            resources.ApplyResources(this.referenceComboBox1, "referenceComboBox1");
            this.referenceComboBox1.GraphicalFrameSize = 0.25;
            this.referenceComboBox1.GraphicalFrameWidth = 5;
            this.referenceComboBox1.Name = "referenceComboBox1";
            this.referenceComboBox1.RefCoordSys = this.refCoordSys;
            this.referenceComboBox1.ShowGraphicalFrame = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // pictureBox
            // 
            this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // Create2DLineTool
            // 
            this.AppendSelectionNameToCaption = false;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.referenceComboBox1);
            this.Controls.Add(this.positionControl2);
            this.Controls.Add(this.positionControl1);
            this.Name = "Create2DLineTool";
            this.ShowClearButton = true;
            this.ShowCloseButton = true;
            this.ShowCreateButton = true;
            this.Apply += new EventHandler(this.Create2DLineTool_Apply);
            ((System.ComponentModel.ISupportInitialize)this.pictureBox).EndInit();
            this.ResumeLayout(false);
        }

        private void Create2DLineTool_Apply(object sender, EventArgs e) {
            if (userInputIsOK()) {
                ABB.Robotics.RobotStudio.Project.UndoContext.BeginUndoStep();
                try {
                    ABB.Robotics.Math.Vector3 StartPoint = positionControl1.Value;
                    ABB.Robotics.Math.Vector3 EndPoint = positionControl2.Value;

                    // Combines the current frame's global matrix with a matrix built from
                    // StartPoint, so the body's transform carries both the frame and the start
                    // point.
                    ABB.Robotics.Math.Matrix4 LineMatrix = refCoordSys.Current.Transform.GlobalMatrix * new ABB.Robotics.Math.Matrix4(StartPoint);
                    ABB.Robotics.RobotStudio.Stations.Station LineActiveStation = ABB.Robotics.RobotStudio.Stations.Station.ActiveStation;
                    ABB.Robotics.RobotStudio.Stations.Part LinePart = new ABB.Robotics.RobotStudio.Stations.Part();

                    ABB.Robotics.RobotStudio.Stations.Body LineBody = ABB.Robotics.RobotStudio.Stations.Body.CreateLine(new ABB.Robotics.Math.Vector3(0, 0, 0), EndPoint - StartPoint);
                    LinePart.Bodies.Add(LineBody);
                    LineActiveStation.GraphicComponents.Add(LinePart);
                    LineBody.Transform.Matrix = LineMatrix;

                    // Takes the base name followed by the smallest number not yet used among the
                    // station's names, such as Part_1.
                    string LineUniqueName = ABBInternal.StationLogic.NamingManager.GetUniqueNameForType(typeof(ABB.Robotics.RobotStudio.Stations.Part), LineActiveStation);
                    LinePart.Name = LineUniqueName;

                    ABB.Robotics.RobotStudio.Logger.AddMessage(new ABB.Robotics.RobotStudio.LogMessage(String.Format(ModelingToolResource.CURVE_CREATED, LineUniqueName), ABB.Robotics.RobotStudio.LogMessageSeverity.Information));

                    ABB.Robotics.RobotStudio.Selection.SelectedObjects.Clear();
                    ABB.Robotics.RobotStudio.Selection.SelectedObjects.Add(LinePart, ABB.Robotics.RobotStudio.SelectionReason.Main);
                } finally {
                    // Runs in finally so the undo step closes even when creating the line throws.
                    ABB.Robotics.RobotStudio.Project.UndoContext.EndUndoStep();
                }
            }
        }

        private bool userInputIsOK() {
            if (!ValidateToolControl()) {
                System.Windows.Forms.MessageBox.Show(ModelingToolResource.CREATE_2D_LINE_TOOL_INVALID_POINTS);
                positionControl1.Focus();
                return false;
            }
            return true;
        }

        protected override bool ValidateToolControl() {
            ABB.Robotics.Math.Vector3 StartPoint = positionControl1.Value;
            ABB.Robotics.Math.Vector3 EndPoint = positionControl2.Value;
            // Equal points are rejected, and so are points exactly 1e-05 apart, such as (0,0,0)
            // and (0,0,1e-05).
            return (StartPoint - EndPoint).Length() > 1e-05;
        }
    }
}
