/*
 * Builds the border curves where two selected bodies or parts meet, as a station tool panel. Each
 * selector accepts a Body or a Part. Entering either selector switches the graphics selection mode
 * to bodies, and a Part without geometry is refused before it can be selected. When Create is
 * pressed, the apply handler expands each selection to a list of bodies and intersects every pair.
 * All resulting curves go into one new named part inside a single undo step.
 */
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace RobotStudio.UI.Modeling
{
	public class Create2DBorder2Bodies : ToolControlBase
	{
		private ObjectSelectionControl objectSelectionControl1;

		private ObjectSelectionControl objectSelectionControl2;

		private IContainer components;

		public Create2DBorder2Bodies()
		{
			InitializeComponent();
			objectSelectionControl1.AddValidType(typeof(Body));
			objectSelectionControl1.AddValidType(typeof(Part));
			objectSelectionControl2.AddValidType(typeof(Body));
			objectSelectionControl2.AddValidType(typeof(Part));
			objectSelectionControl1.SelectedObjectChanging += objectSelectionControl1_SelectedObjectChanging;
			// Both selectors share one changing handler, so the rule against Parts without
			// geometry applies to either side.
			objectSelectionControl2.SelectedObjectChanging += objectSelectionControl1_SelectedObjectChanging;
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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Create2DBorder2Bodies));
			objectSelectionControl1 = new ObjectSelectionControl();
			objectSelectionControl2 = new ObjectSelectionControl();
			SuspendLayout();
			resources.ApplyResources(objectSelectionControl1, "objectSelectionControl1");
			objectSelectionControl1.AutoSelectNextControl = true;
			objectSelectionControl1.Filter = null;
			objectSelectionControl1.InitialText = "";
			objectSelectionControl1.Name = "objectSelectionControl1";
			objectSelectionControl1.ReadOnly = false;
			objectSelectionControl1.SelectedObject = null;
			objectSelectionControl1.Enter += new EventHandler(objectSelectionControl_Enter);
			resources.ApplyResources(objectSelectionControl2, "objectSelectionControl2");
			objectSelectionControl2.AutoSelectNextControl = true;
			objectSelectionControl2.Filter = null;
			objectSelectionControl2.InitialText = "";
			objectSelectionControl2.Name = "objectSelectionControl2";
			objectSelectionControl2.ReadOnly = false;
			objectSelectionControl2.SelectedObject = null;
			objectSelectionControl2.Enter += new EventHandler(objectSelectionControl_Enter);
			AppendSelectionNameToCaption = false;
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(objectSelectionControl2);
			base.Controls.Add(objectSelectionControl1);
			base.Name = "Create2DBorder2Bodies";
			base.ShowClearButton = true;
			base.ShowCloseButton = true;
			base.ShowCreateButton = true;
			base.Apply += Create2DBorder2Bodies_Apply;
			ResumeLayout(false);
		}

		private void Create2DBorder2Bodies_Apply(object sender, EventArgs e)
		{
			System.Collections.ArrayList firstBodies = new System.Collections.ArrayList();
			System.Collections.ArrayList secondBodies = new System.Collections.ArrayList();
			// A Body selection gives one entry and a Part gives all of its bodies. Any other
			// selection, or none, leaves the list empty, and then nothing is created.
			Body firstBody = objectSelectionControl1.SelectedObject as Body;
			if (firstBody != null)
			{
				firstBodies.Add(firstBody);
			}
			else
			{
				Part firstPart = objectSelectionControl1.SelectedObject as Part;
				if (firstPart != null)
				{
					foreach (Body partBody in firstPart.Bodies)
					{
						firstBodies.Add(partBody);
					}
				}
			}
			Body secondBody = objectSelectionControl2.SelectedObject as Body;
			if (secondBody != null)
			{
				secondBodies.Add(secondBody);
			}
			else
			{
				Part secondPart = objectSelectionControl2.SelectedObject as Part;
				if (secondPart != null)
				{
					foreach (Body partBody in secondPart.Bodies)
					{
						secondBodies.Add(partBody);
					}
				}
			}
			// Both lists must be non-empty. Otherwise Apply returns without opening an undo step
			// and without logging a message.
			if (firstBodies.Count > 0 && secondBodies.Count > 0)
			{
				Project.UndoContext.BeginUndoStep();
				try
				{
					Station activeStation = Station.ActiveStation;
					Part borderPart = new Part();
					bool borderCreated = false;
					// Every pair is intersected: a part with three bodies against one body makes
					// three calls, and each non-null curve becomes a body of the same new part.
					foreach (Body first in firstBodies)
					{
						foreach (Body second in secondBodies)
						{
							Body border = Body.CreateIntersectionCurve(first, second);
							if (border != null)
							{
								borderPart.Bodies.Add(border);
								borderCreated = true;
							}
						}
					}
					// The part is added to the station only if some pair gave a curve. If none
					// did, the part is dropped and a warning is logged instead.
					if (borderCreated)
					{
						activeStation.GraphicComponents.Add(borderPart);
						string uniqueNameForType = ABBInternal.StationLogic.NamingManager.GetUniqueNameForType(typeof(Part), activeStation);
						borderPart.Name = uniqueNameForType;
						Logger.AddMessage(new LogMessage(string.Format(ModelingToolResource.BORDER_CREATED, uniqueNameForType), LogMessageSeverity.Information));
						Selection.SelectedObjects.Clear();
						Selection.SelectedObjects.Add(borderPart, SelectionReason.Select);
					}
					else
					{
						Logger.AddMessage(new LogMessage(ModelingToolResource.CreateBorder_IntersectNoResult, LogMessageSeverity.Warning));
					}
				}
				finally
				{
					// Runs even if an intersection throws, so the undo step opened above is always
					// closed.
					Project.UndoContext.EndUndoStep();
				}
			}
		}

		protected override bool ValidateToolControl()
		{
			return objectSelectionControl1.SelectedObject != null && objectSelectionControl2.SelectedObject != null;
		}

		private void objectSelectionControl_Enter(object sender, EventArgs e)
		{
			ABBInternal.StationLogic.SelectionModeHelper.SetSelectionMode(SelectionModes.Body);
		}

		private void objectSelectionControl1_SelectedObjectChanging(object sender, ObjectSelectionControlChangingEventArgs e)
		{
			// Cancelling here keeps a Part without geometry out of either selector. Bodies, and
			// Parts that have geometry, pass unchanged.
			Part part = e.ChangingObject as Part;
			if (part != null && !part.HasGeometry)
			{
				e.Cancel = true;
			}
		}
	}
}
