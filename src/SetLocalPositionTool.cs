/*
 * Tool panel that moves the local origin of one selected part, group or smart component while its
 * geometry stays put in the world. The user types a position and ZYX Euler orientation relative to
 * a chosen reference frame (World, Parent, Local or UCS), and a yellow line with a red circle
 * previews the move. On Apply, the object's transform is set to the new pose and the inverse
 * change is pushed into its bodies, mesh or child components, all inside one undo step. Selection,
 * reference-frame and project-change events refresh the shown values through UpdateAllValues.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABBInternal.GUISupport;
using ABBInternal.StationLogic;
using RobotStudio.API.Internal;

namespace RobotStudio.UI.Modeling
{
	public class SetLocalPositionTool : ToolControlBase
	{
		private Label label1;
		private IContainer components;
		private PositionControl positionControl;
		private ReferenceComboBox referenceCombo;
		private OrientationControl orientationControl;
		private RefCoordSys refCoordSys;
		private WorldRefCoordSys worldRefCoordSys;
		private ParentRefCoordSys parentRefCoordSys;
		private LocalRefCoordSys localRefCoordSys;
		
		private UcsRefCoordSys ucsRefCoordSys;

		/// <summary>
		/// These are the values last read from the selection, in the current reference frame;
		/// ValidateToolControl compares the edited values against them.
		/// </summary>
		private Vector3 m_initPosition;
		private Vector3 m_initOrientation;

		/// <summary>
		/// This holds the validated single selection, or null when nothing usable is selected;
		/// updates and Apply do nothing while it is null.
		/// </summary>
		private GraphicComponent m_selection;
		/// <summary>
		/// These are preview graphics, deleted by ClearTempGfx on each redraw, after Apply, on
		/// deactivate and on dispose.
		/// </summary>
		private ArrayList m_TempGfx = new ArrayList();
		private Panel panel1;
		private Panel panel2;

		public SetLocalPositionTool()
		{
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

			NeedsSelection = true;
			SupportsSelectionChange = true;

			SelectionChanged += new EventHandler(SetPositionTool_SelectionChanged);
			Load += new EventHandler(SetPositionTool_Load);
			Apply += new EventHandler(SetPositionTool_Apply);

			// This is a static event, so Dispose must unsubscribe it.
			ProjectObject.ProjectObjectChanged += new ProjectObjectChangedEventHandler(Project_ProjectObjectChanged);

			positionControl.ValueChanged += new EventHandler(positionControl_ValueChanged);
			referenceCombo.SelectionChanged += new EventHandler(referenceCombo_SelectionChanged);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				ProjectObject.ProjectObjectChanged -= new ProjectObjectChangedEventHandler(Project_ProjectObjectChanged);
				ClearTempGfx();

				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetLocalPositionTool));
            positionControl = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
            refCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.RefCoordSys();
            worldRefCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.WorldRefCoordSys("World");
            parentRefCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.ParentRefCoordSys("Parent");
            localRefCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.LocalRefCoordSys("Local");
            ucsRefCoordSys = new ABB.Robotics.RobotStudio.Stations.Forms.UcsRefCoordSys("UCS");
            label1 = new System.Windows.Forms.Label();
            referenceCombo = new ABB.Robotics.RobotStudio.Stations.Forms.ReferenceComboBox();
            orientationControl = new ABB.Robotics.RobotStudio.Stations.Forms.OrientationControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // positionControl
            // 
            resources.ApplyResources(positionControl, "positionControl");
            positionControl.ErrorProviderControl = null;
            positionControl.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Position;
            positionControl.Name = "positionControl";
            positionControl.NumTextBoxes = 3;
            positionControl.ReadOnly = false;
            positionControl.RefCoordSys = refCoordSys;
            positionControl.ShowLabel = true;
            positionControl.VerticalLayout = false;
            // 
            // refCoordSys
            // 
            refCoordSys.Current = worldRefCoordSys;
            refCoordSys.Items.Add(worldRefCoordSys);
            refCoordSys.Items.Add(parentRefCoordSys);
            refCoordSys.Items.Add(localRefCoordSys);
            refCoordSys.Items.Add(ucsRefCoordSys);
            // 
            // worldRefCoordSys
            // 
            resources.ApplyResources(worldRefCoordSys, "worldRefCoordSys");
            // 
            // parentRefCoordSys
            // 
            resources.ApplyResources(parentRefCoordSys, "parentRefCoordSys");
            // 
            // localRefCoordSys
            // 
            resources.ApplyResources(localRefCoordSys, "localRefCoordSys");
            // 
            // ucsRefCoordSys
            // 
            resources.ApplyResources(ucsRefCoordSys, "ucsRefCoordSys");
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // referenceCombo
            // 
            resources.ApplyResources(referenceCombo, "referenceCombo");
            referenceCombo.GraphicalFrameSize = 0.25;
            referenceCombo.GraphicalFrameWidth = 5;
            referenceCombo.Name = "referenceCombo";
            referenceCombo.RefCoordSys = refCoordSys;
            referenceCombo.ShowGraphicalFrame = true;
            // 
            // orientationControl
            // 
            resources.ApplyResources(orientationControl, "orientationControl");
            orientationControl.EnableModeChange = true;
            orientationControl.ErrorProviderControl = null;
            orientationControl.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Orientation;
            orientationControl.Name = "orientationControl";
            orientationControl.NumTextBoxes = 3;
            orientationControl.QuaternionMode = false;
            orientationControl.ReadOnly = false;
            orientationControl.ShowLabel = true;
            orientationControl.VerticalLayout = false;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // SetLocalPositionTool
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(orientationControl);
            this.Controls.Add(this.panel2);
            this.Controls.Add(positionControl);
            this.Controls.Add(this.panel1);
            this.Controls.Add(referenceCombo);
            this.Controls.Add(label1);
            this.Name = "SetLocalPositionTool";
            this.NeedsSelection = true;
            this.ShowApplyButton = true;
            this.ShowCloseButton = true;
            this.Deactivate += new System.EventHandler(this.SetLocalPositionTool_Deactivate);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
		#endregion

		private void SetPositionTool_Load(object sender, EventArgs e)
		{
			ValidateSelection();
		}

		private void UpdateTempGfx()
		{
			// Update graphics

			Vector3 v = positionControl.Value;

			if (m_selection != null)
			{
				IHasTransform t = m_selection as IHasTransform;

				if (t != null)
				{
					// Both ends in world coordinates: the origin now, and the point entered in the
					// reference frame.
					Matrix4 m1 = t.Transform.GlobalMatrix;
					Matrix4 m2 = refCoordSys.Current.GetGlobalMatrixFromReference(new Matrix4(v));

					// The old preview is removed first, so only one line and one circle exist at a
					// time.
					ClearTempGfx();

					GraphicControl gc = GraphicControl.ActiveGraphicControl;

					m_TempGfx.Add(gc.TemporaryGraphics.DrawLine(m1.Translation, m2.Translation, 2, Color.Yellow));

					Vector3 v1 = m2.Translation - m1.Translation;
					// The circle radius is a fifth of the move distance: a move of 0.5 gives
					// radius 0.1, and no move gives radius zero.
					double l = v1.Length() * 0.2;

					m_TempGfx.Add(gc.TemporaryGraphics.DrawCircle(m2, l, 2, Color.Red));
				}
			}
		}

		private void ClearTempGfx()
		{
			foreach (TemporaryGraphic g in m_TempGfx)
			{
				g.Delete();
			}

			m_TempGfx.Clear();
		}

		private void positionControl_ValueChanged(object sender, EventArgs e)
		{
			UpdateTempGfx();
		}

		private void ValidateSelection()
		{
			bool enable = false;
			m_selection = null;

			GraphicComponent sel = Selection.SelectedObjects.SingleSelectedObject as GraphicComponent;

			// Only a Part, group or smart component outside any library qualifies; anything else
			// leaves m_selection null and disables the whole panel.
			if (sel is Part || sel is GraphicComponentGroup || sel is SmartComponent)
			{
				if (ObjectServices.IsLibraryOrChild(sel) == false)
				{
					enable = true;
					m_selection = sel;
				}
			}

			EnableAllControls(enable);
		}

		private void EnableAllControls(bool enable)
		{
			EnableApplyButton(enable);
			Enabled = enable;
		}

		private void SetPositionTool_SelectionChanged(object sender, EventArgs e)
		{
			ValidateSelection();
			UpdateAllValues();
			SetDefaultReferenceCoordSystem();
		}

		private void SetDefaultReferenceCoordSystem()
		{
			referenceCombo.SelectedIndex = refCoordSys.Items.IndexOf(worldRefCoordSys);
		}

		private void UpdateAllValues()
		{
			if (m_selection != null)
			{
				SetRefCoordSysTransforms(m_selection);

				Transform trf = m_selection.Transform;

				// The object's transform is expressed in the current reference frame, so one
				// object shows different numbers under World and under Parent.
				Matrix4 m = refCoordSys.Current.GetMatrixInReference(trf);

				m_initPosition = m.Translation;
				m_initOrientation = m.EulerZYX;

				positionControl.Value = m_initPosition;
				orientationControl.Value = m_initOrientation;
			}
		}

		private void SetRefCoordSysTransforms(GraphicComponent sel)
		{
			// The Local frame is the object's current transform; because Apply calls this again
			// just before moving, Local always means the pre-Apply origin.
			localRefCoordSys.Transform = sel.Transform;

			ProjectObject parentObj = sel.Parent;

			// Parent refers to the direct parent (the group or station that holds the object), which
			// its Matrix is relative to. When it has no transform, the Parent frame gets none.
			if (parentObj is IHasTransform)
			{
				IHasTransform parentTrf = parentObj as IHasTransform;
				parentRefCoordSys.Transform = parentTrf.Transform;
				return;
			}

			parentRefCoordSys.Transform = null;
		}

		private void ApplyPosition(Transform trf)
		{
			// The entered pose is built in reference coordinates, then converted to world
			// coordinates and assigned as the object's global matrix.
			Matrix4 m = Matrix4.Identity;

			m.Translation = positionControl.Value;
			m.EulerZYX = orientationControl.Value;

			trf.GlobalMatrix = refCoordSys.Current.GetGlobalMatrixFromReference(m);
		}

		private async void SetPositionTool_Apply(object sender, EventArgs e)
		{
			// Everything up to EndUndoStep forms one undo step; on an exception the step is
			// cancelled silently.
			Project.UndoContext.BeginUndoStep();
			ProgressDialog progressDialog = null;

			try
			{
				progressDialog = await ProgressDialog.ShowThreaded(this);
				progressDialog.SupportsProgress = true;

				progressDialog.SetState(ModelingToolResource.ReposLocalOrigin);

				if (m_selection != null)
				{
					// The world pose before the move is kept to compute the compensation below.
					Matrix4 old = m_selection.Transform.GlobalMatrix;
					SetRefCoordSysTransforms(m_selection);
					ApplyPosition(m_selection.Transform);

					Matrix4 ORI = m_selection.Transform.GlobalMatrix;

					ORI.InvertRigid();

					// ORIo = inverse(new) * old. Prefixing it to each child matrix keeps that
					// child's world placement unchanged; for an unrotated origin at zero moved
					// +100 along world X, ORIo translates by -100 in X.
					Matrix4 ORIo = ORI * old;

					Part part = m_selection as Part;
					IHasGraphicComponents ghasgc = m_selection as IHasGraphicComponents;

					if (part != null)
					{
                        // Parts with bodies are shifted body by body, and progress advances by
                        // 1/count per body; four bodies give steps of 0.25.
                        if (part.HasGeometry && part.Bodies.Count > 0)
                        {
                            double fract = 1.0 / part.Bodies.Count;
                            double progress = 0.0;

                            foreach (Body body in part.Bodies)
                            {
                                body.Transform.Matrix = ORIo * body.Transform.Matrix;
                                progress += fract;
                                progressDialog.SetProgress(progress);
                            }
                        }
                        else
                        {
                            // A part without bodies has its mesh transformed during the first half
                            // of the progress range and rebuilt during the second half.
                            ProgressWrapper prog = new ProgressWrapper(progressDialog, 0, 1);
                            prog.SetRange(0, 0.5);
                            part.Mesh.Transform(ORIo, prog.SetProgress);

                            prog.SetRange(0.5, 1);
                            part.Mesh.Rebuild(prog.SetProgress);
                        }
					}
					else if (ghasgc != null)
					{
						// Only direct children are shifted; a selection that is neither a Part nor
						// a holder of graphic components gets the new origin alone.
						foreach (GraphicComponent gc in ghasgc.GraphicComponents)
						{
							gc.Transform.Matrix = ORIo * gc.Transform.Matrix;
						}
					}

					Logger.AddMessage(new LogMessage(ModelingToolResource.LOCAL_ORIGIN_CHANGED));
				}
			}
			catch (Exception)
			{
				Project.UndoContext.CancelUndoStep(CancelUndoStepType.Silent);
				Logger.AddMessage(new LogMessage(ModelingToolResource.LOCAL_ORIGIN_CHANGED_FAILED, LogMessageSeverity.Error));
			}
			finally
			{
				if (progressDialog != null)
				{
					progressDialog.Close();
				}

				Project.UndoContext.EndUndoStep();

				// Update UI values
				UpdateAllValues();
				// The preview is dropped because the refreshed values now equal the applied pose.
				ClearTempGfx();
			}
		}

		private void Project_ProjectObjectChanged(object sender, ProjectObjectChangedEventArgs e)
		{
			switch (e.ChangeType)
			{
				// A modification to any project object, not only the selection, rereads the values
				// and overwrites any unapplied edits.
				case ProjectObjectChangeType.Modified:
				case ProjectObjectChangeType.ModifiedStandardAttachedPart:
					UpdateAllValues();
					break;
			}
		}

		private void referenceCombo_SelectionChanged(object sender, EventArgs e)
		{
			UpdateAllValues();
		}

		/// <summary>
		/// Returns true only when the edited position or orientation differs from the last read
		/// values by a vector distance of more than 1e-10.
		/// </summary>
		protected override bool ValidateToolControl()
		{
			if (m_initPosition.Distance(positionControl.Value) > 1e-10)
			{
				return true;
			}

			if (m_initOrientation.Distance(orientationControl.Value) > 1e-10)
			{
				return true;
			}

			return false;
		}

		private void SetLocalPositionTool_Deactivate(object sender, EventArgs e)
		{
			ClearTempGfx();
		}
	}
}
