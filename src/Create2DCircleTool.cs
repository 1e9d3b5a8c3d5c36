/*
 * Creates a circle from a center point, an orientation and a radius entered in a chosen reference
 * frame (World or UCS), and adds it as a new part in the active station. The radius and diameter
 * boxes are kept in step: Enter and Leave handlers set a focus flag, and only the focused box's
 * ValueChanged writes the other box. Apply checks the radius through ValidateToolControl and then
 * creates, names, logs and selects the circle inside one undo step.
 */
using System;
using System.Windows.Forms;

using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;

namespace RobotStudio.UI.Modeling
{
	public class Create2DCircleTool : ABB.Robotics.RobotStudio.Stations.Forms.ToolControlBase
	{
		#region Private Variables
		private ABB.Robotics.RobotStudio.Stations.Forms.PositionControl positionControlCenterPoint;
		private ABB.Robotics.RobotStudio.Stations.Forms.OrientationControl orientationControl;
		private ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox numericTextBoxRadius;
		private System.Windows.Forms.Label labelReference;
		private ABB.Robotics.RobotStudio.Stations.Forms.ReferenceComboBox referenceComboBox;
		private ABB.Robotics.RobotStudio.Stations.Forms.RefCoordSys refCoordSys;
		private ABB.Robotics.RobotStudio.Stations.Forms.WorldRefCoordSys worldRefCoordSys;
		private ABB.Robotics.RobotStudio.Stations.Forms.UcsRefCoordSys ucsRefCoordSys;
		private System.ComponentModel.IContainer components;
		private NumericTextBox numericTextBoxDiameter;
		private System.Windows.Forms.PictureBox pictureBox;
		/// <summary>
		/// These flags are true only while their box has focus. Only edits made by the user in that
		/// box update the other box; values set from code do not.
		/// </summary>
		private bool m_FocusOnRadiusControl;
		private bool m_FocusOnDiameterControl;
		#endregion

		#region Construction/Destruction
		public Create2DCircleTool()
		{
			InitializeComponent();	
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Protected Methods
		// Checks the user input data for validity
		protected override bool ValidateToolControl()
		{
			double radius = numericTextBoxRadius.Value;

			// The text boxes accept -1e9 to 1e9, but a valid radius must be strictly positive and
			// below 1e8. The starting value of 0 is therefore rejected until the user enters a
			// radius.
			if ( (radius <= 0.0) || (radius >= 1.0E+008) )
			{
				return false;
			}

			return true;
		}
		#endregion

		#region Windows Form Code

#pragma warning disable 1591		
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Create2DCircleTool));
			this.positionControlCenterPoint = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
			this.refCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.RefCoordSys();
			this.worldRefCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.WorldRefCoordSys("World");
			this.ucsRefCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.UcsRefCoordSys("UCS");
			this.orientationControl = new ABB.Robotics.RobotStudio.Stations.Forms.OrientationControl();
			this.numericTextBoxRadius = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
			this.labelReference = new System.Windows.Forms.Label();
			this.referenceComboBox = new ABB.Robotics.RobotStudio.Stations.Forms.ReferenceComboBox();
			this.numericTextBoxDiameter = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.SuspendLayout();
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
			// refCoordSys
			// 
			this.refCoordSys.Current = this.worldRefCoordSys;
			this.refCoordSys.Items.Add(this.worldRefCoordSys);
			this.refCoordSys.Items.Add(this.ucsRefCoordSys);
			// 
			// worldRefCoordSys
			// 
			resources.ApplyResources(this.worldRefCoordSys, "worldRefCoordSys");
			// 
			// ucsRefCoordSys
			// 
			resources.ApplyResources(this.ucsRefCoordSys, "ucsRefCoordSys");
			// 
			// orientationControl
			// 
			resources.ApplyResources(this.orientationControl, "orientationControl");
			this.orientationControl.ErrorProviderControl = null;
			this.orientationControl.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Angle;
			this.orientationControl.Name = "orientationControl";
			this.orientationControl.NumTextBoxes = 3;
			this.orientationControl.ReadOnly = false;
			this.orientationControl.ShowLabel = true;
			this.orientationControl.VerticalLayout = false;
			// 
			// numericTextBoxRadius
			// 
			resources.ApplyResources(this.numericTextBoxRadius, "numericTextBoxRadius");
			this.numericTextBoxRadius.ErrorProviderControl = null;
			this.numericTextBoxRadius.MaxValue = 1E+09;
			this.numericTextBoxRadius.MinValue = -1E+09;
			this.numericTextBoxRadius.Name = "numericTextBoxRadius";
			this.numericTextBoxRadius.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
			this.numericTextBoxRadius.ReadOnly = false;
			this.numericTextBoxRadius.ShowLabel = true;
			this.numericTextBoxRadius.StepSize = 1;
			this.numericTextBoxRadius.UserEdited = false;
			this.numericTextBoxRadius.Value = 0;
			this.numericTextBoxRadius.ValueChanged += new System.EventHandler(this.numericTextBoxRadius_ValueChanged);
			this.numericTextBoxRadius.Enter += new System.EventHandler(this.numericTextBoxRadius_Enter);
			this.numericTextBoxRadius.Leave += new System.EventHandler(this.numericTextBoxRadius_Leave);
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
			// numericTextBoxDiameter
			// 
			resources.ApplyResources(this.numericTextBoxDiameter, "numericTextBoxDiameter");
			this.numericTextBoxDiameter.ErrorProviderControl = null;
			this.numericTextBoxDiameter.MaxValue = 1E+09;
			this.numericTextBoxDiameter.MinValue = -1E+09;
			this.numericTextBoxDiameter.Name = "numericTextBoxDiameter";
			this.numericTextBoxDiameter.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
			this.numericTextBoxDiameter.ReadOnly = false;
			this.numericTextBoxDiameter.ShowLabel = true;
			this.numericTextBoxDiameter.StepSize = 1;
			this.numericTextBoxDiameter.UserEdited = false;
			this.numericTextBoxDiameter.Value = 0;
			this.numericTextBoxDiameter.ValueChanged += new System.EventHandler(this.numericTextBoxDiameter_ValueChanged);
			this.numericTextBoxDiameter.Enter += new System.EventHandler(this.numericTextBoxDiameter_Enter);
			this.numericTextBoxDiameter.Leave += new System.EventHandler(this.numericTextBoxDiameter_Leave);
			// 
			// pictureBox
			// 
			this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.pictureBox, "pictureBox");
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.TabStop = false;
			// 
			// Create2DCircleTool
			// 
			this.AppendSelectionNameToCaption = false;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pictureBox);
			this.Controls.Add(this.numericTextBoxDiameter);
			this.Controls.Add(this.labelReference);
			this.Controls.Add(this.referenceComboBox);
			this.Controls.Add(this.numericTextBoxRadius);
			this.Controls.Add(this.orientationControl);
			this.Controls.Add(this.positionControlCenterPoint);
			this.Name = "Create2DCircleTool";
			this.ShowClearButton = true;
			this.ShowCloseButton = true;
			this.ShowCreateButton = true;
			this.Apply += new System.EventHandler(this.Create2DCircleTool_Apply);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout(false);

		}
#pragma warning restore 1591
		#endregion

		#region Private Methods
		// Checks the user input for valid data
		private bool UserInputIsOK()
		{
			// This only delegates to ValidateToolControl.
			return ValidateToolControl();
		}

		/// <summary>
		/// Create a circle. It will be added to the active station.
		/// </summary>
		private void CreateCircle()
		{
			Vector3 centerPoint = this.positionControlCenterPoint.Value;
			Vector3 orientation = this.orientationControl.Value;
			double radius = this.numericTextBoxRadius.Value;

			// Calculate the transformation matrix
			Matrix4 transformMatrix = refCoordSys.Current.Transform.GlobalMatrix * new Matrix4( centerPoint, orientation );

			// Create a curve
			Station station = Station.ActiveStation;
			Part part = new Part();
			// The circle is made at the origin and then placed entirely by transformMatrix on the
			// body.
			Body body = Body.CreateCircle( Matrix4.Identity, radius );
			part.Bodies.Add( body );
			station.GraphicComponents.Add( part );
			body.Transform.Matrix = transformMatrix;
			string name = ABBInternal.StationLogic.NamingManager.GetUniqueNameForType( typeof( Part ), station );
			part.Name = name;

			// Write it to the Output window; hyperlinked.
			Logger.AddMessage( new LogMessage( string.Format( ModelingToolResource.CURVE_CREATED, name ) ) );
			
			// Select it
			ABB.Robotics.RobotStudio.Selection.SelectedObjects.Clear();
			ABB.Robotics.RobotStudio.Selection.SelectedObjects.Add( part );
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
		/// Updates the diameter when the radius is changed.
		/// </summary>
		private void numericTextBoxRadius_ValueChanged(object sender, EventArgs e)
		{
			// Example: typing radius 5 sets diameter 10. If that assignment raises the diameter's
			// ValueChanged, its focus flag is false, so nothing is written back and there is no
			// update loop.
			if (m_FocusOnRadiusControl)
			{
				numericTextBoxDiameter.Value = this.numericTextBoxRadius.Value  * 2;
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
		/// Updates the radius when the diameter is changed.
		/// </summary>
		private void numericTextBoxDiameter_ValueChanged(object sender, EventArgs e)
		{
			if (m_FocusOnDiameterControl)
			{
				// Example: a diameter of 7 sets the radius to 3.5. The radius flag is false here,
				// which stops the echo back to the diameter.
				this.numericTextBoxRadius.Value = numericTextBoxDiameter.Value / 2;
			}
		}

		#endregion

		private void Create2DCircleTool_Apply(object sender, EventArgs e)
		{
			// Check input before actually generating the object
			if(UserInputIsOK())
			{
				// The finally block closes the undo step even if CreateCircle throws.
				Project.UndoContext.BeginUndoStep();
				try
				{
					// Generate a circle
					CreateCircle();
				}
				finally
				{
					Project.UndoContext.EndUndoStep();
				}
			}
		}
	}
}
