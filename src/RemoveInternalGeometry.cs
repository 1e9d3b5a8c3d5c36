/*
 * Wires a command button that, after a yes/no confirmation the user can hide, removes internal
 * geometry from each selected part while a progress dialog is shown. It then logs how many bodies,
 * faces and triangles each part lost.
 */
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABBInternal.GUISupport;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace RobotStudio.UI.Modeling
{
	internal class RemoveInternalGeometry
	{
		internal static void Register()
		{
			CommandBarButton commandBarButton = CommandBarButton.FromID("PartRemoveInternalGeometry");

			commandBarButton.UpdateCommandUI += btn_UpdateCommandUI;
			commandBarButton.ExecuteCommand += btn_ExecuteCommand;
		}

		private static void btn_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
		{
			string question = ModelingToolResource.RemoveInternalGeoQuestion;
			string caption = CommandBarButton.FromID("PartRemoveInternalGeometry").Caption;

			// Work starts only on a Yes answer, and the returned task is handed back through
			// CompletionTask rather than awaited here.
			if (ShellTaskDialog.ShowHideableMessage(question, caption, MessageBoxButtons.YesNo, "PartRemoveInternalGeometry", MessageBoxIcon.Question, false, DialogResult.Yes) == DialogResult.Yes)
			{
				e.CompletionTask = Execute();
			}
		}

		private static void btn_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
		{
			// The button is enabled only for a non-empty selection in which every object is a Part
			// whose Library is null, so a single non-part object disables it.
			e.Enabled = Selection.SelectedObjects.Count > 0 && Selection.SelectedObjects.All(o => o is Part && ((Part)o).Library == null);
		}

		private static async Task Execute()
		{
			var dlg = await ProgressDialog.ShowThreaded(UIEnvironment.MainWindow);
			dlg.SupportsProgress = false;

			try
			{
				foreach (Part part in Selection.SelectedObjects.OfType<Part>())
				{
					dlg.SetState(part.ToString());

					// Mesh info is read before and after the removal so the log reports
					// differences; for example, 120 faces before and 80 after logs 40.
					MeshInfo infoBefore = part.Mesh.GetInfo();
					await part.RemoveInternalGeometry();
					MeshInfo infoAfter = part.Mesh.GetInfo();

					Logger.AddMessage(string.Format(ModelingToolResource.RemoveInternalGeoMsg, part, infoBefore.NumberOfBodies - infoAfter.NumberOfBodies, infoBefore.NumberOfFaces - infoAfter.NumberOfFaces, infoBefore.NumberOfTriangles - infoAfter.NumberOfTriangles));
				}
			}
			finally
			{
				// The dialog is closed in finally, so it goes away even when a removal throws.
				dlg.Close();
			}
		}
	}
}
