using ABB.Robotics.RobotStudio;
using ABBInternal.StationLogic;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABB.Robotics.RobotStudio.Stations;

namespace RobotStudio.UI.Modeling
{
	public class Create2DBorderAroundSurfaceTool : ToolControlBase
	{
		private ObjectSelectionControl objectSelectionControl1;

		private IContainer components;

		public Create2DBorderAroundSurfaceTool()
		{
			InitializeComponent();
			objectSelectionControl1.AddValidType(typeof(Face));
			ProjectObject projectObject = Selection.SelectedObjects.SingleSelectedObject as ProjectObject;
			if (projectObject != null && projectObject is Face)
			{
				objectSelectionControl1.SelectedObject = projectObject;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Create2DBorderAroundSurfaceTool));
			objectSelectionControl1 = new ObjectSelectionControl();
			SuspendLayout();
			resources.ApplyResources(objectSelectionControl1, "objectSelectionControl1");
			objectSelectionControl1.AutoSelectNextControl = true;
			objectSelectionControl1.Filter = null;
			objectSelectionControl1.InitialText = "";
			objectSelectionControl1.Name = "objectSelectionControl1";
			objectSelectionControl1.ReadOnly = false;
			objectSelectionControl1.SelectedObject = null;
			objectSelectionControl1.Enter += new EventHandler(objectSelectionControl1_Enter);
			AppendSelectionNameToCaption = false;
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(objectSelectionControl1);
			base.Name = "Create2DBorderAroundSurfaceTool";
			base.ShowClearButton = true;
			base.ShowCloseButton = true;
			base.ShowCreateButton = true;
			base.Apply += Create2DBorderAroundSurfaceTool_Apply;
			base.Clear += Create2DBorderAroundSurfaceTool_Clear;
			ResumeLayout(false);
		}

		private void Create2DBorderAroundSurfaceTool_Apply(object sender, EventArgs e)
		{
			Face face = objectSelectionControl1.SelectedObject as Face;
			if (face == null)
			{
				MessageBox.Show(ModelingToolResource.CREATE_2D_BORDER_AROUND_SURFACE_NO_FACE);
				return;
			}
			Project.UndoContext.BeginUndoStep();
			try
			{
				Body body = Body.CreateBorderAroundFace(face);
				if (body == null)
				{
					return;
				}
				Station activeStation = Station.ActiveStation;
				Part part = new Part();
				part.Bodies.Add(body);
				activeStation.GraphicComponents.Add(part);
				part.Transform.Matrix = face.Body.Transform.GlobalMatrix;
				string uniqueNameForType = NamingManager.GetUniqueNameForType(typeof(Part), activeStation);
				part.Name = uniqueNameForType;
				Logger.AddMessage(new LogMessage(string.Format(ModelingToolResource.BORDER_CREATED, uniqueNameForType), LogMessageSeverity.Information));
				Selection.SelectedObjects.Clear();
				Selection.SelectedObjects.Add(part, SelectionReason.Select);
			}
			finally
			{
				Project.UndoContext.EndUndoStep();
			}
		}

		private void objectSelectionControl1_Enter(object sender, EventArgs e)
		{
			SelectionModeHelper.SetSelectionMode(SelectionModes.Face);
		}

		protected override bool ValidateToolControl()
		{
			return objectSelectionControl1.SelectedObject != null;
		}

		private void Create2DBorderAroundSurfaceTool_Clear(object sender, EventArgs e)
		{
			objectSelectionControl1.SelectedObject = null;
		}
	}
}
