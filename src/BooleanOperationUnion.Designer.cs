namespace RobotStudio.UI.Modeling
{
	partial class BooleanOperationUnion
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.TextBox textBoxSecondObject;
		private System.Windows.Forms.Label labelSecondObject;
		private System.Windows.Forms.TextBox textBoxFirstObject;
		private System.Windows.Forms.Label labelFirstObject;
		private System.Windows.Forms.CheckBox checkBoxKeepOriginal;
		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.Timer timerSelectionHandler;
		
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
			if (disposing)
				ABB.Robotics.RobotStudio.Selection.SelectedObjects.ObjectAdded -= new ABB.Robotics.RobotStudio.SelectionEventHandler(Selection_ObjectAdded);

			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BooleanOperationUnion));
			this.textBoxSecondObject = new System.Windows.Forms.TextBox();
			this.labelSecondObject = new System.Windows.Forms.Label();
			this.textBoxFirstObject = new System.Windows.Forms.TextBox();
			this.labelFirstObject = new System.Windows.Forms.Label();
			this.checkBoxKeepOriginal = new System.Windows.Forms.CheckBox();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.timerSelectionHandler = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// textBoxSecondObject
			// 
			resources.ApplyResources(this.textBoxSecondObject, "textBoxSecondObject");
			this.textBoxSecondObject.Name = "textBoxSecondObject";
			this.textBoxSecondObject.Enter += new System.EventHandler(this.textBoxSecondObject_Enter);
			// 
			// labelSecondObject
			// 
			resources.ApplyResources(this.labelSecondObject, "labelSecondObject");
			this.labelSecondObject.Name = "labelSecondObject";
			// 
			// textBoxFirstObject
			// 
			resources.ApplyResources(this.textBoxFirstObject, "textBoxFirstObject");
			this.textBoxFirstObject.Name = "textBoxFirstObject";
			this.textBoxFirstObject.Enter += new System.EventHandler(this.textBoxFirstObject_Enter);
			// 
			// labelFirstObject
			// 
			resources.ApplyResources(this.labelFirstObject, "labelFirstObject");
			this.labelFirstObject.Name = "labelFirstObject";
			// 
			// checkBoxKeepOriginal
			// 
			resources.ApplyResources(this.checkBoxKeepOriginal, "checkBoxKeepOriginal");
			this.checkBoxKeepOriginal.Checked = true;
			this.checkBoxKeepOriginal.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxKeepOriginal.Name = "checkBoxKeepOriginal";
			this.checkBoxKeepOriginal.UseVisualStyleBackColor = true;
			// 
			// pictureBox
			// 
			this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.pictureBox, "pictureBox");
			this.pictureBox.InitialImage = null;
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.TabStop = false;
			// 
			// timerSelectionHandler
			// 
			this.timerSelectionHandler.Tick += new System.EventHandler(this.timerSelectionHandler_Tick);
			// 
			// BooleanOperationUnion
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.textBoxSecondObject);
			this.Controls.Add(this.labelSecondObject);
			this.Controls.Add(this.textBoxFirstObject);
			this.Controls.Add(this.labelFirstObject);
			this.Controls.Add(this.checkBoxKeepOriginal);
			this.Controls.Add(this.pictureBox);
			this.Name = "BooleanOperationUnion";
			this.ShowClearButton = true;
			this.ShowCloseButton = true;
			this.ShowCreateButton = true;
			this.Apply += new System.EventHandler(this.BooleanOperationUnion_Apply);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion


	}
}
