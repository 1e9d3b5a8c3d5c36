namespace RobotStudio.UI.Modeling
{
    partial class Create2DSurfacePolygon
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Create2DSurfacePolygon));
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.labelReference = new System.Windows.Forms.Label();
            this.referenceComboBox = new ABB.Robotics.RobotStudio.Stations.Forms.ReferenceComboBox();
            this.refCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.RefCoordSys();
            this.worldRefCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.WorldRefCoordSys();
            this.ucsRefCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.UcsRefCoordSys();
            this.numericTextBoxVertices = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.errorProviderNumTextBoxValidation = new System.Windows.Forms.ErrorProvider(this.components);
            this.positionControlFirstVertexPoint = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
            this.positionControlCenterPoint = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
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
            // numericTextBoxVertices
            // 
            resources.ApplyResources( this.numericTextBoxVertices, "numericTextBoxVertices" );
            this.numericTextBoxVertices.ErrorProviderControl = this.errorProviderNumTextBoxValidation;
            this.numericTextBoxVertices.MaxValue = 50;
            this.numericTextBoxVertices.MinValue = 3;
            this.numericTextBoxVertices.Name = "numericTextBoxVertices";
            this.numericTextBoxVertices.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.None;
            this.numericTextBoxVertices.ReadOnly = false;
            this.numericTextBoxVertices.ShowLabel = true;
            this.numericTextBoxVertices.StepSize = 1;
            this.numericTextBoxVertices.UserEdited = false;
            this.numericTextBoxVertices.Value = 0;
            // 
            // errorProviderNumTextBoxValidation
            // 
            this.errorProviderNumTextBoxValidation.ContainerControl = this;
            // 
            // positionControlFirstVertexPoint
            // 
            resources.ApplyResources( this.positionControlFirstVertexPoint, "positionControlFirstVertexPoint" );
            this.positionControlFirstVertexPoint.ErrorProviderControl = null;
            this.positionControlFirstVertexPoint.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Distance;
            this.positionControlFirstVertexPoint.Name = "positionControlFirstVertexPoint";
            this.positionControlFirstVertexPoint.NumTextBoxes = 3;
            this.positionControlFirstVertexPoint.ReadOnly = false;
            this.positionControlFirstVertexPoint.RefCoordSys = this.refCoordSys;
            this.positionControlFirstVertexPoint.ShowLabel = true;
            this.positionControlFirstVertexPoint.VerticalLayout = false;
            // 
            // positionControlCenterPoint
            // 
            resources.ApplyResources( this.positionControlCenterPoint, "positionControlCenterPoint" );
            this.positionControlCenterPoint.ErrorProviderControl = null;
            this.positionControlCenterPoint.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Distance;
            this.positionControlCenterPoint.Name = "positionControlCenterPoint";
            this.positionControlCenterPoint.NumTextBoxes = 3;
            this.positionControlCenterPoint.ReadOnly = false;
            this.positionControlCenterPoint.RefCoordSys = this.refCoordSys;
            this.positionControlCenterPoint.ShowLabel = true;
            this.positionControlCenterPoint.VerticalLayout = false;
            // 
            // Create2DSurfacePolygon
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.pictureBox );
            this.Controls.Add( this.labelReference );
            this.Controls.Add( this.referenceComboBox );
            this.Controls.Add( this.numericTextBoxVertices );
            this.Controls.Add( this.positionControlFirstVertexPoint );
            this.Controls.Add( this.positionControlCenterPoint );
            this.Name = "Create2DSurfacePolygon";
            this.ShowClearButton = true;
            this.ShowCloseButton = true;
            this.ShowCreateButton = true;
            this.Apply += new System.EventHandler( this.Create2DSurfacePolygon_Apply );
            ( (System.ComponentModel.ISupportInitialize)( this.pictureBox ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.errorProviderNumTextBoxValidation ) ).EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.PictureBox pictureBox;
        private System.Windows.Forms.Label labelReference;

        private ABB.Robotics.RobotStudio.Stations.Forms.ReferenceComboBox referenceComboBox;
        private ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox numericTextBoxVertices;
        private ABB.Robotics.RobotStudio.Stations.Forms.PositionControl positionControlFirstVertexPoint;
        private ABB.Robotics.RobotStudio.Stations.Forms.PositionControl positionControlCenterPoint;

        private ABB.Robotics.RobotStudio.Stations.Forms.RefCoordSys refCoordSys;
        private ABB.Robotics.RobotStudio.Stations.Forms.WorldRefCoordSys worldRefCoordSys;
        private ABB.Robotics.RobotStudio.Stations.Forms.UcsRefCoordSys ucsRefCoordSys;

        private System.Windows.Forms.ErrorProvider errorProviderNumTextBoxValidation;
        private System.ComponentModel.IContainer components;
    }
}
