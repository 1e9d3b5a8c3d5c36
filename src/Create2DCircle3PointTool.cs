/*
 * Creates a circle through three user-entered points and adds it as a new part in the active
 * station. The points are read in the frame chosen in the reference combo box (World or UCS),
 * converted to global coordinates, and passed to MathFunctions.ThreePointCircle, which yields the
 * radius, center and plane normal. From these the Apply handler builds a frame centered on the
 * circle, then creates, names, logs and selects the part inside one undo step. ValidateToolControl
 * returns false when any two entered points nearly coincide, and colinear points produce a message
 * box instead of a part.
 */
using System;
using System.Windows.Forms;

using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;

namespace RobotStudio.UI.Modeling
{
	public class Create2DCircle3PointTool : ABB.Robotics.RobotStudio.Stations.Forms.ToolControlBase
	{
		private ABB.Robotics.RobotStudio.Stations.Forms.PositionControl positionControl1;
		private ABB.Robotics.RobotStudio.Stations.Forms.PositionControl positionControl2;
		private ABB.Robotics.RobotStudio.Stations.Forms.PositionControl positionControl3;
		private System.Windows.Forms.Label label1;
		private ABB.Robotics.RobotStudio.Stations.Forms.ReferenceComboBox referenceComboBox1;
		private ABB.Robotics.RobotStudio.Stations.Forms.RefCoordSys refCoordSys1;
		private ABB.Robotics.RobotStudio.Stations.Forms.WorldRefCoordSys worldRefCoordSys1;
		private ABB.Robotics.RobotStudio.Stations.Forms.UcsRefCoordSys ucsRefCoordSys1;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox pictureBox;

		public Create2DCircle3PointTool()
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

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( Create2DCircle3PointTool ) );
			this.positionControl1 = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
			this.refCoordSys1 = new ABB.Robotics.RobotStudio.Stations.Forms.RefCoordSys();
			this.worldRefCoordSys1 = new ABB.Robotics.RobotStudio.Stations.Forms.WorldRefCoordSys( "World" );
			this.ucsRefCoordSys1 = new ABB.Robotics.RobotStudio.Stations.Forms.UcsRefCoordSys( "UCS" );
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
			resources.ApplyResources( this.positionControl1, "positionControl1" );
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
			this.refCoordSys1.Items.Add( this.worldRefCoordSys1 );
			this.refCoordSys1.Items.Add( this.ucsRefCoordSys1 );
			// 
			// worldRefCoordSys1
			// 
			resources.ApplyResources( this.worldRefCoordSys1, "worldRefCoordSys1" );
			// 
			// ucsRefCoordSys1
			// 
			resources.ApplyResources( this.ucsRefCoordSys1, "ucsRefCoordSys1" );
			// 
			// positionControl2
			// 
			resources.ApplyResources( this.positionControl2, "positionControl2" );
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
			resources.ApplyResources( this.positionControl3, "positionControl3" );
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
			resources.ApplyResources( this.label1, "label1" );
			this.label1.Name = "label1";
			// 
			// referenceComboBox1
			// 
			resources.ApplyResources( this.referenceComboBox1, "referenceComboBox1" );
			this.referenceComboBox1.GraphicalFrameSize = 0.25;
			this.referenceComboBox1.GraphicalFrameWidth = 5;
			this.referenceComboBox1.Name = "referenceComboBox1";
			this.referenceComboBox1.RefCoordSys = this.refCoordSys1;
			this.referenceComboBox1.ShowGraphicalFrame = true;
			// 
			// pictureBox
			// 
			this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources( this.pictureBox, "pictureBox" );
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.TabStop = false;
			// 
			// Create2DCircle3PointTool
			// 
			this.AppendSelectionNameToCaption = false;
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.pictureBox );
			this.Controls.Add( this.label1 );
			this.Controls.Add( this.referenceComboBox1 );
			this.Controls.Add( this.positionControl3 );
			this.Controls.Add( this.positionControl2 );
			this.Controls.Add( this.positionControl1 );
			this.Name = "Create2DCircle3PointTool";
			this.ShowClearButton = true;
			this.ShowCloseButton = true;
			this.ShowCreateButton = true;
			this.Apply += new System.EventHandler( this.Create2DCircle3PointTool_Apply );
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout( false );

		}

		private void Create2DCircle3PointTool_Apply( object sender, EventArgs e )
		{
			Vector3 point1 = this.positionControl1.Value;
			Vector3 point2 = this.positionControl2.Value;
			Vector3 point3  = this.positionControl3.Value;

			double radius = 0;
			Vector3 centerPoint = new Vector3();
			Vector3 zAxis = new Vector3();
			// Entered points are relative to the selected reference frame, so multiplying by its
			// global matrix converts them to world coordinates before the circle is computed.
			Matrix4 matrix = this.refCoordSys1.Current.Transform.GlobalMatrix;
			point1 = matrix.MultiplyPoint( point1 );
			point2 = matrix.MultiplyPoint( point2 );
			point3 = matrix.MultiplyPoint( point3 );

			// A false result means no circle fits the points (they lie on one line), and the else
			// branch reports that.
			if(MathFunctions.ThreePointCircle( point1, point2, point3, out radius, out centerPoint, out zAxis ))
			{
				// Building the transformation matrix
				Matrix4 transformMatrix = new Matrix4( centerPoint );

				// Calculating the X,Y axes
				zAxis.Normalize();
				// The Y axis runs from the first point to the center and lies in the circle plane,
				// so Y × Z gives an X axis that completes a right-handed frame; normalizing again
				// absorbs rounding.
				Vector3 yAxis = centerPoint - point1;
				yAxis.Normalize();
				Vector3 xAxis = yAxis.Cross( zAxis );
				xAxis.Normalize();

				// Direction rows use w = 0 so they carry no translation; the center placed by the
				// constructor stays the origin.
				transformMatrix.z = new Vector4( zAxis, 0 );
				transformMatrix.y = new Vector4( yAxis, 0 );
				transformMatrix.x = new Vector4( xAxis, 0 );

				// The try/finally makes sure the undo step is closed even if part creation throws,
				// so everything inside undoes as one action.
				Project.UndoContext.BeginUndoStep();
				try
				{
					// Create a curve
					Station station = Station.ActiveStation;
					Part part = new Part();
					// The circle is built around the local origin, and all of its placement comes
					// from transformMatrix assigned to the body below.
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
				finally
				{
					Project.UndoContext.EndUndoStep();
				}
			}
			else
			{
				MessageBox.Show( ModelingToolResource.CREATE_2D_CIRCLE_THREE_POINT_COLINEAR );
			}
		}

		protected override bool ValidateToolControl()
		{
			Vector3 point1 = this.positionControl1.Value;
			Vector3 point2 = this.positionControl2.Value;
			Vector3 point3  = this.positionControl3.Value;

			// Three comparisons cover every pair. The raw entered values are checked, which is
			// fine because all three share one frame.
			if(point1.AlmostEquals(point2))
				return false;
			if(point1.AlmostEquals(point3))
				return false;
			if(point2.AlmostEquals(point3))
				return false;

			return true;
		}
	}
}
