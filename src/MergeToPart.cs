/*
 * Adds a command that merges a selected group of graphic components into a single part and adds
 * that part to the active station. Register wires an enable check and an execute handler to the
 * button. The handler relies on the enable check to guarantee an active station and a single
 * selected group, so it does not recheck for null.
 */
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Selection;
using ABBInternal.GUISupport;

namespace RobotStudio.UI.Modeling
{
    class MergeToPart
    {
        internal static void Register()
        {
            CommandBarButton btn = CommandBarButton.FromID("MergeToPart");

            btn.UpdateCommandUI += new UpdateCommandUIEventHandler(btn_UpdateCommandUI);
            btn.ExecuteCommand += new ExecuteCommandEventHandler(btn_ExecuteCommand);
        }

        static void btn_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            // Enabled only when a station is active and exactly one selected object is a group.
            e.Enabled = Station.ActiveStation != null && SelectedObjects.SingleSelectedObject is GraphicComponentGroup;
        }

        static async void btn_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            GraphicComponentGroup gcg = SelectedObjects.SingleSelectedObject as GraphicComponentGroup;
            ProgressDialog dlg = null;
            try
            {
                dlg = await ProgressDialog.ShowThreaded(UIEnvironment.MainWindow);
                // The dialog shows no progress value while the merge runs.
                dlg.SupportsProgress = false;

                Part part = gcg.MergeToPart();
                // The new part is named after the group plus a resource suffix, and the source
                // group is left where it is.
                part.Name = gcg.Name + ModelingToolResource.MergedPartSuffix;
                Station.ActiveStation.GraphicComponents.Add(part);
                // Clearing the selection first leaves the merged part as the only selected object.
                SelectedObjects.Clear();
                SelectedObjects.Add(part);
            }
            finally
            {
                // dlg stays null if ShowThreaded throws, so Close is only called on a dialog that
                // was created.
                if (dlg != null)
                    dlg.Close();
            }

        }
    }
}
