/*
 * A tool panel that builds a solid box from three points typed into position controls: a corner, a
 * point whose x and y fix the opposite corner of the base, and a point whose z fixes the height.
 * Validation takes the signed extents from the corner and redraws a translucent preview whenever
 * all three extents are nonzero. Apply then creates the box as a new Part inside an undo step.
 * Deactivation removes the preview. The preview handle in previewGfx is the state shared between
 * these paths.
 */
namespace RobotStudio.UI.Modeling
{
    public class Create3DBoxFrom3Point : ABB.Robotics.RobotStudio.Stations.Forms.ToolControlBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Create3DBoxFrom3Point));
            this.referenceComboBox = new ABB.Robotics.RobotStudio.Stations.Forms.ReferenceComboBox();
            this.refCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.RefCoordSys();
            this.worldRefCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.WorldRefCoordSys("World");
            this.ucsRefCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.UcsRefCoordSys("UCS");
            this.positionControlCornerPoint = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
            this.labelReference = new System.Windows.Forms.Label();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.positionControlPointOnDiagonalOfXYPlan = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
            this.positionControlIndicationPointZAxis = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            resources.ApplyResources(this.referenceComboBox, "referenceComboBox");
            this.referenceComboBox.GraphicalFrameSize = 0.25D;
            this.referenceComboBox.GraphicalFrameWidth = 5;
            this.referenceComboBox.Name = "referenceComboBox";
            this.referenceComboBox.RefCoordSys = this.refCoordSys;
            this.referenceComboBox.ShowGraphicalFrame = true;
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
            // positionControlCornerPoint
            // 
            resources.ApplyResources(this.positionControlCornerPoint, "positionControlCornerPoint");
            this.positionControlCornerPoint.ErrorProviderControl = null;
            this.positionControlCornerPoint.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.positionControlCornerPoint.Name = "positionControlCornerPoint";
            this.positionControlCornerPoint.NumTextBoxes = 3;
            this.positionControlCornerPoint.ReadOnly = false;
            this.positionControlCornerPoint.RefCoordSys = this.refCoordSys;
            this.positionControlCornerPoint.ShowLabel = true;
            this.positionControlCornerPoint.VerticalLayout = false;
            // 
            // labelReference
            // 
            resources.ApplyResources(this.labelReference, "labelReference");
            this.labelReference.Name = "labelReference";
            // 
            // pictureBox
            // 
            this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // positionControlPointOnDiagonalOfXYPlan
            // 
            resources.ApplyResources(this.positionControlPointOnDiagonalOfXYPlan, "positionControlPointOnDiagonalOfXYPlan");
            this.positionControlPointOnDiagonalOfXYPlan.ErrorProviderControl = null;
            this.positionControlPointOnDiagonalOfXYPlan.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.positionControlPointOnDiagonalOfXYPlan.Name = "positionControlPointOnDiagonalOfXYPlan";
            this.positionControlPointOnDiagonalOfXYPlan.NumTextBoxes = 3;
            this.positionControlPointOnDiagonalOfXYPlan.ReadOnly = false;
            this.positionControlPointOnDiagonalOfXYPlan.RefCoordSys = this.refCoordSys;
            this.positionControlPointOnDiagonalOfXYPlan.ShowLabel = true;
            this.positionControlPointOnDiagonalOfXYPlan.VerticalLayout = false;
            // 
            // positionControlIndicationPointZAxis
            // 
            resources.ApplyResources(this.positionControlIndicationPointZAxis, "positionControlIndicationPointZAxis");
            this.positionControlIndicationPointZAxis.ErrorProviderControl = null;
            this.positionControlIndicationPointZAxis.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.positionControlIndicationPointZAxis.Name = "positionControlIndicationPointZAxis";
            this.positionControlIndicationPointZAxis.NumTextBoxes = 3;
            this.positionControlIndicationPointZAxis.ReadOnly = false;
            this.positionControlIndicationPointZAxis.RefCoordSys = this.refCoordSys;
            this.positionControlIndicationPointZAxis.ShowLabel = true;
            this.positionControlIndicationPointZAxis.VerticalLayout = false;
            // 
            // Create3DBoxFrom3Point
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.positionControlIndicationPointZAxis);
            this.Controls.Add(this.positionControlPointOnDiagonalOfXYPlan);
            this.Controls.Add(this.referenceComboBox);
            this.Controls.Add(this.positionControlCornerPoint);
            this.Controls.Add(this.labelReference);
            this.Controls.Add(this.pictureBox);
            this.Name = "Create3DBoxFrom3Point";
            this.ShowClearButton = true;
            this.ShowCloseButton = true;
            this.ShowCreateButton = true;
            this.Apply += new System.EventHandler(this.Create3DBoxFrom3Point_Apply);
            this.Deactivate += new System.EventHandler(this.Create3DBoxFrom3Point_Deactivate);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// The preview box currently drawn, or null when none is shown; UpdatePreview deletes it
        /// before drawing another, so at most one exists.
        /// </summary>
        private ABB.Robotics.RobotStudio.Stations.Forms.TemporaryGraphic previewGfx;
        private ABB.Robotics.RobotStudio.Stations.Forms.ReferenceComboBox referenceComboBox;
        private ABB.Robotics.RobotStudio.Stations.Forms.RefCoordSys refCoordSys;
        private ABB.Robotics.RobotStudio.Stations.Forms.WorldRefCoordSys worldRefCoordSys;
        private ABB.Robotics.RobotStudio.Stations.Forms.UcsRefCoordSys ucsRefCoordSys;
        private ABB.Robotics.RobotStudio.Stations.Forms.PositionControl positionControlCornerPoint;
        private System.Windows.Forms.Label labelReference;
        private System.Windows.Forms.PictureBox pictureBox;
        private ABB.Robotics.RobotStudio.Stations.Forms.PositionControl positionControlPointOnDiagonalOfXYPlan;
        private ABB.Robotics.RobotStudio.Stations.Forms.PositionControl positionControlIndicationPointZAxis;

        public Create3DBoxFrom3Point()
        {
            InitializeComponent();
            // The diagonal point supplies only x and y, and the Z-axis point supplies only z,
            // because only those components are read; the other text boxes are disabled.
            positionControlPointOnDiagonalOfXYPlan[2].Enabled = false;
            positionControlIndicationPointZAxis[0].Enabled = false;
            positionControlIndicationPointZAxis[1].Enabled = false;
        }

        protected override bool ValidateToolControl()
        {
            // These are signed extents from the corner. For example, corner (0,0,0), diagonal x 2
            // and y -3, and Z point z 4 give extents 2, -3 and 4.
            double lengthInX = positionControlPointOnDiagonalOfXYPlan.Value.x - positionControlCornerPoint.Value.x;
            double lengthInY = positionControlPointOnDiagonalOfXYPlan.Value.y - positionControlCornerPoint.Value.y;
            double lengthInZ = positionControlIndicationPointZAxis.Value.z - positionControlCornerPoint.Value.z;

            // Any zero extent would make a flat box, so it is rejected. The rejection also clears
            // the preview below.
            bool isValid = lengthInX != 0 && lengthInY != 0 && lengthInZ != 0;

            // Validation has the side effect of refreshing the preview.
            this.UpdatePreview(isValid);
            return isValid;
        }

        private void UpdatePreview(bool valid)
        {
            if (previewGfx != null)
            {
                previewGfx.Delete();
                previewGfx = null;
            }
            if (valid)
            {
                CreateBoxFrom3Point(true);
            }
        }

        private void CreateBoxFrom3Point(bool preview)
        {
            double lengthInX = positionControlPointOnDiagonalOfXYPlan.Value.x - positionControlCornerPoint.Value.x;
            double lengthInY = positionControlPointOnDiagonalOfXYPlan.Value.y - positionControlCornerPoint.Value.y;
            double lengthInZ = positionControlIndicationPointZAxis.Value.z - positionControlCornerPoint.Value.z;
            double alfa = 0;
            double beta = 0;
            double gamma = 0;

            // This repeats the validation test so the creation path from Apply also skips flat
            // boxes.
            if (lengthInX != 0 && lengthInY != 0 && lengthInZ != 0)
            {
                // The box always grows from the corner along its local positive axes. Negative
                // directions are therefore folded into a rotation about Z (gamma), plus a flip
                // about X (alfa) when z is negative. A quarter or three-quarter turn makes local X
                // lie along global Y, so the two lengths are swapped.
                if (lengthInZ > 0)
                {
                    if (!(lengthInX > 0 && lengthInY > 0))
                    {
                        if (lengthInX < 0 && lengthInY < 0)
                        {
                            gamma = System.Math.PI;
                        }
                        else if ((lengthInX > 0 && lengthInY < 0))
                        {
                            SwitchTwoDoubles(ref lengthInX, ref lengthInY);
                            gamma = System.Math.PI * 1.5;
                        }
                        else
                        {
                            // Example: x -2, y 3 turns by 90 degrees. Local X now runs along
                            // global +Y with length 3, and local Y along global -X with length 2.
                            SwitchTwoDoubles(ref lengthInX, ref lengthInY);
                            gamma = System.Math.PI / 2;
                        }
                    }
                }
                else
                {
                    alfa = System.Math.PI;
                    if ((lengthInX > 0 && lengthInY > 0))
                    {
                        SwitchTwoDoubles(ref lengthInX, ref lengthInY);
                        gamma = System.Math.PI / 2;
                    }
                    else if ((lengthInX < 0 && lengthInY < 0))
                    {
                        SwitchTwoDoubles(ref lengthInX, ref lengthInY);
                        gamma = System.Math.PI * 1.5;
                    }
                    else if (!(lengthInX > 0 && lengthInY < 0))
                    {
                        gamma = System.Math.PI;
                    }
                }

                // Direction now lives in the rotation, so the box sizes must be positive.
                lengthInX = System.Math.Abs(lengthInX);
                lengthInY = System.Math.Abs(lengthInY);
                lengthInZ = System.Math.Abs(lengthInZ);

                ABB.Robotics.Math.Vector3 v = new ABB.Robotics.Math.Vector3(lengthInX, lengthInY, lengthInZ);
                // The corner is entered in the selected reference frame (World or UCS). Its pose
                // is therefore premultiplied by that frame's global matrix to place the box in the
                // station.
                ABB.Robotics.Math.Matrix4 m = this.refCoordSys.Current.Transform.GlobalMatrix * new ABB.Robotics.Math.Matrix4(positionControlCornerPoint.Value, new ABB.Robotics.Math.Vector3(alfa, beta, gamma));
                ABB.Robotics.RobotStudio.Stations.Station station = ABB.Robotics.RobotStudio.Stations.Station.ActiveStation;

                if (preview)
                {
                    // The preview is drawn in gray at half alpha.
                    previewGfx = station.TemporaryGraphics.DrawBox(m, v, System.Drawing.Color.FromArgb(128, System.Drawing.Color.Gray));
                }
                else
                {
                    ABB.Robotics.RobotStudio.Stations.Part p = new ABB.Robotics.RobotStudio.Stations.Part();

                    // The solid is built at the identity pose and then placed by setting the body
                    // transform to m.
                    ABB.Robotics.RobotStudio.Stations.Body body = ABB.Robotics.RobotStudio.Stations.Body.CreateSolidBox(ABB.Robotics.Math.Matrix4.Identity, v);
                    p.Bodies.Add(body);
                    station.GraphicComponents.Add(p);
                    body.Transform.Matrix = m;

                    // The Part gets a name that is unique in the station, and the log message
                    // reports that name.
                    string name = ABBInternal.StationLogic.NamingManager.GetUniqueNameForType(typeof(ABB.Robotics.RobotStudio.Stations.Part), station);
                    p.Name = name;
                    ABB.Robotics.RobotStudio.Logger.AddMessage(new ABB.Robotics.RobotStudio.LogMessage(string.Format(RobotStudio.UI.Modeling.ModelingToolResource.SOLID_CREATED, name), ABB.Robotics.RobotStudio.LogMessageSeverity.Information));

                    // The selection is replaced so that only the new part is selected.
                    ABB.Robotics.RobotStudio.Selection.SelectedObjects.Clear();
                    ABB.Robotics.RobotStudio.Selection.SelectedObjects.Add(p, ABB.Robotics.RobotStudio.SelectionReason.UserAction);
                }
            }
        }

        private void SwitchTwoDoubles(ref double first, ref double second)
        {
            double temp = first;
            first = second;
            second = temp;
        }

        private void Create3DBoxFrom3Point_Apply(object sender, System.EventArgs e)
        {
            // This revalidates, which refreshes the preview and skips creation for flat input.
            if (ValidateToolControl())
            {
                // The finally block closes the undo step even if creation throws.
                ABB.Robotics.RobotStudio.Project.UndoContext.BeginUndoStep();
                try
                {
                    CreateBoxFrom3Point(false);
                }
                finally
                {
                    ABB.Robotics.RobotStudio.Project.UndoContext.EndUndoStep();
                }
            }
        }

        private void Create3DBoxFrom3Point_Deactivate(object sender, System.EventArgs e)
        {
            // The preview is removed when the panel loses activation so no temporary graphic
            // lingers.
            UpdatePreview(false);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit dispose and only if it was
            // created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
