/*
 * Builds a solid sphere from a center point and a radius, with the center placed relative to a
 * World or UCS reference. Validation redraws a half-transparent preview whenever the radius is in
 * range. Apply creates the sphere as a uniquely named, logged and selected part inside one undo
 * step. Focus flags decide whether the radius box or the diameter box writes to the other.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ABB.Robotics;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;

namespace RobotStudio.UI.Modeling
{
    public class Create3DSphere : ToolControlBase
    {
        public Create3DSphere()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Only the radius is checked, in (0, 1e8]. The diameter counts only through the radius it
        /// writes.
        /// </summary>
        protected override bool ValidateToolControl()
        {
            double valueRadius   = this.numericTextBoxRadius.Value;
            bool valid = (valueRadius   > 0.0 && valueRadius   <= 1e8);
            UpdatePreview(valid);

            return valid;
        }

        private void UpdatePreview(bool valid)
        {
            if (previewGfx != null)
            {
                previewGfx.Delete();
                previewGfx = null;
            }
            if (valid) CreateSphere(true);
        }

        /// <summary>
        /// The zero rotation vector makes the local matrix a pure translation to the entered
        /// center.
        /// </summary>
        private void CreateSphere(bool preview)
        {
            // Center point in global coordinates
            Vector3 positionCenterPoint = this.positionControlCenterPoint.Value;

            double valueRadius = this.numericTextBoxRadius.Value;

            Matrix4 m = new Matrix4(positionCenterPoint, new Vector3(0, 0, 0));

            //add sphere object to station
            Station station = Station.ActiveStation;
            if (preview)
            {
                // A sphere needs only its center, so only the translation of the combined matrix
                // is passed.
                this.previewGfx = station.TemporaryGraphics.DrawSphere((this.refCoordSys.Current.Transform.GlobalMatrix * m).Translation, valueRadius, Color.FromArgb(128, Color.Gray));
            }
            else
            {
                Part part = new Part();

                // Built at the origin and moved by the transform that is set once the part is in
                // the station.
                Body body = Body.CreateSolidSphere(new Vector3(0, 0, 0), valueRadius);
                part.Bodies.Add(body);
                station.GraphicComponents.Add(part);

                body.Transform.Matrix = this.refCoordSys.Current.Transform.GlobalMatrix * m;

                // Make sure we get a unique name
                string uniqueName = ABBInternal.StationLogic.NamingManager.GetUniqueNameForType(typeof(Part), station);
                part.Name = uniqueName;
                Logger.AddMessage(new LogMessage
                    (string.Format(ModelingToolResource.SOLID_CREATED, uniqueName)));

                Selection.SelectedObjects.Clear();
                Selection.SelectedObjects.Add(part);
            }
        }

        private void numericTextBoxRadius_Enter(object sender, EventArgs e)
        {
            m_FocusOnRadiusControl = true;
        }

        private void numericTextBoxRadius_Leave(object sender, EventArgs e)
        {
            m_FocusOnRadiusControl = false;
        }

        /// <summary>
        /// Writes diameter = radius * 2, so a radius of 25 gives 50, but only while the radius box
        /// has focus. The diameter box's own ValueChanged then fires, but that box has no focus, so
        /// it does not write back.
        /// </summary>
        private void numericTextBoxRadius_ValueChanged(object sender, EventArgs e)
        {
            if (m_FocusOnRadiusControl)
            {
                this.numericTextBoxDiameter.Value = this.numericTextBoxRadius.Value * 2.0;
            }
        }

        private void numericTextBoxDiameter_Enter(object sender, EventArgs e)
        {
            m_FocusOnDiameterControl = true;
        }

        private void numericTextBoxDiameter_Leave(object sender, EventArgs e)
        {
            m_FocusOnDiameterControl = false;
        }

        /// <summary>
        /// Mirrors the radius rule: a diameter of 50 gives a radius of 25, again only while this
        /// box has focus.
        /// </summary>
        private void numericTextBoxDiameter_ValueChanged(object sender, EventArgs e)
        {
            if (m_FocusOnDiameterControl)
            {
                this.numericTextBoxRadius.Value = this.numericTextBoxDiameter.Value / 2.0;
            }
        }

        /// <summary>
        /// Validating also refreshes the preview. The finally block ends the undo step even if
        /// creation throws.
        /// </summary>
        private void Create3DSphere_Apply(object sender, EventArgs e)
        {
            if (ValidateToolControl())
            {
                Project.UndoContext.BeginUndoStep();
				try
				{
                	CreateSphere(false);
				}
				finally
				{
					Project.UndoContext.EndUndoStep();
				}
            }
        }

        private void Create3DSphere_Deactivate(object sender, EventArgs e)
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
        /// Wires the Enter, Leave and ValueChanged handlers behind the radius-diameter link. Both
        /// values start at 0, so the input stays invalid until the user enters a positive radius.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(Create3DSphere));
            this.referenceComboBox = new ReferenceComboBox();
            this.refCoordSys = new RefCoordSys();
            this.worldRefCoordSys = new WorldRefCoordSys();
            this.ucsRefCoordSys = new UcsRefCoordSys();
            this.numericTextBoxDiameter = new NumericTextBox();
            this.errorProviderNumTextBoxValidation = new ErrorProvider(this.components);
            this.numericTextBoxRadius = new NumericTextBox();
            this.positionControlCenterPoint = new PositionControl();
            this.labelReference = new Label();
            this.pictureBox = new PictureBox();

            ((System.ComponentModel.ISupportInitialize)(this.errorProviderNumTextBoxValidation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();

            componentResourceManager.ApplyResources(this.referenceComboBox, "referenceComboBox");
            this.referenceComboBox.GraphicalFrameSize = 0.25;
            this.referenceComboBox.GraphicalFrameWidth = 5;
            this.referenceComboBox.Name = "referenceComboBox";
            this.referenceComboBox.RefCoordSys = this.refCoordSys;
            this.referenceComboBox.ShowGraphicalFrame = true;

            this.refCoordSys.Current = this.worldRefCoordSys;
            this.refCoordSys.Items.Add(this.worldRefCoordSys);
            this.refCoordSys.Items.Add(this.ucsRefCoordSys);
            this.worldRefCoordSys.Text = ModelingToolResource.TEXT_WORLD;
            this.ucsRefCoordSys.Text = ModelingToolResource.TEXT_UCS;

            componentResourceManager.ApplyResources(this.numericTextBoxDiameter, "numericTextBoxDiameter");
            this.numericTextBoxDiameter.ErrorProviderControl = this.errorProviderNumTextBoxValidation;
            this.numericTextBoxDiameter.MaxValue = 1e9;
            this.numericTextBoxDiameter.MinValue = -1e9;
            this.numericTextBoxDiameter.Name = "numericTextBoxDiameter";
            this.numericTextBoxDiameter.Quantity = BuiltinQuantity.Length;
            this.numericTextBoxDiameter.ReadOnly = false;
            this.numericTextBoxDiameter.ShowLabel = true;
            this.numericTextBoxDiameter.StepSize = 1;
            this.numericTextBoxDiameter.UserEdited = false;
            this.numericTextBoxDiameter.Value = 0.0;
            this.numericTextBoxDiameter.ValueChanged += numericTextBoxDiameter_ValueChanged;
            this.numericTextBoxDiameter.Leave        += numericTextBoxDiameter_Leave;
            this.numericTextBoxDiameter.Enter        += numericTextBoxDiameter_Enter;

            this.errorProviderNumTextBoxValidation.ContainerControl = this;

            componentResourceManager.ApplyResources(this.numericTextBoxRadius, "numericTextBoxRadius");
            this.numericTextBoxRadius.ErrorProviderControl = this.errorProviderNumTextBoxValidation;
            this.numericTextBoxRadius.MaxValue = 1e9;
            this.numericTextBoxRadius.MinValue = -1e9;
            this.numericTextBoxRadius.Name = "numericTextBoxRadius";
            this.numericTextBoxRadius.Quantity = BuiltinQuantity.Length;
            this.numericTextBoxRadius.ReadOnly = false;
            this.numericTextBoxRadius.ShowLabel = true;
            this.numericTextBoxRadius.StepSize = 1;
            this.numericTextBoxRadius.UserEdited = false;
            this.numericTextBoxRadius.Value = 0.0;
            this.numericTextBoxRadius.ValueChanged += numericTextBoxRadius_ValueChanged;
            this.numericTextBoxRadius.Leave        += numericTextBoxRadius_Leave;
            this.numericTextBoxRadius.Enter        += numericTextBoxRadius_Enter;


            componentResourceManager.ApplyResources(this.positionControlCenterPoint, "positionControlCenterPoint");
            this.positionControlCenterPoint.ErrorProviderControl = null;
            this.positionControlCenterPoint.LabelQuantity = BuiltinQuantity.Length;
            this.positionControlCenterPoint.Name = "positionControlCenterPoint";
            this.positionControlCenterPoint.NumTextBoxes = 3;
            this.positionControlCenterPoint.ReadOnly = false;
            this.positionControlCenterPoint.RefCoordSys = this.refCoordSys;
            this.positionControlCenterPoint.ShowLabel = true;
            this.positionControlCenterPoint.VerticalLayout = false;

            componentResourceManager.ApplyResources(this.labelReference, "labelReference");
            this.labelReference.Name = "labelReference";

            this.pictureBox.BorderStyle = BorderStyle.Fixed3D;
            componentResourceManager.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.InitialImage = null;
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;

            // Create3DSphere
            componentResourceManager.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.referenceComboBox);
            this.Controls.Add(this.numericTextBoxDiameter);
            this.Controls.Add(this.numericTextBoxRadius);
            this.Controls.Add(this.positionControlCenterPoint);
            this.Controls.Add(this.labelReference);
            this.Controls.Add(this.pictureBox);
            this.Name = "Create3DSphere";
            this.ShowClearButton  = true;
            this.ShowCloseButton  = true;
            this.ShowCreateButton = true;
            this.Deactivate += new EventHandler(Create3DSphere_Deactivate);
            this.Apply += new EventHandler(Create3DSphere_Apply);
           ((System.ComponentModel.ISupportInitialize)(this.errorProviderNumTextBoxValidation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Set by Enter and cleared by Leave, so that only the box being edited propagates its
        /// value.
        /// </summary>
        private bool m_FocusOnRadiusControl;

        private bool m_FocusOnDiameterControl;

        private TemporaryGraphic previewGfx = null;

        private IContainer components;

        private ReferenceComboBox referenceComboBox;

        private NumericTextBox numericTextBoxDiameter;

        private NumericTextBox numericTextBoxRadius;

        private PositionControl positionControlCenterPoint;

        private Label labelReference;

        private PictureBox pictureBox;

        private RefCoordSys refCoordSys;

        private WorldRefCoordSys worldRefCoordSys;

        private UcsRefCoordSys ucsRefCoordSys;

        private ErrorProvider errorProviderNumTextBoxValidation;
    }
}
