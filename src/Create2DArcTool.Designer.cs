namespace RobotStudio.UI.Modeling
{
	partial class Create2DArcTool
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private ABB.Robotics.RobotStudio.Stations.Forms.PositionControl positionControl1;
		private ABB.Robotics.RobotStudio.Stations.Forms.PositionControl positionControl2;
		private ABB.Robotics.RobotStudio.Stations.Forms.PositionControl positionControl3;
		private System.Windows.Forms.Label label1;
		private ABB.Robotics.RobotStudio.Stations.Forms.ReferenceComboBox referenceComboBox1;
		private ABB.Robotics.RobotStudio.Stations.Forms.RefCoordSys refCoordSys1;
		private ABB.Robotics.RobotStudio.Stations.Forms.WorldRefCoordSys worldRefCoordSys1;
		private ABB.Robotics.RobotStudio.Stations.Forms.UcsRefCoordSys ucsRefCoordSys1;
		private System.Windows.Forms.PictureBox pictureBox;
		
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Create2DArcTool));
			this.positionControl1 = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
			this.refCoordSys1 = new ABB.Robotics.RobotStudio.Stations.Forms.RefCoordSys();
			this.worldRefCoordSys1 = new ABB.Robotics.RobotStudio.Stations.Forms.WorldRefCoordSys("World");
			this.ucsRefCoordSys1 = new ABB.Robotics.RobotStudio.Stations.Forms.UcsRefCoordSys("UCS");
			this.positionControl2 = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
			this.positionControl3 = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
			this.label1 = new System.Windows.Forms.Label();
			this.referenceComboBox1 = new ABB.Robotics.RobotStudio.Stations.Forms.ReferenceComboBox();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// positionControl1
			// 
			resources.ApplyResources(this.positionControl1, "positionControl1");
			this.positionControl1.ErrorProviderControl = null;
			this.positionControl1.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
			this.positionControl1.Name = "positionControl1";
			this.positionControl1.NumTextBoxes = 3;
			this.positionControl1.ReadOnly = false;
			this.positionControl1.RefCoordSys = this.refCoordSys1;
			this.positionControl1.ShowLabel = true;
			this.positionControl1.VerticalLayout = false;
			// 
			// refCoordSys1
			// 
			this.refCoordSys1.Current = this.worldRefCoordSys1;
			this.refCoordSys1.Items.Add(this.worldRefCoordSys1);
			this.refCoordSys1.Items.Add(this.ucsRefCoordSys1);
			// 
			// worldRefCoordSys1
			// 
			resources.ApplyResources(this.worldRefCoordSys1, "worldRefCoordSys1");
			// 
			// ucsRefCoordSys1
			// 
			resources.ApplyResources(this.ucsRefCoordSys1, "ucsRefCoordSys1");
			// 
			// positionControl2
			// 
			resources.ApplyResources(this.positionControl2, "positionControl2");
			this.positionControl2.ErrorProviderControl = null;
			this.positionControl2.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
			this.positionControl2.Name = "positionControl2";
			this.positionControl2.NumTextBoxes = 3;
			this.positionControl2.ReadOnly = false;
			this.positionControl2.RefCoordSys = this.refCoordSys1;
			this.positionControl2.ShowLabel = true;
			this.positionControl2.VerticalLayout = false;
			// 
			// positionControl3
			// 
			resources.ApplyResources(this.positionControl3, "positionControl3");
			this.positionControl3.ErrorProviderControl = null;
			this.positionControl3.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
			this.positionControl3.Name = "positionControl3";
			this.positionControl3.NumTextBoxes = 3;
			this.positionControl3.ReadOnly = false;
			this.positionControl3.RefCoordSys = this.refCoordSys1;
			this.positionControl3.ShowLabel = true;
			this.positionControl3.VerticalLayout = false;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// referenceComboBox1
			// 
			resources.ApplyResources(this.referenceComboBox1, "referenceComboBox1");
			this.referenceComboBox1.GraphicalFrameSize = 0.25;
			this.referenceComboBox1.GraphicalFrameWidth = 5;
			this.referenceComboBox1.Name = "referenceComboBox1";
			this.referenceComboBox1.RefCoordSys = this.refCoordSys1;
			this.referenceComboBox1.ShowGraphicalFrame = true;
			// 
			// pictureBox
			// 
			this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.pictureBox, "pictureBox");
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.TabStop = false;
			// 
			// Create2DArcTool
			// 
			this.AppendSelectionNameToCaption = false;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pictureBox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.referenceComboBox1);
			this.Controls.Add(this.positionControl3);
			this.Controls.Add(this.positionControl2);
			this.Controls.Add(this.positionControl1);
			this.Name = "Create2DArcTool";
			this.ShowClearButton = true;
			this.ShowCloseButton = true;
			this.ShowCreateButton = true;
			this.Apply += new System.EventHandler(this.Create2DArcTool_Apply);
			this.Load += new System.EventHandler(this.Create2DArcTool_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		public Create2DArcTool()
		{
			InitializeComponent();
		}
	}
}
