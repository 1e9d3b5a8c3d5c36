/*
 * Builds a union tool panel that takes two bodies picked in the station, joins every body of the
 * first pick with every body of the second, and collects all resulting bodies in one new part.
 * Picks arrive through selection events, which start a timer whose tick reads the single selected
 * object and writes it into whichever text box is currently targeted, storing the object in that
 * box's Tag. Apply runs the joins inside one undo step. When the keep-original box is cleared and
 * every join succeeded, the source bodies or parts are removed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABBInternal.StationLogic;

namespace RobotStudio.UI.Modeling
{
	public partial class BooleanOperationUnion : ToolControlBase
	{
		/// <summary>
		/// Target for the next accepted body: true means the first text box. AddSelection flips it
		/// after each body, and the Enter handlers set it directly.
		/// </summary>
		private bool m_FirstTextBoxWantsInput = true;

		public BooleanOperationUnion()
		{
			InitializeComponent();

			// Unsubscribed in Dispose; the handler only starts the timer, so the selection itself
			// is read later, on the tick.
			Selection.SelectedObjects.ObjectAdded += new SelectionEventHandler(Selection_ObjectAdded);

			// Seeds the panel with whatever is already selected, so a body picked before the tool
			// opened fills the first box.
			this.AddSelection(Selection.SelectedObjects.SingleSelectedObject as ProjectObject);
		}


		protected override bool ValidateToolControl()
        {
            // When either pick belongs to a library, keeping the originals is forced and the check
            // box is locked; otherwise the box is re-enabled.
            if(ObjectServices.IsLibraryChild(this.textBoxFirstObject.Tag) || 
                ObjectServices.IsLibraryChild(this.textBoxSecondObject.Tag))
            {
                this.checkBoxKeepOriginal.Checked = true;
                this.checkBoxKeepOriginal.Enabled = false;
            }
            else
            {
                this.checkBoxKeepOriginal.Enabled = true;
            }
            // Valid once both boxes show text; the Tags themselves are not checked here.
            return (this.textBoxFirstObject.Text != "" && this.textBoxSecondObject.Text != "");
        }


		private bool UserInputIsOK()
		{
			return this.ValidateToolControl();
		}


		/// <summary>
		/// Accepts a Body, giving a one-item list, or a Part, giving all its bodies; anything else,
		/// including null, gives an empty list, so Union then performs no joins.
		/// </summary>
		private List<Body> GetBodyListFromTagObject(object tagObj)
		{
			List<Body> bodyList = new List<Body>();

			Body body = tagObj as Body;
			if (body != null)
			{
				bodyList.Add(body);
			}
			else
			{
				Part part = tagObj as Part;
				if (part != null)
				{
					foreach (var item in part.Bodies)
					{
						bodyList.Add(item);
					}
				}
				else
					return bodyList;
			}
			return bodyList;
		}

		private void Union()
		{
			List<Body> bodyList1 = this.GetBodyListFromTagObject(this.textBoxFirstObject.Tag);
			List<Body> bodyList2 = this.GetBodyListFromTagObject(this.textBoxSecondObject.Tag);
			
			Part union = new Part();

            bool unionWasPerformed = false;
            bool pairFailed = false;
            string UnionFailedMessage = String.Format("{0}: {1}", ModelingToolResource.FailedBooleanOperation, ModelingToolResource.CurvesNotSupported);
			// Every pair is joined: a Part of 3 bodies against a single Body gives 3 Join calls,
			// and all bodies they return go into the same new part.
			foreach (var body1 in bodyList1)
			{
				foreach (var body2 in bodyList2)
				{
					Body[] result = null;
					// A pair that throws InvalidOperationException is logged and skipped; the
					// loops go on with the remaining pairs, but pairFailed later stops the
					// originals from being deleted.
					try
                    {
                        result = body1.Join(body2);
                    }
                    catch(InvalidOperationException)
                    {
                        Logger.AddMessage(new LogMessage(UnionFailedMessage, LogMessageSeverity.Error));
                        pairFailed = true;
                    }
                    // unionWasPerformed is set only when a returned array holds at least one body,
                    // so null or empty results leave the new part unadded.
                    if (result != null)
					{
						foreach (Body body in result)
						{
							union.Bodies.Add(body);
                            unionWasPerformed = true;
						}
					}
				}
			}

			Station station = Station.ActiveStation;
            // The new part is added only if at least one join returned bodies.
            if (station != null && unionWasPerformed)
			{
				// The name is made unique among parts in the active station before the part is
				// added.
				string uniquePartName = NamingManager.GetUniqueNameForType(typeof(Part), station);
				union.Name = uniquePartName;
				station.GraphicComponents.Add(union);
			}
			
			// Clean up unused parts and bodies; after a failed join the originals are kept, as not all
			// of them went into the new part.
			if (!this.checkBoxKeepOriginal.Checked && unionWasPerformed && !pairFailed)
			{
				this.CleanUpOriginals(bodyList1, bodyList2);
			}
		}

		/// <summary>
		/// Removes what went into the union: a Part tag is deleted whole, while a Body tag has its
		/// bodies removed from their parent part, and that part is deleted if left empty.
		/// </summary>
		private void CleanUpOriginals(List<Body> bodyList1, List<Body> bodyList2)
		{
			// First body object, test if single part
			Part parentPart1 = this.textBoxFirstObject.Tag as Part;
			if(parentPart1!= null)
			{
				DeletePart(parentPart1);
			}
			else
			{
				Part part1 = null;
				if (bodyList1.Count > 0)
				{
					// The parent is taken from the first body before the bodies are removed; only
					// this part is checked for emptiness afterwards.
					part1 = bodyList1[0].Parent as Part;
				}

				// Remove the bodies
				foreach (var body in bodyList1)
				{
					DeleteBody(body);
				}

				// it might be that there is an empty part left
				// in that case, delete the part
				if (part1 != null && part1.Bodies.Count == 0)
				{
					DeletePart(part1);
				}
			}

			// Second body object, test if single part
			Part parentPart2 = this.textBoxSecondObject.Tag as Part;
			if (parentPart2 != null)
			{
				DeletePart(parentPart2);
			}
			else
			{
				Part part2 = null;
				if (bodyList2.Count > 0)
				{
					part2 = bodyList2[0].Parent as Part;
				}
			
				// Remove the bodies
				foreach (var body in bodyList2)
				{
					DeleteBody(body);
				}

				// it might be that there is an empty part left
				// in that case, delete the part
				if (part2 != null && part2.Bodies.Count == 0)
				{
					DeletePart(part2);
				}
			}
		}

		private void DeleteBody(Body b)
		{
			// Bodies whose parent is not a Part are left in place.
			Part p = b.Parent as Part;
			if (p != null)
			{
				p.Bodies.Remove(b);
			}
		}

		private static void DeletePart(Part part)
		{
			// A part whose parent does not hold graphic components is left in place.
			IHasGraphicComponents s = part.Parent as IHasGraphicComponents;
			if (s != null)
			{
				s.GraphicComponents.Remove(part, true);
			}
		}

		string GetBodyName(Body selectedBody)
		{
			// Null or empty names fall back to the literal "Body" in the text box label.
			if ((selectedBody != null) && (selectedBody.Name != ""))
				return selectedBody.Name;
			
			return "Body";
		}

		void AddSelection(ProjectObject selObj)
		{
			// Only bodies are accepted; any other selection, or null, changes neither box nor the
			// target flag.
			Body selectedBody = selObj as Body;

			if (selectedBody != null)
			{
				if(this.m_FirstTextBoxWantsInput)
				{
					this.textBoxFirstObject.Tag = selectedBody;
					this.textBoxFirstObject.Text = String.Format("{0} - {1}", selectedBody.Parent.Name, GetBodyName(selectedBody));
				}
				else
				{
					this.textBoxSecondObject.Tag = selectedBody;
					this.textBoxSecondObject.Text = String.Format("{0} - {1}", selectedBody.Parent.Name, GetBodyName(selectedBody));
				}
				// Alternates targets: picking A, B, C fills the first box with A, the second with
				// B, then the first again with C.
				this.m_FirstTextBoxWantsInput = !this.m_FirstTextBoxWantsInput;
			}
		}

		/// <summary>
		/// Runs once per start: ObjectAdded starts the timer and this tick stops it, so several
		/// selection events before the tick give one read of the final single selection.
		/// </summary>
		void timerSelectionHandler_Tick(object sender, EventArgs e)
		{
			// Execute the command:
			this.AddSelection(Selection.SelectedObjects.SingleSelectedObject as ProjectObject);

			//The timer should only tick once and then stop:
			if (timerSelectionHandler.Enabled)
			{
				timerSelectionHandler.Stop();
			}
		}

		void Selection_ObjectAdded(object sender, SelectionEventArgs e)
		{
			timerSelectionHandler.Start();
		}

		private void textBoxFirstObject_Enter(object sender, EventArgs e)
		{
			this.m_FirstTextBoxWantsInput = true;
			// Switches picking to bodies, matching AddSelection, which ignores anything else.
			SelectionModeHelper.SetSelectionMode(SelectionModes.SelectBodies);
		}

		private void textBoxSecondObject_Enter(object sender, EventArgs e)
		{
			this.m_FirstTextBoxWantsInput = false;
			SelectionModeHelper.SetSelectionMode(SelectionModes.SelectBodies);
		}

		private void BooleanOperationUnion_Apply(object sender, EventArgs e)
		{
            if (this.UserInputIsOK())
            {
                // One undo step covers the new part and any deletions; the finally block closes it
                // even if Union throws.
                Project.UndoContext.BeginUndoStep(ModelingToolResource.UNDO_UNION);
                try
                {
                    this.Union();
                }
                finally
                {
                    Project.UndoContext.EndUndoStep();
                }
            }
		}

	}
}
