/*
 * Creates a flat circular surface part in the active station from a center point, an RPY
 * orientation and a radius entered in the chosen reference frame. The radius and diameter boxes
 * mirror each other, and two focus flags decide which box drives the other. On Apply, the radius
 * check gates creation, which runs inside a single undo step. The circle body is built at the
 * identity pose and then placed by setting its transform to the frame's global matrix times the
 * local pose.
 */
using System;
using System.Windows.Forms;
using System.Resources;

using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABB.Robotics.Math;
using ABBInternal.StationLogic;

namespace RobotStudio.UI.Modeling
{
    public class Create2DSurfaceCircle : ToolControlBase
    {
        #region WindowsFormDesignerGeneratedCode
        /// <summary>
        /// Set only while the radius box has focus. When the diameter handler writes the radius,
        /// the radius ValueChanged handler sees this flag false and does not write back, which
        /// stops the two boxes from updating each other in a loop.
        /// </summary>
        private bool m_FocusOnRadiusControl;
        private bool m_FocusOnDiameterControl;
        private System.ComponentModel.IContainer components;
        private PictureBox pictureBox;
        private NumericTextBox numericTextBoxDiameter;
        private Label labelReference;
        private ReferenceComboBox referenceComboBox;
        private NumericTextBox numericTextBoxRadius;
        private OrientationControl orientationControl;
        private PositionControl positionControlCenterPoint;
        private RefCoordSys refCoordSys;
        private WorldRefCoordSys worldRefCoordSys;
        private UcsRefCoordSys ucsRefCoordSys;
        private ErrorProvider errorProviderNumTextBoxValidation;
        #endregion

        public Create2DSurfaceCircle()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
        }

        #region UserInput

        protected override bool ValidateToolControl()
        {
            double radius = numericTextBoxRadius.Value;
            // The radius must be strictly positive and below 1e7. The initial value 0, or a
            // negative value (the box allows down to -1e9), makes Apply create nothing.
            if (radius <= 0.0 || radius >= 1e7)
                return false;
            
            return true;
        }

        private bool UserInputIsOK()
        {
            return ValidateToolControl();
        }

        #endregion // UserInput

        #region CreationMethods
        /// <summary>
        /// Creates the circle
        /// </summary>
        private void CreateSurfaceCircle()
        {
            Vector3 localPosition = positionControlCenterPoint.Value;

            Vector3 orientation = orientationControl.Value;

            double radius = numericTextBoxRadius.Value;
            // The center and orientation form a pose local to the selected frame. Multiplying by
            // the frame's global matrix expresses that pose in station coordinates.
            Matrix4 outputObjectPosition = refCoordSys.Current.Transform.GlobalMatrix * new Matrix4(localPosition, orientation);

            // Create the Circle
            Station station = Station.ActiveStation;
            ABB.Robotics.RobotStudio.Stations.Part outpart = new Part();
            
            // The circle is made around the identity pose. Its final placement comes from the
            // transform set below, after the part is already in the station.
            Body b = Body.CreateSurfaceCircle(Matrix4.Identity, radius);
            outpart.Bodies.Add(b);
            station.GraphicComponents.Add(outpart);
            b.Transform.Matrix = outputObjectPosition;

            // The unique Part name is requested after the part has been added to the station's
            // graphic components.
            string name = ABBInternal.StationLogic.NamingManager.GetUniqueNameForType(typeof(Part), station);
            outpart.Name = name;
            Logger.AddMessage(new LogMessage(string.Format(ModelingToolResource.SURFACE_CREATED, name), LogMessageSeverity.Information));
            Selection.SelectedObjects.Clear();
            Selection.SelectedObjects.Add(outpart, SelectionReason.Program);
        }
        #endregion //CreationMethods

        #region EventHandlers
        private void numericTextBoxRadius_Enter(object sender, System.EventArgs e)
        {
            m_FocusOnRadiusControl = true;
        }

        private void numericTextBoxRadius_Leave(object sender, System.EventArgs e)
        {
            m_FocusOnRadiusControl = false;
        }

        private void numericTextBoxRadius_ValueChanged(object sender, System.EventArgs e)
        {
            if (m_FocusOnRadiusControl)
            {
                // The diameter follows the radius, so a radius of 25 gives a diameter of 50. The
                // diameter ValueChanged handler this raises does nothing, because the diameter
                // flag is false.
                numericTextBoxDiameter.Value = numericTextBoxRadius.Value * 2;
            }

        }

        private void numericTextBoxDiameter_Enter(object sender, System.EventArgs e)
        {
            m_FocusOnDiameterControl = true;
        }

        private void numericTextBoxDiameter_Leave(object sender, System.EventArgs e)
        {
            m_FocusOnDiameterControl = false;
        }

        private void numericTextBoxDiameter_ValueChanged(object sender, System.EventArgs e)
        {
            if (m_FocusOnDiameterControl)
            {
                // A diameter of 30 gives a radius of 15.
                numericTextBoxRadius.Value = numericTextBoxDiameter.Value / 2;
            }
        }
        #endregion // EventHandlers

        private void Create2DSurfaceCircle_Apply(object sender, EventArgs e)
        {
            if (UserInputIsOK())
            {
                // The try/finally always closes the undo step, even if creation throws. Everything
                // CreateSurfaceCircle adds is undone together as one step.
                Project.UndoContext.BeginUndoStep();
                try
                {
                    CreateSurfaceCircle();
                }
                finally
                {
                    Project.UndoContext.EndUndoStep();
                }
            }
        }

        #region WindowsFormDesignerGeneratedCode
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Create2DSurfaceCircle));
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.numericTextBoxDiameter = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.errorProviderNumTextBoxValidation = new System.Windows.Forms.ErrorProvider(this.components);
            this.labelReference = new System.Windows.Forms.Label();
            this.referenceComboBox = new ABB.Robotics.RobotStudio.Stations.Forms.ReferenceComboBox();
            this.refCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.RefCoordSys();
            this.worldRefCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.WorldRefCoordSys();
            this.ucsRefCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.UcsRefCoordSys();
            this.numericTextBoxRadius = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.orientationControl = new ABB.Robotics.RobotStudio.Stations.Forms.OrientationControl();
            this.positionControlCenterPoint = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderNumTextBoxValidation)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.InitialImage = null;
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // numericTextBoxDiameter
            // 
            resources.ApplyResources(this.numericTextBoxDiameter, "numericTextBoxDiameter");
            this.numericTextBoxDiameter.ErrorProviderControl = this.errorProviderNumTextBoxValidation;
            this.numericTextBoxDiameter.MaxValue = 1000000000D;
            this.numericTextBoxDiameter.MinValue = -1000000000D;
            this.numericTextBoxDiameter.Name = "numericTextBoxDiameter";
            this.numericTextBoxDiameter.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numericTextBoxDiameter.ReadOnly = false;
            this.numericTextBoxDiameter.ShowLabel = true;
            this.numericTextBoxDiameter.StepSize = 1D;
            this.numericTextBoxDiameter.UserEdited = false;
            this.numericTextBoxDiameter.Value = 0D;
            this.numericTextBoxDiameter.Enter += new System.EventHandler(this.numericTextBoxDiameter_Enter);
            this.numericTextBoxDiameter.ValueChanged += new System.EventHandler(this.numericTextBoxDiameter_ValueChanged);
            this.numericTextBoxDiameter.Leave += new System.EventHandler(this.numericTextBoxDiameter_Leave);
            // 
            // errorProviderNumTextBoxValidation
            // 
            this.errorProviderNumTextBoxValidation.ContainerControl = this;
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
            // refCoordSys
            // 
            this.refCoordSys.Current = this.worldRefCoordSys;
            this.refCoordSys.Items.Add(this.worldRefCoordSys);
            this.refCoordSys.Items.Add(this.ucsRefCoordSys);
            // 
            // worldRefCoordSys
            // 
            this.worldRefCoordSys.Text = ModelingToolResource.TEXT_WORLD;
            // 
            // ucsRefCoordSys
            // 
            this.ucsRefCoordSys.Text = ModelingToolResource.TEXT_UCS;
            // 
            // numericTextBoxRadius
            // 
            resources.ApplyResources(this.numericTextBoxRadius, "numericTextBoxRadius");
            this.numericTextBoxRadius.ErrorProviderControl = this.errorProviderNumTextBoxValidation;
            this.numericTextBoxRadius.MaxValue = 1000000000D;
            this.numericTextBoxRadius.MinValue = -1000000000D;
            this.numericTextBoxRadius.Name = "numericTextBoxRadius";
            this.numericTextBoxRadius.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numericTextBoxRadius.ReadOnly = false;
            this.numericTextBoxRadius.ShowLabel = true;
            this.numericTextBoxRadius.StepSize = 1D;
            this.numericTextBoxRadius.UserEdited = false;
            this.numericTextBoxRadius.Value = 0D;
            this.numericTextBoxRadius.Enter += new System.EventHandler(this.numericTextBoxRadius_Enter);
            this.numericTextBoxRadius.ValueChanged += new System.EventHandler(this.numericTextBoxRadius_ValueChanged);
            this.numericTextBoxRadius.Leave += new System.EventHandler(this.numericTextBoxRadius_Leave);
            // 
            // orientationControl
            // 
            resources.ApplyResources(this.orientationControl, "orientationControl");
            this.orientationControl.ErrorProviderControl = null;
            this.orientationControl.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.RPYAngle;
            this.orientationControl.Name = "orientationControl";
            this.orientationControl.NumTextBoxes = 3;
            this.orientationControl.ReadOnly = false;
            this.orientationControl.ShowLabel = true;
            this.orientationControl.VerticalLayout = false;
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
            // Create2DSurfaceCircle
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.numericTextBoxDiameter);
            this.Controls.Add(this.labelReference);
            this.Controls.Add(this.referenceComboBox);
            this.Controls.Add(this.numericTextBoxRadius);
            this.Controls.Add(this.orientationControl);
            this.Controls.Add(this.positionControlCenterPoint);
            this.Name = "Create2DSurfaceCircle";
            this.ShowClearButton = true;
            this.ShowCloseButton = true;
            this.ShowCreateButton = true;
            this.Apply += new System.EventHandler(this.Create2DSurfaceCircle_Apply);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderNumTextBoxValidation)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
