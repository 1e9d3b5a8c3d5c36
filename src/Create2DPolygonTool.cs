/*
 * Validation and creation share the same inputs. ValidateToolControl checks the vertex count and
 * that the centre and first vertex differ in the XY plane, and the Apply handler runs that check
 * again before building anything. CreatePolygon builds the polygon body around the origin from the
 * first vertex's offset. It then places the body with the chosen reference frame followed by a
 * move to the centre, all inside one undo step. The new part gets a unique name, is logged and
 * becomes the only selected object.
 */
using System;

namespace RobotStudio.UI.Modeling {
    /// <summary>
    /// This tool panel creates a regular polygon part from a centre, a first vertex and a vertex
    /// count, in the XY plane of the chosen reference.
    /// </summary>
    public class Create2DPolygonTool : ABB.Robotics.RobotStudio.Stations.Forms.ToolControlBase {
        private ABB.Robotics.RobotStudio.Stations.Forms.PositionControl positionControlCenterPoint;
        private ABB.Robotics.RobotStudio.Stations.Forms.PositionControl positionControlFirstVertexPoint;
        private ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox numericTextBoxVertices;
        private System.Windows.Forms.Label labelReference;
        private ABB.Robotics.RobotStudio.Stations.Forms.ReferenceComboBox referenceComboBox;
        /// <summary>
        /// Shared by both position controls and the reference combo box. Its Current item, World by
        /// default or UCS, decides the frame used in CreatePolygon.
        /// </summary>
        private ABB.Robotics.RobotStudio.Stations.Forms.RefCoordSys refCoordSys;
        private ABB.Robotics.RobotStudio.Stations.Forms.WorldRefCoordSys worldRefCoordSys;
        private ABB.Robotics.RobotStudio.Stations.Forms.UcsRefCoordSys ucsRefCoordSys;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBox;

        public Create2DPolygonTool() {
            InitializeComponent();
            // The box starts at 3, the smallest vertex count that validation accepts. The designer
            // value of 0 would fail.
            numericTextBoxVertices.Value = 3;
            numericTextBoxVertices.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.None;
            // The z field of the first vertex is disabled because the polygon lies in the XY plane
            // of the reference.
            positionControlFirstVertexPoint[2].Enabled = false;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override bool ValidateToolControl() {
            double num_vertices = numericTextBoxVertices.Value;
            // Only 3 to 50 vertices are accepted. The value is a double, so 3.7 passes here and is
            // truncated to 3 by the int cast in CreatePolygon.
            if (num_vertices < 3 || num_vertices > 50) {
                return false;
            }

            ABB.Robotics.Math.Vector3 center = positionControlCenterPoint.Value;
            ABB.Robotics.Math.Vector3 firstVertex = positionControlFirstVertexPoint.Value;

            // The polygon lies in the XY plane of the reference
            firstVertex.z = center.z = 0;

            // The centre and first vertex are compared only in the XY plane, so points that differ
            // only in z are rejected.
            if (center.AlmostEquals(firstVertex)) {
                return false;
            }
            return true;
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Create2DPolygonTool));
            this.positionControlCenterPoint = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
            this.refCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.RefCoordSys();
            this.worldRefCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.WorldRefCoordSys("World");
            this.ucsRefCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.UcsRefCoordSys("UCS");
            this.positionControlFirstVertexPoint = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
            this.numericTextBoxVertices = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.labelReference = new System.Windows.Forms.Label();
            this.referenceComboBox = new ABB.Robotics.RobotStudio.Stations.Forms.ReferenceComboBox();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox).BeginInit();
            this.SuspendLayout();
            // 
            // positionControlCenterPoint
            // 
            resources.ApplyResources(this.positionControlCenterPoint, "positionControlCenterPoint");
            this.positionControlCenterPoint.ErrorProviderControl = null;
            this.positionControlCenterPoint.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.positionControlCenterPoint.Name = "positionControlCenterPoint";
            this.positionControlCenterPoint.NumTextBoxes = 3;
            this.positionControlCenterPoint.ReadOnly = false;
            this.positionControlCenterPoint.RefCoordSys = this.refCoordSys;
            this.positionControlCenterPoint.ShowLabel = true;
            this.positionControlCenterPoint.VerticalLayout = false;
            // 
            // refCoordSys
            // 
            this.refCoordSys.Current = this.worldRefCoordSys;
            this.refCoordSys.Items.Add(this.worldRefCoordSys);
            this.refCoordSys.Items.Add(this.ucsRefCoordSys);
            // 
            // worldRefCoordSys
            // 
            resources.ApplyResources(this.worldRefCoordSys, "worldRefCoordSys");
            // 
            // ucsRefCoordSys
            // 
            resources.ApplyResources(this.ucsRefCoordSys, "ucsRefCoordSys");
            // 
            // positionControlFirstVertexPoint
            // 
            resources.ApplyResources(this.positionControlFirstVertexPoint, "positionControlFirstVertexPoint");
            this.positionControlFirstVertexPoint.ErrorProviderControl = null;
            this.positionControlFirstVertexPoint.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.positionControlFirstVertexPoint.Name = "positionControlFirstVertexPoint";
            this.positionControlFirstVertexPoint.NumTextBoxes = 3;
            this.positionControlFirstVertexPoint.ReadOnly = false;
            this.positionControlFirstVertexPoint.RefCoordSys = this.refCoordSys;
            this.positionControlFirstVertexPoint.ShowLabel = true;
            this.positionControlFirstVertexPoint.VerticalLayout = false;
            // 
            // numericTextBoxVertices
            // 
            resources.ApplyResources(this.numericTextBoxVertices, "numericTextBoxVertices");
            this.numericTextBoxVertices.ErrorProviderControl = null;
            this.numericTextBoxVertices.MaxValue = 1e+09;
            this.numericTextBoxVertices.MinValue = -1e+09;
            this.numericTextBoxVertices.Name = "numericTextBoxVertices";
            this.numericTextBoxVertices.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.None;
            this.numericTextBoxVertices.ReadOnly = false;
            this.numericTextBoxVertices.ShowLabel = true;
            this.numericTextBoxVertices.StepSize = 1;
            this.numericTextBoxVertices.UserEdited = false;
            this.numericTextBoxVertices.Value = 0;
            // 
            // labelReference
            // 
            resources.ApplyResources(this.labelReference, "labelReference");
            this.labelReference.Name = "labelReference";
            // 
            // referenceComboBox
            // 
            resources.ApplyResources(this.referenceComboBox, "referenceComboBox");
            this.referenceComboBox.GraphicalFrameSize = 0.25;
            this.referenceComboBox.GraphicalFrameWidth = 5;
            this.referenceComboBox.Name = "referenceComboBox";
            this.referenceComboBox.RefCoordSys = this.refCoordSys;
            this.referenceComboBox.ShowGraphicalFrame = true;
            // 
            // pictureBox
            // 
            this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // Create2DPolygonTool
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.labelReference);
            this.Controls.Add(this.referenceComboBox);
            this.Controls.Add(this.numericTextBoxVertices);
            this.Controls.Add(this.positionControlFirstVertexPoint);
            this.Controls.Add(this.positionControlCenterPoint);
            this.Name = "Create2DPolygonTool";
            this.ShowClearButton = true;
            this.ShowCloseButton = true;
            this.ShowCreateButton = true;
            this.Apply += new EventHandler(this.Create2DPolygonTool_Apply);
            ((System.ComponentModel.ISupportInitialize)this.pictureBox).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Unlike the line tool, invalid input here shows no message and creates nothing.
        /// </summary>
        private bool UserInputIsOK() {
            return ValidateToolControl();
        }

        private void CreatePolygon() {
            ABB.Robotics.Math.Vector3 center = positionControlCenterPoint.Value;
            ABB.Robotics.Math.Vector3 firstVertex = positionControlFirstVertexPoint.Value;
            int num_vertices = (int)numericTextBoxVertices.Value;
            // The first vertex's z box is disabled; the polygon lies at the centre's height.
            firstVertex.z = center.z;

            // Matrix operation
            ABB.Robotics.Math.Matrix4 polygonMatrix = refCoordSys.Current.Transform.GlobalMatrix * new ABB.Robotics.Math.Matrix4(center);
            ABB.Robotics.RobotStudio.Stations.Station station = ABB.Robotics.RobotStudio.Stations.Station.ActiveStation;
            ABB.Robotics.RobotStudio.Stations.Part part = new ABB.Robotics.RobotStudio.Stations.Part();

            //Body Object
            ABB.Robotics.RobotStudio.Stations.Body body = ABB.Robotics.RobotStudio.Stations.Body.CreatePolygon(new ABB.Robotics.Math.Vector3(0, 0, 0), firstVertex - center, num_vertices);
            part.Bodies.Add(body);

            //Polygon object added to the station
            station.GraphicComponents.Add(part);
            // The placement is set on the body rather than on the part, and only after the part
            // has joined the station.
            body.Transform.Matrix = polygonMatrix;

            //Unique name
            string polygonName = ABBInternal.StationLogic.NamingManager.GetUniqueNameForType(typeof(ABB.Robotics.RobotStudio.Stations.Part), station);
            part.Name = polygonName;

            ABB.Robotics.RobotStudio.Logger.AddMessage(new ABB.Robotics.RobotStudio.LogMessage(String.Format(ModelingToolResource.CURVE_CREATED, polygonName), ABB.Robotics.RobotStudio.LogMessageSeverity.Information));

            ABB.Robotics.RobotStudio.Selection.SelectedObjects.Clear();
            // The new part replaces any previous selection.
            ABB.Robotics.RobotStudio.Selection.SelectedObjects.Add(part, ABB.Robotics.RobotStudio.SelectionReason.Main);
        }

        private void Create2DPolygonTool_Apply(object sender, EventArgs e) {
            // Invalid input returns here without opening an undo step.
            if (UserInputIsOK()) {
                ABB.Robotics.RobotStudio.Project.UndoContext.BeginUndoStep();
                try {
                    CreatePolygon();
                } finally {
                    // The undo step is ended even if CreatePolygon throws.
                    ABB.Robotics.RobotStudio.Project.UndoContext.EndUndoStep();
                }
            }
        }
    }
}
