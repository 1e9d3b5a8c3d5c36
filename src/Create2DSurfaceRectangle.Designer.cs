namespace RobotStudio.UI.Modeling
{
    partial class Create2DSurfaceRectangle
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Create2DSurfaceRectangle));
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.labelReference = new System.Windows.Forms.Label();
            this.referenceComboBox = new ABB.Robotics.RobotStudio.Stations.Forms.ReferenceComboBox();
            this.refCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.RefCoordSys();
            this.worldRefCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.WorldRefCoordSys();
            this.ucsRefCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.UcsRefCoordSys();
            this.numericTextBoxWidth = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.errorProviderNumTextBoxValidation = new System.Windows.Forms.ErrorProvider(this.components);
            this.numericTextBoxLength = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.orientationControl = new ABB.Robotics.RobotStudio.Stations.Forms.OrientationControl();
            this.positionControlStartPoint = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
            ( (System.ComponentModel.ISupportInitialize)( this.pictureBox ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.errorProviderNumTextBoxValidation ) ).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources( this.pictureBox, "pictureBox" );
            this.pictureBox.InitialImage = null;
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // labelReference
            // 
            resources.ApplyResources( this.labelReference, "labelReference" );
            this.labelReference.Name = "labelReference";
            // 
            // referenceComboBox
            // 
            resources.ApplyResources( this.referenceComboBox, "referenceComboBox" );
            this.referenceComboBox.GraphicalFrameSize = 0.25;
            this.referenceComboBox.GraphicalFrameWidth = 5;
            this.referenceComboBox.Name = "referenceComboBox";
            this.referenceComboBox.RefCoordSys = this.refCoordSys;
            this.referenceComboBox.ShowGraphicalFrame = true;
            // 
            // refCoordSys
            // 
            this.refCoordSys.Current = this.worldRefCoordSys;
            this.refCoordSys.Items.Add( this.worldRefCoordSys );
            this.refCoordSys.Items.Add( this.ucsRefCoordSys );
            // 
            // worldRefCoordSys
            // 
            this.worldRefCoordSys.Text = ModelingToolResource.TEXT_WORLD;
            // 
            // ucsRefCoordSys
            // 
            this.ucsRefCoordSys.Text = ModelingToolResource.TEXT_UCS;
            // 
            // numericTextBoxWidth
            // 
            resources.ApplyResources( this.numericTextBoxWidth, "numericTextBoxWidth" );
            this.numericTextBoxWidth.ErrorProviderControl = this.errorProviderNumTextBoxValidation;
            this.numericTextBoxWidth.MaxValue = 1000000000D;
            this.numericTextBoxWidth.MinValue = -1000000000D;
            this.numericTextBoxWidth.Name = "numericTextBoxWidth";
            this.numericTextBoxWidth.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Distance;
            this.numericTextBoxWidth.ReadOnly = false;
            this.numericTextBoxWidth.ShowLabel = true;
            this.numericTextBoxWidth.StepSize = 1D;
            this.numericTextBoxWidth.UserEdited = false;
            this.numericTextBoxWidth.Value = 0D;
            // 
            // errorProviderNumTextBoxValidation
            // 
            this.errorProviderNumTextBoxValidation.ContainerControl = this;
            // 
            // numericTextBoxLength
            // 
            resources.ApplyResources( this.numericTextBoxLength, "numericTextBoxLength" );
            this.numericTextBoxLength.ErrorProviderControl = this.errorProviderNumTextBoxValidation;
            this.numericTextBoxLength.MaxValue = 1000000000D;
            this.numericTextBoxLength.MinValue = -1000000000D;
            this.numericTextBoxLength.Name = "numericTextBoxLength";
            this.numericTextBoxLength.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Distance;
            this.numericTextBoxLength.ReadOnly = false;
            this.numericTextBoxLength.ShowLabel = true;
            this.numericTextBoxLength.StepSize = 1D;
            this.numericTextBoxLength.UserEdited = false;
            this.numericTextBoxLength.Value = 0D;
            // 
            // orientationControl
            // 
            resources.ApplyResources( this.orientationControl, "orientationControl" );
            this.orientationControl.ErrorProviderControl = null;
            this.orientationControl.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Rotation;
            this.orientationControl.Name = "orientationControl";
            this.orientationControl.NumTextBoxes = 3;
            this.orientationControl.ReadOnly = false;
            this.orientationControl.ShowLabel = true;
            this.orientationControl.VerticalLayout = false;
            // 
            // positionControlStartPoint
            // 
            resources.ApplyResources( this.positionControlStartPoint, "positionControlStartPoint" );
            this.positionControlStartPoint.ErrorProviderControl = null;
            this.positionControlStartPoint.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Distance;
            this.positionControlStartPoint.Name = "positionControlStartPoint";
            this.positionControlStartPoint.NumTextBoxes = 3;
            this.positionControlStartPoint.ReadOnly = false;
            this.positionControlStartPoint.RefCoordSys = this.refCoordSys;
            this.positionControlStartPoint.ShowLabel = true;
            this.positionControlStartPoint.VerticalLayout = false;
            // 
            // Create2DSurfaceRectangle
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.pictureBox );
            this.Controls.Add( this.labelReference );
            this.Controls.Add( this.referenceComboBox );
            this.Controls.Add( this.numericTextBoxWidth );
            this.Controls.Add( this.numericTextBoxLength );
            this.Controls.Add( this.orientationControl );
            this.Controls.Add( this.positionControlStartPoint );
            this.Name = "Create2DSurfaceRectangle";
            this.ShowClearButton = true;
            this.ShowCloseButton = true;
            this.ShowCreateButton = true;
            this.Apply += new System.EventHandler( this.Create2DSurfaceRectangle_Apply );
            ( (System.ComponentModel.ISupportInitialize)( this.pictureBox ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.errorProviderNumTextBoxValidation ) ).EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.PictureBox pictureBox;
        private System.Windows.Forms.Label labelReference;

        private ABB.Robotics.RobotStudio.Stations.Forms.ReferenceComboBox referenceComboBox;
        private ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox numericTextBoxWidth;
        private ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox numericTextBoxLength;
        private ABB.Robotics.RobotStudio.Stations.Forms.OrientationControl orientationControl;
        private ABB.Robotics.RobotStudio.Stations.Forms.PositionControl positionControlStartPoint;

        private ABB.Robotics.RobotStudio.Stations.Forms.RefCoordSys refCoordSys;
        private ABB.Robotics.RobotStudio.Stations.Forms.WorldRefCoordSys worldRefCoordSys;
        private ABB.Robotics.RobotStudio.Stations.Forms.UcsRefCoordSys ucsRefCoordSys;

        private System.Windows.Forms.ErrorProvider errorProviderNumTextBoxValidation;
        private System.ComponentModel.IContainer components;
    }
}
