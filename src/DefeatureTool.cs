/*
 * Removes small features from the bodies in the current selection, using the three values entered
 * for blends, chamfers and holes. The preview button only finds the matching faces, highlights
 * them in cyan and records them in highlightedFaces. Apply replaces each body with a defeatured
 * copy and logs how many faces, triangles and bytes were removed. ClearPreview runs before either
 * action and whenever the tool is deactivated or the selection changes, so highlights from an
 * earlier preview are removed before the bodies change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using RobotStudio.API.Internal;
using ABBInternal.GUISupport;

namespace RobotStudio.UI.Modeling
{
    public partial class DefeatureTool : ABB.Robotics.RobotStudio.Stations.Forms.ToolControlBase
    {
        /// <summary>
        /// Faces that carry the preview highlight. ClearPreview removes the render state from each
        /// one before it empties the list.
        /// </summary>
        List<Face> highlightedFaces = new List<Face>();

        public DefeatureTool()
        {
            InitializeComponent();
        }

        void DefeatureTool_Deactivate(object sender, EventArgs e)
        {
            ClearPreview();
        }

        void DefeatureTool_SelectionChanged(object sender, EventArgs e)
        {
            ClearPreview();
        }

        async void buttonPreview_Click(object sender, EventArgs e)
        {
            ProgressDialog dlg = null;
            try
            {
                ClearPreview();

                Cursor.Current = Cursors.WaitCursor;
                // Each body gets an equal slice of the progress range. Example: with 4 bodies the
                // step is 0.25, and body 1 reports between 0.25 and 0.49975, because the 0.999
                // factor ends each slice just below the start of the next.
                dlg = await ProgressDialog.ShowThreaded(UIEnvironment.MainWindow);
                dlg.SupportsProgress = true;
                dlg.SetState(ModelingToolResource.Defeature);

                // The highlight changes are added to an undo step that the finally block ends. The
                // catch block cancels that step first when something fails.
                Project.UndoContext.AppendToUndoStep(null);

                var bodies = GetBodies();
                // With no bodies the step is infinite, but the loop never runs, so the value is
                // not used.
                var stepSize = 1.0 / bodies.Count;

                for (int i = 0; i < bodies.Count; ++i)
                {
                    Body body = bodies[i];
                    var pw = new ProgressWrapper(dlg, stepSize * i, stepSize * (i + .999));

                    foreach (var face in body.FindFeatures(
                        numericTextBoxBlends.Value, numericTextBoxChamfers.Value, numericTextBoxHoles.Value,
                        pw.SetProgress))
                    {
                        ((IGfxObject)face).Gfx.AddRenderState(GfxRenderStateUsage.Gui, Color.Cyan, 0);
                        highlightedFaces.Add(face);
                    }
                }

                Logger.AddMessage(new LogMessage(string.Format(ModelingToolResource.DefeaturePreview, highlightedFaces.Count)));
            }
            catch (Exception ex)
            {
                Project.UndoContext.CancelUndoStep(CancelUndoStepType.Cancel);
                ABB.Robotics.RobotStudio.Diagnostics.ApplicationLogger.LogException(ex);
            }
            finally
            {
                Project.UndoContext.EndUndoStep();
                if (dlg != null)
                    dlg.Close();
                Cursor.Current = Cursors.Default;
            }
        }

        async void DefeatureTool_Apply(object sender, EventArgs e)
        {
            ProgressDialog dlg = null;
            try
            {
                ClearPreview();

                Cursor.Current = Cursors.WaitCursor;
                dlg = await ProgressDialog.ShowThreaded(UIEnvironment.MainWindow);
                dlg.SupportsProgress = true;
                dlg.SetState(ModelingToolResource.Defeature);
                // The tool opens its own undo step because UseDefaultUndoStep is false in the
                // designer, so the whole run is one undo action, or it is cancelled on failure.
                Project.UndoContext.BeginUndoStep(ModelingToolResource.Defeature);

                int removedFaces = 0, removedTriangles = 0, gainedSize = 0;
                MeshInfo oldMeshInfo = new MeshInfo();
                Part currentPart = null;

                var bodies = GetBodies();
                var stepSize = 1.0 / bodies.Count;

                for (int i = 0; i < bodies.Count; ++i)
                {
                    Body body = bodies[i];
                    ProgressWrapper pw = new ProgressWrapper(dlg, stepSize * i, stepSize * (i + .999));
                    // Mesh statistics are taken per part. When the loop reaches a body of a
                    // different part, the previous part's difference is added to the totals and
                    // the new part's mesh info becomes the baseline. A part is counted once only
                    // when its bodies come one after another, as GetBodies lists them for a
                    // selected part.
                    if (body.Parent != currentPart)
                    {
                        if (currentPart != null)
                        {
                            MeshInfo newMeshInfo = currentPart.Mesh.GetInfo();
                            removedFaces += oldMeshInfo.NumberOfFaces - newMeshInfo.NumberOfFaces;
                            removedTriangles += oldMeshInfo.NumberOfTriangles - newMeshInfo.NumberOfTriangles;
                            gainedSize += oldMeshInfo.PersistentBytes - newMeshInfo.PersistentBytes;
                        }
                        currentPart = body.Parent as Part;
                        oldMeshInfo = currentPart.Mesh.GetInfo();
                    }

                    var newBody = body.Defeature(
                    numericTextBoxBlends.Value, numericTextBoxChamfers.Value, numericTextBoxHoles.Value,
                    pw.SetProgress);

                    // The defeatured copy takes the original body's place in the same part.
                    currentPart.Bodies.Remove(body);
                    currentPart.Bodies.Add(newBody);
                }

                // The last part is measured here because no later body triggers its measurement
                // inside the loop.
                if (currentPart != null)
                {
                    MeshInfo newMeshInfo = currentPart.Mesh.GetInfo();
                    removedFaces += oldMeshInfo.NumberOfFaces - newMeshInfo.NumberOfFaces;
                    removedTriangles += oldMeshInfo.NumberOfTriangles - newMeshInfo.NumberOfTriangles;
                    gainedSize += oldMeshInfo.PersistentBytes - newMeshInfo.PersistentBytes;
                }
                
                Logger.AddMessage(new LogMessage(string.Format(ModelingToolResource.DefeatureApply, removedFaces, removedTriangles, gainedSize)));
            }
            catch (Exception ex)
            {
                Project.UndoContext.CancelUndoStep(CancelUndoStepType.Cancel);
                ABB.Robotics.RobotStudio.Diagnostics.ApplicationLogger.LogException(ex);
            }
            finally
            {
                Project.UndoContext.EndUndoStep();
                if (dlg != null)
                    dlg.Close();
                Cursor.Current = Cursors.Default;
            }
        }

        void ClearPreview()
        {
            // Removes the cyan highlight from every previewed face and forgets them, so a later
            // preview starts from an empty list.
            foreach (var face in highlightedFaces)
                ((IGfxObject)face).Gfx.RemoveRenderState(GfxRenderStateUsage.Gui, 0);
            highlightedFaces.Clear();
        }

        /// <summary>
        /// A selected part contributes all its bodies. A body selected along with its part appears
        /// once.
        /// </summary>
        List<Body> GetBodies()
        {
            List<Body> bodies = new List<Body>();
            foreach (var i in Selection)
                if (i is Body)
                    bodies.Add((Body)i);
                else if (i is Part)
                    foreach (var j in ((Part)i).Bodies)
                        bodies.Add(j);
            // Distinct drops a body that was selected both directly and through its part, and
            // keeps the first occurrence.
            return bodies.Distinct().ToList();
        }
    }
}
