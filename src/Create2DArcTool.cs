/*
 * Creates a curve part holding an arc through three points entered in position controls, in the
 * chosen reference frame. Apply first validates that the points are distinct and not collinear,
 * showing a message otherwise. It then converts the points to global coordinates and builds the
 * arc relative to the first point. The arc is added as a uniquely named part to the active
 * station, logged and selected, all within one undo step.
 */
using System;
using System.Windows.Forms;
using ABB.Robotics;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABBInternal.StationLogic;

namespace RobotStudio.UI.Modeling
{
	public partial class Create2DArcTool : ToolControlBase
	{

		private void Create2DArcTool_Apply(object sender, EventArgs e)
		{
			if (this.userInputIsOK())
			{
				Project.UndoContext.BeginUndoStep();

				try
				{
					Vector3 point1 = this.positionControl1.Value;
					Vector3 point2 = this.positionControl2.Value;
					Vector3 point3 = this.positionControl3.Value;

					// The points are entered relative to the frame picked in the combo box; its
					// global matrix converts them to station coordinates.
					Matrix4 matrix = this.refCoordSys1.Current.Transform.GlobalMatrix;

					point1 = matrix.MultiplyPoint(point1);
					point2 = matrix.MultiplyPoint(point2);
					point3 = matrix.MultiplyPoint(point3);

					Station station = Station.ActiveStation;
					Part part = new Part();

					// The arc is built at the origin from the other two points' offsets from
					// point1; its transform is then set from point1 once the part is in the
					// station.
					Body arc = Body.CreateArc(new ABB.Robotics.Math.Vector3(0, 0, 0), point3 - point1, point2 - point1);

					part.Bodies.Add(arc);
					station.GraphicComponents.Add(part);
					arc.Transform.Matrix = new ABB.Robotics.Math.Matrix4(point1);

					string uniquePartName = NamingManager.GetUniqueNameForType(typeof(Part), station);
					part.Name = uniquePartName;

					Logger.AddMessage(new LogMessage(
						string.Format(ModelingToolResource.CURVE_CREATED, uniquePartName),
						LogMessageSeverity.Information));

					// Select the new curve
					Selection.SelectedObjects.Clear();
					Selection.SelectedObjects.Add(part, SelectionReason.Main);
				}
				finally
				{
					Project.UndoContext.EndUndoStep();
				}
			}
		}

		private bool userInputIsOK()
        {
            // On failure the user sees a message and focus returns to the first point.
            if (!this.ValidateToolControl())
            {
                MessageBox.Show(ModelingToolResource.CREATE_2D_ARC_INVALID_POINTS);
                this.positionControl1.Focus();
                return false;
            }
            return true;
		}


		protected override bool ValidateToolControl()
		{
			ABB.Robotics.Math.Vector3 point1 = this.positionControl1.Value;
			ABB.Robotics.Math.Vector3 point2 = this.positionControl2.Value;
			ABB.Robotics.Math.Vector3 point3 = this.positionControl3.Value;

			// Check if the points are distinct (they should be at least 1e-5 units away from each other)
			double test12 = (point1 - point2).Length();
			double test23 = (point2 - point3).Length();
			double test13 = (point1 - point3).Length();

			// The distance check runs first, so the vectors normalized below never have zero
			// length.
			if (test12 < 0.00001 || test23 < 0.00001 || test13 < 0.00001)
			{
				return false;
			}

			// Compute the dot product of the directions, to ensure they are not co-linear
			Vector3 a = point2 - point1;
			Vector3 b = point3 - point1;
			a.Normalize();
			b.Normalize();
			// The normalized dot is the cosine of the angle at point1: (0,0,0),(1,0,0),(2,0,0)
			// gives 1 and is rejected, while (0,0,0),(1,0,0),(0,1,0) gives 0 and passes.
			if (Math.Abs(a.Dot(b)) > 0.99999)
			{
				return false;
			}

			return true;
		}

		private void Create2DArcTool_Load(object sender, EventArgs e)
		{

		}
	}
}
