namespace RobotStudio.UI.Modeling
{
    partial class RecreateGraphicsCtrl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecreateGraphicsCtrl));
            this.label1 = new System.Windows.Forms.Label();
            this.checkBoxCoarse = new System.Windows.Forms.CheckBox();
            this.checkBoxMedium = new System.Windows.Forms.CheckBox();
            this.checkBoxFine = new System.Windows.Forms.CheckBox();
            this.checkBoxSurfaceModel = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // checkBoxCoarse
            // 
            resources.ApplyResources(this.checkBoxCoarse, "checkBoxCoarse");
            this.checkBoxCoarse.Name = "checkBoxCoarse";
            this.checkBoxCoarse.UseVisualStyleBackColor = true;
            this.checkBoxCoarse.CheckedChanged += new System.EventHandler(this.checkBoxDetail_CheckedChanged);
            // 
            // checkBoxMedium
            // 
            resources.ApplyResources(this.checkBoxMedium, "checkBoxMedium");
            this.checkBoxMedium.Name = "checkBoxMedium";
            this.checkBoxMedium.UseVisualStyleBackColor = true;
            this.checkBoxMedium.CheckedChanged += new System.EventHandler(this.checkBoxDetail_CheckedChanged);
            // 
            // checkBoxFine
            // 
            resources.ApplyResources(this.checkBoxFine, "checkBoxFine");
            this.checkBoxFine.Name = "checkBoxFine";
            this.checkBoxFine.UseVisualStyleBackColor = true;
            this.checkBoxFine.CheckedChanged += new System.EventHandler(this.checkBoxDetail_CheckedChanged);
            // 
            // checkBoxSurfaceModel
            // 
            resources.ApplyResources(this.checkBoxSurfaceModel, "checkBoxSurfaceModel");
            this.checkBoxSurfaceModel.Name = "checkBoxSurfaceModel";
            this.checkBoxSurfaceModel.UseVisualStyleBackColor = true;
            // 
            // RecreateGraphicsCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxSurfaceModel);
            this.Controls.Add(this.checkBoxCoarse);
            this.Controls.Add(this.checkBoxMedium);
            this.Controls.Add(this.checkBoxFine);
            this.Controls.Add(this.label1);
            this.Name = "RecreateGraphicsCtrl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox checkBoxCoarse;
        private System.Windows.Forms.CheckBox checkBoxMedium;
        private System.Windows.Forms.CheckBox checkBoxFine;
        private System.Windows.Forms.CheckBox checkBoxSurfaceModel;
    }
}
