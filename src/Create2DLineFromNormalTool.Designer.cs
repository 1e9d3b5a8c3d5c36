namespace RobotStudio.UI.Modeling
{
    using System;

    using ABB.Robotics.Math;
    using ABB.Robotics.RobotStudio.Stations.Forms;
    using ABB.Robotics.RobotStudio.Stations;

    public partial class Create2DLineFromNormalTool : ToolControlBase
    {
        private TemporaryGraphic m_TempGfx;

        private System.ComponentModel.IContainer components;
        private ABB.Robotics.RobotStudio.Stations.Forms.ObjectSelectionControl objectSelectionControl1;
        private ABB.Robotics.RobotStudio.Stations.Forms.PositionControl positionControl1;
        private ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox numericTextBox1;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.ErrorProvider errorProviderNumTextBoxValidation;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Create2DLineFromNormalTool));
            this.objectSelectionControl1 = new ABB.Robotics.RobotStudio.Stations.Forms.ObjectSelectionControl();
            this.positionControl1 = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
            this.numericTextBox1 = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.errorProviderNumTextBoxValidation = new System.Windows.Forms.ErrorProvider(this.components);
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderNumTextBoxValidation)).BeginInit();
            this.SuspendLayout();
            // 
            // objectSelectionControl1
            // 
            this.objectSelectionControl1.AutoSelectNextControl = true;
            resources.ApplyResources(this.objectSelectionControl1, "objectSelectionControl1");
            this.objectSelectionControl1.Filter = null;
            this.objectSelectionControl1.InitialText = "";
            this.objectSelectionControl1.Name = "objectSelectionControl1";
            this.objectSelectionControl1.ReadOnly = false;
            this.objectSelectionControl1.SelectedObject = null;
            this.objectSelectionControl1.SelectedObjectChanged += new System.EventHandler(this.objectSelectionControl1_SelectedObjectChanged);
            // 
            // positionControl1
            // 
            resources.ApplyResources(this.positionControl1, "positionControl1");
            this.positionControl1.ErrorProviderControl = null;
            this.positionControl1.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.positionControl1.Name = "positionControl1";
            this.positionControl1.NumTextBoxes = 3;
            this.positionControl1.ReadOnly = false;
            this.positionControl1.RefCoordSys = null;
            this.positionControl1.ShowLabel = true;
            this.positionControl1.VerticalLayout = false;
            this.positionControl1.ValueChanged += new System.EventHandler(this.positionControl1_ValueChanged);
            // 
            // numericTextBox1
            // 
            resources.ApplyResources(this.numericTextBox1, "numericTextBox1");
            this.numericTextBox1.ErrorProviderControl = this.errorProviderNumTextBoxValidation;
            this.numericTextBox1.MaxValue = 1000000000;
            this.numericTextBox1.MinValue = -1000000000;
            this.numericTextBox1.Name = "numericTextBox1";
            this.numericTextBox1.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numericTextBox1.ReadOnly = false;
            this.numericTextBox1.ShowLabel = true;
            this.numericTextBox1.StepSize = 1;
            this.numericTextBox1.UserEdited = false;
            this.numericTextBox1.Value = 0;
            this.numericTextBox1.ValueChanged += new System.EventHandler(this.numericTextBox1_ValueChanged);
            // 
            // errorProviderNumTextBoxValidation
            // 
            this.errorProviderNumTextBoxValidation.ContainerControl = this;
            // 
            // checkBox1
            // 
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // Create2DLineFromNormalTool
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.numericTextBox1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.positionControl1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.objectSelectionControl1);
            this.Name = "Create2DLineFromNormalTool";
            this.ShowClearButton = true;
            this.ShowCloseButton = true;
            this.ShowCreateButton = true;
            this.Apply += new System.EventHandler(this.Create2DLineFromNormalTool_Apply);
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderNumTextBoxValidation)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
