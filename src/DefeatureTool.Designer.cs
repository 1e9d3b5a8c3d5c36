namespace RobotStudio.UI.Modeling
{
    partial class DefeatureTool
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox numericTextBoxBlends;
        private ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox numericTextBoxChamfers;
        private ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox numericTextBoxHoles;
        private System.Windows.Forms.Button buttonPreview;
        private System.Windows.Forms.ErrorProvider errorProviderNumTextBoxValidation;
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DefeatureTool));
            this.numericTextBoxBlends = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.errorProviderNumTextBoxValidation = new System.Windows.Forms.ErrorProvider(this.components);
            this.numericTextBoxChamfers = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numericTextBoxHoles = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.buttonPreview = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderNumTextBoxValidation)).BeginInit();
            this.SuspendLayout();
            // 
            // numericTextBoxBlends
            // 
            this.numericTextBoxBlends.ErrorProviderControl = this.errorProviderNumTextBoxValidation;
            resources.ApplyResources(this.numericTextBoxBlends, "numericTextBoxBlends");
            this.numericTextBoxBlends.MaxValue = 1000000000D;
            this.numericTextBoxBlends.MinValue = 0D;
            this.numericTextBoxBlends.Name = "numericTextBoxBlends";
            this.numericTextBoxBlends.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numericTextBoxBlends.ReadOnly = false;
            this.numericTextBoxBlends.ShowLabel = true;
            this.numericTextBoxBlends.StepSize = 1D;
            this.numericTextBoxBlends.UserEdited = false;
            this.numericTextBoxBlends.Value = 0.01D;
            // 
            // errorProviderNumTextBoxValidation
            // 
            this.errorProviderNumTextBoxValidation.ContainerControl = this;
            // 
            // numericTextBoxChamfers
            // 
            this.numericTextBoxChamfers.ErrorProviderControl = this.errorProviderNumTextBoxValidation;
            resources.ApplyResources(this.numericTextBoxChamfers, "numericTextBoxChamfers");
            this.numericTextBoxChamfers.MaxValue = 1000000000D;
            this.numericTextBoxChamfers.MinValue = 0D;
            this.numericTextBoxChamfers.Name = "numericTextBoxChamfers";
            this.numericTextBoxChamfers.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numericTextBoxChamfers.ReadOnly = false;
            this.numericTextBoxChamfers.ShowLabel = true;
            this.numericTextBoxChamfers.StepSize = 1D;
            this.numericTextBoxChamfers.UserEdited = false;
            this.numericTextBoxChamfers.Value = 0.01D;
            // 
            // numericTextBoxHoles
            // 
            this.numericTextBoxHoles.ErrorProviderControl = this.errorProviderNumTextBoxValidation;
            resources.ApplyResources(this.numericTextBoxHoles, "numericTextBoxHoles");
            this.numericTextBoxHoles.MaxValue = 1000000000D;
            this.numericTextBoxHoles.MinValue = 0D;
            this.numericTextBoxHoles.Name = "numericTextBoxHoles";
            this.numericTextBoxHoles.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numericTextBoxHoles.ReadOnly = false;
            this.numericTextBoxHoles.ShowLabel = true;
            this.numericTextBoxHoles.StepSize = 1D;
            this.numericTextBoxHoles.UserEdited = false;
            this.numericTextBoxHoles.Value = 0.01D;
            // 
            // buttonPreview
            // 
            resources.ApplyResources(this.buttonPreview, "buttonPreview");
            this.buttonPreview.Name = "buttonPreview";
            this.buttonPreview.UseVisualStyleBackColor = true;
            this.buttonPreview.Click += new System.EventHandler(this.buttonPreview_Click);
            
            // 
            // DefeatureTool
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonPreview);
            this.Controls.Add(this.numericTextBoxHoles);
            this.Controls.Add(this.numericTextBoxChamfers);
            this.Controls.Add(this.numericTextBoxBlends);
            this.Name = "DefeatureTool";
            this.NeedsSelection = true;
            this.ShowApplyButton = true;
            this.ShowCloseButton = true;
            this.UseDefaultUndoStep = false;
            this.Apply += new System.EventHandler(this.DefeatureTool_Apply);
            this.SelectionChanged += new System.EventHandler(this.DefeatureTool_SelectionChanged);
            this.Deactivate += new System.EventHandler(this.DefeatureTool_Deactivate);
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderNumTextBoxValidation)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
