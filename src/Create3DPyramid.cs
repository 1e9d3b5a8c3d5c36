/*
 * Builds a solid pyramid with a regular polygon base from a base center, an orientation, a
 * distance, a height and a side count, placed relative to a World or UCS reference. Each
 * validation pass deletes the previous half-transparent preview and, if the inputs are in range,
 * draws a new one through the same code path that builds the real part. Apply then creates the
 * part inside one undo step, gives it a unique name, logs it and selects it.
 */
using ABB.Robotics;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RobotStudio.UI.Modeling
{
    public class Create3DPyramid : ToolControlBase
    {
        public Create3DPyramid()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Accepts a distance and height in (0, 1e8] and 3 to 50 sides. The side count is truncated
        /// to int, so 3.9 passes as 3. The boxes allow -1e9..1e9, so this check is what rejects
        /// zero or negative sizes. It also redraws the preview.
        /// </summary>
        protected override bool ValidateToolControl()
        {
            double valueCenterToCorner = this.numericTextBoxCenterToCornerPoint.Value;
            double valueHeight = this.numericTextBoxHeight.Value;
            int numberOfSides = (int)this.numericTextBoxNumberOfSides.Value;
            bool valid = (valueCenterToCorner > 0.0 && valueCenterToCorner <= 1e8 &&
                      valueHeight > 0.0 && valueHeight <= 1e8 &&
                      numberOfSides > 2 && numberOfSides <= 50);
            UpdatePreview(valid);

            return valid;
        }

        /// <summary>
        /// Deletes any earlier preview first, so at most one exists. Passing false only clears it.
        /// </summary>
        private void UpdatePreview(bool valid)
        {
            if (previewGfx != null)
            {
                previewGfx.Delete();
                previewGfx = null;
            }
            if (valid) CreatePyramid(true);
        }

        /// <summary>
        /// Preview and creation share this geometry. The local pose is premultiplied by the
        /// selected reference frame's global matrix.
        /// </summary>
        private void CreatePyramid(bool preview)
        {

            // Base center point in global coordinates
            Vector3 positionBaseCenterPoint = this.positionControlBaseCenterPoint.Value;
            Vector3 orientation             = this.orientationControl.Value;

            double valueCenterToCorner = this.numericTextBoxCenterToCornerPoint.Value;
            double valueHeight = this.numericTextBoxHeight.Value;
            int numberOfSides = (int)this.numericTextBoxNumberOfSides.Value;

            Matrix4 m = new Matrix4(positionBaseCenterPoint, orientation);

            // add pyramid object to station
            Station station = Station.ActiveStation;
            if (preview)
            {
                this.previewGfx = station.TemporaryGraphics.DrawPyramid(this.refCoordSys.Current.Transform.GlobalMatrix * m, valueCenterToCorner, valueHeight, numberOfSides, Color.FromArgb(128, Color.Gray));
            }
            else
            {
                Part part = new Part();

                // Built at identity and positioned only after its part has joined the station.
                Body body = Body.CreateSolidPyramid(Matrix4.Identity, valueCenterToCorner, valueHeight, numberOfSides);
                part.Bodies.Add(body);
                station.GraphicComponents.Add(part);

                body.Transform.Matrix = this.refCoordSys.Current.Transform.GlobalMatrix * m;

                // make sure we get a unique name
                string uniqueName = ABBInternal.StationLogic.NamingManager.GetUniqueNameForType(typeof(Part), station);
                part.Name = uniqueName;
                Logger.AddMessage(new LogMessage
                    (string.Format(ModelingToolResource.SOLID_CREATED, uniqueName)));
                Selection.SelectedObjects.Clear();
                Selection.SelectedObjects.Add(part);
            }
        }

        /// <summary>
        /// For a regular n-gon, the center-to-side distance is the center-to-corner distance times
        /// cos(pi/n). With 4 sides, a corner distance of 100 gives 100 * cos(45°) ≈ 70.71. With 3
        /// sides it gives 100 * 0.5 = 50. The flag picks the source box, and the other box is
        /// overwritten.
        /// </summary>
        private void UpdateSize()
        {
            double angle = Math.PI / this.numericTextBoxNumberOfSides.Value;
            if (this.useCenterToCorner)
            {
                this.numericTextBoxCenterToSide.Value = this.numericTextBoxCenterToCornerPoint.Value * Math.Cos(angle);
            }
            else
            {
                this.numericTextBoxCenterToCornerPoint.Value = this.numericTextBoxCenterToSide.Value / Math.Cos(angle);
            }
        }

        /// <summary>
        /// Entering a box makes it the source. Nothing clears this on leave, so the box entered
        /// last stays the source.
        /// </summary>
        private void numericTextBoxCenterToCornerPoint_Enter(object sender, EventArgs e)
        {
            this.useCenterToCorner = true;
        }

        private void numericTextBoxCenterToSide_Enter(object sender, EventArgs e)
        {
            this.useCenterToCorner = false;
        }

        /// <summary>
        /// Runs only when this box is the source, so the value that UpdateSize writes here does not
        /// trigger a recalculation in the other direction.
        /// </summary>
        private void numericTextBoxCenterToCornerPoint_ValueChanged(object sender, EventArgs e)
        {
            if (this.useCenterToCorner)
            {
                this.UpdateSize();
            }
        }

        private void numericTextBoxCenterToSide_ValueChanged(object sender, EventArgs e)
        {
            if (!this.useCenterToCorner)
            {
                this.UpdateSize();
            }
        }

        private void numericTextBoxNumberOfSides_ValueChanged(object sender, EventArgs e)
        {
            this.UpdateSize();
        }

        /// <summary>
        /// Validating also refreshes the preview. The finally block closes the undo step even if
        /// creation throws.
        /// </summary>
        private void Create3DPyramid_Apply(object sender, EventArgs e)
        {
            if (ValidateToolControl())
            {
                Project.UndoContext.BeginUndoStep();
				try
				{
                	CreatePyramid(false);
				}
				finally
				{
					Project.UndoContext.EndUndoStep();
				}
            }
        }

        private void Create3DPyramid_Deactivate(object sender, EventArgs e)
        {
            UpdatePreview(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Clean up any resources being used.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The position control and the reference combo box share refCoordSys, which starts at
        /// World. The distances and height start at 0, so validation fails until the user enters
        /// positive values.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(Create3DPyramid));
            this.orientationControl = new OrientationControl();
            this.referenceComboBox = new ReferenceComboBox();
            this.refCoordSys = new RefCoordSys();
            this.worldRefCoordSys = new WorldRefCoordSys("World");
            this.ucsRefCoordSys = new UcsRefCoordSys("UCS");
            this.numericTextBoxHeight = new NumericTextBox();
            this.errorProviderNumTextBoxValidation = new ErrorProvider(this.components);
            this.numericTextBoxNumberOfSides = new NumericTextBox();
            this.numericTextBoxCenterToCornerPoint = new NumericTextBox();
            this.positionControlBaseCenterPoint = new PositionControl();
            this.labelReference = new Label();
            this.pictureBox = new PictureBox();
            this.numericTextBoxCenterToSide = new NumericTextBox();
            ((ISupportInitialize)(this.errorProviderNumTextBoxValidation)).BeginInit();
            ((ISupportInitialize)(this.pictureBox)).BeginInit();
            base.SuspendLayout();

            componentResourceManager.ApplyResources(this.orientationControl, "orientationControl");
            this.orientationControl.ErrorProviderControl= null;
            this.orientationControl.LabelQuantity       = BuiltinQuantity.Angle;
            this.orientationControl.Name                = "orientationControl";
            this.orientationControl.NumTextBoxes        = 3;
            this.orientationControl.ReadOnly            = false;
            this.orientationControl.ShowLabel           = true;
            this.orientationControl.VerticalLayout      = false;

            componentResourceManager.ApplyResources(this.referenceComboBox, "referenceComboBox");
            this.referenceComboBox.GraphicalFrameSize   = 0.25;
            this.referenceComboBox.GraphicalFrameWidth  = 5;
            this.referenceComboBox.Name                 = "referenceComboBox";
            this.referenceComboBox.RefCoordSys          = this.refCoordSys;
            this.referenceComboBox.ShowGraphicalFrame   = true;

            this.refCoordSys.Current = this.worldRefCoordSys;
            this.refCoordSys.Items.Add(this.worldRefCoordSys);
            this.refCoordSys.Items.Add(this.ucsRefCoordSys);

            componentResourceManager.ApplyResources(this.worldRefCoordSys, "worldRefCoordSys");

            componentResourceManager.ApplyResources(this.ucsRefCoordSys, "ucsRefCoordSys");

            componentResourceManager.ApplyResources(this.numericTextBoxHeight, "numericTextBoxHeight");
            this.numericTextBoxHeight.ErrorProviderControl  = this.errorProviderNumTextBoxValidation;
            this.numericTextBoxHeight.MaxValue              = 1e9;
            this.numericTextBoxHeight.MinValue              = -1e9;
            this.numericTextBoxHeight.Name                  = "numericTextBoxHeight";
            this.numericTextBoxHeight.Quantity              = BuiltinQuantity.Length;
            this.numericTextBoxHeight.ReadOnly              = false;
            this.numericTextBoxHeight.ShowLabel             = true;
            this.numericTextBoxHeight.StepSize              = 1;
            this.numericTextBoxHeight.UserEdited            = false;
            this.numericTextBoxHeight.Value = 0.0;

            this.errorProviderNumTextBoxValidation.ContainerControl = this;

            componentResourceManager.ApplyResources(this.numericTextBoxNumberOfSides, "numericTextBoxNumberOfSides");
            this.numericTextBoxNumberOfSides.ErrorProviderControl   = this.errorProviderNumTextBoxValidation;
            this.numericTextBoxNumberOfSides.MaxValue               = 50.0;
            this.numericTextBoxNumberOfSides.MinValue               = 3.0;
            this.numericTextBoxNumberOfSides.Name                   = "numericTextBoxNumberOfSides";
            this.numericTextBoxNumberOfSides.Quantity               = BuiltinQuantity.None;
            this.numericTextBoxNumberOfSides.ReadOnly               = false;
            this.numericTextBoxNumberOfSides.ShowLabel              = true;
            this.numericTextBoxNumberOfSides.StepSize               = 1;
            this.numericTextBoxNumberOfSides.UserEdited             = false;
            this.numericTextBoxNumberOfSides.Value = 4.0;
            this.numericTextBoxNumberOfSides.ValueChanged += numericTextBoxNumberOfSides_ValueChanged;

            componentResourceManager.ApplyResources(this.numericTextBoxCenterToCornerPoint, "numericTextBoxCenterToCornerPoint");
            this.numericTextBoxCenterToCornerPoint.ErrorProviderControl = this.errorProviderNumTextBoxValidation;
            this.numericTextBoxCenterToCornerPoint.MaxValue             = 1e9;
            this.numericTextBoxCenterToCornerPoint.MinValue             = -1e9;
            this.numericTextBoxCenterToCornerPoint.Name                 = "numericTextBoxCenterToCornerPoint";
            this.numericTextBoxCenterToCornerPoint.Quantity             = BuiltinQuantity.Length;
            this.numericTextBoxCenterToCornerPoint.ReadOnly             = false;
            this.numericTextBoxCenterToCornerPoint.ShowLabel            = true;
            this.numericTextBoxCenterToCornerPoint.StepSize             = 1;
            this.numericTextBoxCenterToCornerPoint.UserEdited       = false;
            this.numericTextBoxCenterToCornerPoint.Value             = 0.0;
            this.numericTextBoxCenterToCornerPoint.ValueChanged     += (this.numericTextBoxCenterToCornerPoint_ValueChanged);
            this.numericTextBoxCenterToCornerPoint.Enter            += (this.numericTextBoxCenterToCornerPoint_Enter);


            componentResourceManager.ApplyResources(this.positionControlBaseCenterPoint, "positionControlBaseCenterPoint");
            this.positionControlBaseCenterPoint.ErrorProviderControl    = null;
            this.positionControlBaseCenterPoint.LabelQuantity           = BuiltinQuantity.Length;
            this.positionControlBaseCenterPoint.Name                    = "positionControlBaseCenterPoint";
            this.positionControlBaseCenterPoint.NumTextBoxes            = 3;
            this.positionControlBaseCenterPoint.ReadOnly                = false;
            this.positionControlBaseCenterPoint.RefCoordSys             = this.refCoordSys;
            this.positionControlBaseCenterPoint.ShowLabel               = true;
            this.positionControlBaseCenterPoint.VerticalLayout          = false;

            componentResourceManager.ApplyResources(this.labelReference, "labelReference");
            this.labelReference.Name = "labelReference";

            this.pictureBox.BorderStyle = BorderStyle.Fixed3D;
            componentResourceManager.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;

            componentResourceManager.ApplyResources(this.numericTextBoxCenterToSide, "numericTextBoxCenterToSide");
            this.numericTextBoxCenterToSide.ErrorProviderControl = this.errorProviderNumTextBoxValidation;
            this.numericTextBoxCenterToSide.MaxValue             = 1e9;
            this.numericTextBoxCenterToSide.MinValue             = -1e9;
            this.numericTextBoxCenterToSide.Name                 = "numericTextBoxCenterToSide";
            this.numericTextBoxCenterToSide.Quantity             = BuiltinQuantity.Length;
            this.numericTextBoxCenterToSide.ReadOnly             = false;
            this.numericTextBoxCenterToSide.ShowLabel            = true;
            this.numericTextBoxCenterToSide.StepSize             = 1;
            this.numericTextBoxCenterToSide.UserEdited       = false;
            this.numericTextBoxCenterToSide.Value = 0.0;
            this.numericTextBoxCenterToSide.ValueChanged += (this.numericTextBoxCenterToSide_ValueChanged);
            this.numericTextBoxCenterToSide.Enter        += (this.numericTextBoxCenterToSide_Enter);

            // Create3DPyramid
            componentResourceManager.ApplyResources(this, "$this");
            this.AutoScaleMode     = AutoScaleMode.Font;
            this.Controls.Add(this.numericTextBoxCenterToSide);
            this.Controls.Add(this.orientationControl);
            this.Controls.Add(this.referenceComboBox);
            this.Controls.Add(this.numericTextBoxHeight);
            this.Controls.Add(this.numericTextBoxNumberOfSides);
            this.Controls.Add(this.numericTextBoxCenterToCornerPoint);
            this.Controls.Add(this.positionControlBaseCenterPoint);
            this.Controls.Add(this.labelReference);
            this.Controls.Add(this.pictureBox);
            this.Name = "Create3DPyramid";
            this.ShowClearButton  = true;
            this.ShowCloseButton  = true;
            this.ShowCreateButton = true;
            this.Apply += new EventHandler(Create3DPyramid_Apply);
            this.Deactivate += new EventHandler(Create3DPyramid_Deactivate);
            ((ISupportInitialize)(this.errorProviderNumTextBoxValidation)).EndInit();
            ((ISupportInitialize)(this.pictureBox)).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private TemporaryGraphic previewGfx = null;

        private IContainer components;

        private OrientationControl orientationControl;

        private ReferenceComboBox referenceComboBox;

        private NumericTextBox numericTextBoxHeight;

        private NumericTextBox numericTextBoxNumberOfSides;

        private NumericTextBox numericTextBoxCenterToCornerPoint;

        private PositionControl positionControlBaseCenterPoint;

        private Label labelReference;

        private PictureBox pictureBox;

        private RefCoordSys refCoordSys;

        private WorldRefCoordSys worldRefCoordSys;

        private UcsRefCoordSys ucsRefCoordSys;

        private ErrorProvider errorProviderNumTextBoxValidation;

        private NumericTextBox numericTextBoxCenterToSide;

        /// <summary>
        /// Starts true, so a side-count change before any box gets focus derives the side distance
        /// from the corner distance.
        /// </summary>
        private bool useCenterToCorner = true;
    }
}
