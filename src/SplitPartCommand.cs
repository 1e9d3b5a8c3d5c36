/*
 * Adds a command that replaces a selected part with a group hierarchy built from its mesh. The
 * hierarchy has one subgroup per body, and each subgroup holds one single-face part per face. The
 * execute handler builds the hierarchy with SplitPart, swaps it in for the part in the part's
 * parent, and selects the new group.
 */
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Selection;
using ABBInternal.GUISupport;

namespace RobotStudio.UI.Modeling
{
    class SplitPartCommand
    {
        internal static void Register()
        {
            CommandBarButton btn = CommandBarButton.FromID("SplitPart");

            btn.UpdateCommandUI += new UpdateCommandUIEventHandler(btn_UpdateCommandUI);
            btn.ExecuteCommand += new ExecuteCommandEventHandler(btn_ExecuteCommand);
        }

        static void btn_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            Part part = SelectedObjects.SingleSelectedObject as Part;
            // Enabled only when a station is active and the single selected part has HasGeometry
            // false.
            e.Enabled = Station.ActiveStation != null && part != null && !part.HasGeometry;
        }

        static async void btn_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            Part part = SelectedObjects.SingleSelectedObject as Part;
            ProgressDialog dlg = null;
            try
            {
                dlg = await ProgressDialog.ShowThreaded(UIEnvironment.MainWindow);
                dlg.SupportsProgress = false;

                GraphicComponentGroup group = SplitPart(part);
                // The cast throws InvalidCastException if the part's parent does not implement
                // IHasGraphicComponents. The original part is removed before the group is added.
                IHasGraphicComponents parent = (IHasGraphicComponents)part.Parent;
                parent.GraphicComponents.Remove(part);
                parent.GraphicComponents.Add(group);
                SelectedObjects.Clear();
                SelectedObjects.Add(group);
            }
            finally
            {
                if (dlg != null)
                    dlg.Close();
            }

        }

        private static GraphicComponentGroup SplitPart(Part part)
        {
            GraphicComponentGroup group = new GraphicComponentGroup();
            group.Name = part.Name;
            // The group takes over the part's name and transform, so the face parts beneath it are
            // positioned relative to the part's old frame.
            group.Transform.Matrix = part.Transform.Matrix;
            MeshPart meshPart = part.Mesh.Closest(DetailLevels.Fine);
            // When Closest returns null, the empty group is still returned and replaces the part.
            if (meshPart == null)
                return group;
            for (int i = 0; i < meshPart.Bodies.Count; i++)
            {
                MeshBody body = meshPart.Bodies[i];
                GraphicComponentGroup groupBody = new GraphicComponentGroup();
                // Names are one-based and face numbering restarts for each body. For example, two
                // bodies of three faces each give Body1 and Body2, each holding Face1 to Face3.
                groupBody.Name = $"Body{i + 1}";
                group.GraphicComponents.Add(groupBody);
                for (int j = 0; j < body.Faces.Count; j++)
                {
                    MeshFace face = body.Faces[j];
                    Part partFace = new Part();
                    partFace.Name = $"Face{j + 1}";
                    MeshPart faceBodyMeshPart = new MeshPart();
                    MeshBody faceBodyMeshBody = new MeshBody();
                    // Each face is cloned into its own one-body mesh, stored only at the Fine
                    // level. Rebuild runs after that level has been assigned.
                    faceBodyMeshBody.Faces.Add(face.Clone());
                    faceBodyMeshPart.Bodies.Add(faceBodyMeshBody);
                    partFace.Mesh[DetailLevels.Fine] = faceBodyMeshPart;
                    partFace.Mesh.Rebuild();
                    groupBody.GraphicComponents.Add(partFace);
                }
            }
            return group;
        }
    }
}
