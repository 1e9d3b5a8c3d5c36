namespace RobotStudio.UI.Modeling
{
    partial class Create2DSurfaceFromCurve
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Create2DSurfaceFromCurve));
            this.labelSelectSurfaceFromGraphics = new System.Windows.Forms.Label();
            this.textBoxSelectSurfaceFromGraphics = new System.Windows.Forms.TextBox();
            this.timerSelectionHandler = new System.Windows.Forms.Timer( this.components );
            this.pictureBox = new System.Windows.Forms.PictureBox();
            ( (System.ComponentModel.ISupportInitialize)( this.pictureBox ) ).BeginInit();
            this.SuspendLayout();
            // 
            // labelSelectSurfaceFromGraphics
            // 
            resources.ApplyResources( this.labelSelectSurfaceFromGraphics, "labelSelectSurfaceFromGraphics" );
            this.labelSelectSurfaceFromGraphics.Name = "labelSelectSurfaceFromGraphics";
            // 
            // textBoxSelectSurfaceFromGraphics
            // 
            resources.ApplyResources( this.textBoxSelectSurfaceFromGraphics, "textBoxSelectSurfaceFromGraphics" );
            this.textBoxSelectSurfaceFromGraphics.Name = "textBoxSelectSurfaceFromGraphics";
            this.textBoxSelectSurfaceFromGraphics.Enter += new System.EventHandler( this.textBoxSelectSurfaceFromGraphics_Enter );
            // 
            // timerSelectionHandler
            // 
            this.timerSelectionHandler.Tick += new System.EventHandler( this.timerSelectionHandler_Tick );
            // 
            // pictureBox
            // 
            this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources( this.pictureBox, "pictureBox" );
            this.pictureBox.InitialImage = null;
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // Create2DSurfaceFromCurve
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.pictureBox );
            this.Controls.Add( this.textBoxSelectSurfaceFromGraphics );
            this.Controls.Add( this.labelSelectSurfaceFromGraphics );
            this.Name = "Create2DSurfaceFromCurve";
            this.ShowClearButton = true;
            this.ShowCloseButton = true;
            this.ShowCreateButton = true;
            this.Apply += new System.EventHandler( this.Create2DSurfaceFromCurve_Apply );
            ( (System.ComponentModel.ISupportInitialize)( this.pictureBox ) ).EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Label labelSelectSurfaceFromGraphics;
        private System.Windows.Forms.TextBox textBoxSelectSurfaceFromGraphics;
        private System.Windows.Forms.Timer timerSelectionHandler;
        private System.Windows.Forms.PictureBox pictureBox;
        private System.ComponentModel.IContainer components;
    }
}
