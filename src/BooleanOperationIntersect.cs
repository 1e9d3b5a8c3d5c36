/*
 * Intersects the solid bodies of two picked objects and adds the pieces to the active station as
 * one new part. A selection event starts a timer, and its tick stores the single selected body in
 * whichever text box is waiting: the body goes in the box's Tag and a "parent - body" label goes
 * in its Text. Apply first checks that both boxes show text, then opens an undo step and runs
 * Intersect. Intersect pairs every body of the first object with every body of the second. Unless
 * Keep original is checked, it then removes the source bodies or parts within that same undo step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABBInternal.StationLogic;

namespace RobotStudio.UI.Modeling
{
	/// <summary>
	///   Represents the Boolean Intersect dialog
	/// </summary>
    public class BooleanOperationIntersect : ToolControlBase
	{
        private IContainer components;
        private PictureBox pictureBox;
        private CheckBox checkBoxKeepOriginal;
        private Label labelFirstObject;
        private TextBox textBoxFirstObject;
        private TextBox textBoxSecondObject;
        private Label labelSecondObject;
        private Timer timerSelectionHandler;
        /// <summary>
        /// Picks which text box the next body fills; true means the first box. AddSelection flips
        /// it after each stored pick, and the Enter handlers set it directly when the user focuses
        /// a box.
        /// </summary>
        private bool m_FirstTextBoxWantsInput = true;

        public BooleanOperationIntersect()
        {
            InitializeComponent();
			// Dispose removes this subscription again; the call below fills the first box from a
			// body already selected when the panel opens.
			Selection.SelectedObjects.ObjectAdded += Selection_ObjectAdded;
            AddSelection(Selection.SelectedObjects.SingleSelectedObject as ProjectObject);
        }

        /// <summary>
        /// Determines whether the current tool control is valid and if the Apply button should be visible.
        /// </summary>
        protected override bool ValidateToolControl()
        {
            // If either picked object is a library child, Keep original is forced on and locked so
            // the originals stay; otherwise the user may change it again. Apply also runs this
            // check, so the lock is applied just before the operation runs.
            if (ObjectServices.IsLibraryChild(textBoxFirstObject.Tag) || ObjectServices.IsLibraryChild(textBoxSecondObject.Tag))
            {
                checkBoxKeepOriginal.Checked = true;
                checkBoxKeepOriginal.Enabled = false;
            }
            else
            {
                checkBoxKeepOriginal.Enabled = true;
            }

            // Only the Text of each box is tested, not its Tag; an empty label means that box was
            // never filled.
            if ( textBoxFirstObject.Text != "" &&
                 textBoxSecondObject.Text != "" )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

		/// <summary>
		/// Function that validates the user's inputed vlaues 
		/// </summary>
		/// <returns>true if values are ok, otherwise false</returns> 
        private bool UserInputIsOK()
        {
            // Uses the same test that drives the Apply button, including its side effect on the
            // Keep original check box.
            return ValidateToolControl();
        }

        /// <summary>
        /// Generates a list of bodies from a tag object.
        /// </summary>
        private List<Body> GetBodyListFromTagObject(object tagObj)
        {
            // A Body tag gives a one-item list and a Part tag gives all of its bodies in order;
            // null or any other type gives an empty list, so that side produces no pairs.
            List<Body> bodyList = new List<Body>();
            Body body = tagObj as Body;
            if (body != null)
            {
                bodyList.Add(body);
            }
            else
            {
                Part part = tagObj as Part;
                if (part == null)
                {
                    return bodyList;
                }
                foreach (Body partbody in part.Bodies)
                {
                    bodyList.Add(partbody);
                }
            }
            return bodyList;
        }

        /// <summary>
        /// Performs the intersection of the objects.
        /// The resulting object is a part with bodies and is inserted into the active station as a graphic component
        /// </summary>
        private void Intersect()
        {
            List<Body> bodyListFirstObject = GetBodyListFromTagObject(textBoxFirstObject.Tag);
            List<Body> bodyListSecondObject = GetBodyListFromTagObject(textBoxSecondObject.Tag);
            Part part = new Part();
            bool intersectionWasPerformed = false;
            bool pairFailed = false;
            // Built once before the loops; every failing pair logs this same error text.
            string msg = string.Format("{0}: {1}", ModelingToolResource.FailedBooleanOperation, ModelingToolResource.CurvesNotSupported);

            // Every pair is tried. For example, two bodies in the first object and three in the
            // second give six Intersect calls, and all pieces go into the single new part.
            foreach (Body body1 in bodyListFirstObject)
            {
                foreach (Body body2 in bodyListSecondObject)
                {
                    Body[] bodyArray = null;

                    // An InvalidOperationException from one pair is logged and marks pairFailed,
                    // but the loops go on with the remaining pairs so other pieces are still
                    // collected.
                    try
                    {
                        bodyArray = body1.Intersect(body2);
                    }
                    catch (InvalidOperationException)
                    {
                        Logger.AddMessage(new LogMessage(msg, LogMessageSeverity.Error));
                        pairFailed = true;
                    }
                  
                    // A null result adds nothing, and so does an empty array; either way
                    // intersectionWasPerformed stays as it was.
                    if (bodyArray != null)
                    {
                        foreach (Body bodyInter in bodyArray)
                        {
                            part.Bodies.Add(bodyInter);
                            intersectionWasPerformed = true;
                        }
                    }
                }
            }
            Station activeStation = Station.ActiveStation;
            // intersectionWasPerformed is set only when at least one piece came back. With no
            // pieces, no empty part is added and the originals are left in place.
            if ((activeStation != null) & intersectionWasPerformed)
            {
                // The station supplies a Part name that is not yet used, and the part is named
                // before it is added.
                string uniqueNameForType = NamingManager.GetUniqueNameForType(typeof(Part), activeStation );
                part.Name = uniqueNameForType;
                activeStation.GraphicComponents.Add(part);
            }
            // The originals are deleted even when there is no active station to receive the
            // result, but kept after a failed pair. This is inside the caller's undo step.
            if (!checkBoxKeepOriginal.Checked & intersectionWasPerformed & !pairFailed)
            {
                CleanUpOriginals(bodyListFirstObject, bodyListSecondObject);
            }

        }
        
        /// <summary>
        /// Removes the original objects from the station
        /// </summary>
        private void CleanUpOriginals(List<Body> bodyList1, List<Body> bodyList2)
        {
            // A Part tag removes the whole part. A Body tag detaches only the listed bodies and
            // then removes their parent once it has no bodies left.
            Part part1 = textBoxFirstObject.Tag as Part;
            if (part1 != null)
            {
                DeletePart(part1);
            }
            else
            {
                Part parent1 = null;
                // The parent is captured before any body is detached so the emptiness check below
                // still has a part to test; an empty list leaves it null and skips that check.
                if (bodyList1.Count > 0)
                {
                    // Get (the first body's) parent
                    parent1 = bodyList1[0].Parent as Part;
                }
                // Remove bodies from groups and part
                foreach (Body b in bodyList1)
                {
                    DeleteBody(b);
                }
                // Delete parent (group) if it is empty
                if ((parent1 != null) && (parent1.Bodies.Count == 0))
                {
                    DeletePart(parent1);
                }
            }
            // The second object is cleaned up in the same way, independently of the first.
            Part part2 = textBoxSecondObject.Tag as Part;
            if (part2 != null)
            {
                DeletePart(part2);
            }
            else
            {
                Part parent2 = null;
                if (bodyList2.Count > 0)
                {
                    // Get (the first body's) parent
                    parent2 = bodyList2[0].Parent as Part;
                }
                // Remove bodies from groups and part
                foreach (Body b in bodyList2)
                {
                    DeleteBody(b);
                }
                // Delete parent (group) if it is empty
                if ((parent2 != null) && (parent2.Bodies.Count == 0))
                {
                    DeletePart(parent2);
                }
            }
        }

        /// <summary>
        /// Removes the body from the station
        /// </summary>
        private void DeleteBody(Body b)
        {
            // A body whose parent is not a Part is left where it is.
            Part parent = b.Parent as Part;
            if (parent != null)
            {
                parent.Bodies.Remove(b);
            }
        }
        
        /// <summary>
        /// Removes a part from the station.
        /// </summary>
        private static void DeletePart(Part part)
        {
            // The part is removed from any owner that holds graphic components, such as a station;
            // a part with another kind of parent stays.
            IHasGraphicComponents parent = part.Parent as IHasGraphicComponents;
            if (parent != null)
            {
                parent.GraphicComponents.Remove(part, true);
            }
        }

        /// <summary>
        /// Gets the body name.
        /// </summary>
        private string GetBodyName(Body selectedBody)
        {
            // Falls back to "Body" when the body is null, belongs to no project, or has an empty
            // name.
            if ((selectedBody != null) && (selectedBody.ContainingProject != null) && (selectedBody.Name != ""))
            {
                return selectedBody.Name;
            }
            return "Body";
        }

		/// <summary>
		/// Adds a project object to the tool's selection list.
		/// </summary>
        private void AddSelection(ProjectObject selObj)
        {
            // Only a Body is accepted. A part, null or any other selection leaves both boxes and
            // the toggle unchanged.
            Body projObject = selObj as Body;
            if (projObject != null)
            {
                if (this.m_FirstTextBoxWantsInput)
                {
                    this.textBoxFirstObject.Tag = projObject;
                    // For example, a body named Box_1 under part Part_2 shows as "Part_2 - Box_1".
                    this.textBoxFirstObject.Text = projObject.Parent.Name + " - " + this.GetBodyName(projObject);
                }
                else
                {
                    this.textBoxSecondObject.Tag = projObject;
                    this.textBoxSecondObject.Text = projObject.Parent.Name + " - " + this.GetBodyName(projObject);
                }
                // Flipping here lets two clicks in a row fill both boxes; a third click overwrites
                // the first box.
                this.m_FirstTextBoxWantsInput = !this.m_FirstTextBoxWantsInput;
            }
        }

        /// <summary>
        /// Reads the selection only when the timer fires rather than inside the selection event,
        /// then stops the timer so each event leads to one pick.
        /// </summary>
        private void timerSelectionHandler_Tick(object sender, EventArgs e)
        {
            AddSelection(Selection.SelectedObjects.SingleSelectedObject as ProjectObject);
            if (timerSelectionHandler.Enabled)
            {
                timerSelectionHandler.Stop();
            }
        }

        private void Selection_ObjectAdded(object sender, SelectionEventArgs e)
        {   
            // Delay event to get a correct selection mode when selection event is handled.
            timerSelectionHandler.Start();
        }

        private void textBoxFirstObject_Enter(object sender, EventArgs e)
        {
            m_FirstTextBoxWantsInput = true;
            // Focusing a box aims the next pick at it and switches selection to part mode.
            SelectionModeHelper.SetSelectionMode(SelectionModes.Parts);
        }

        private void textBoxSecondObject_Enter(object sender, EventArgs e)
        {
            m_FirstTextBoxWantsInput = false;
            SelectionModeHelper.SetSelectionMode(SelectionModes.Parts);
        }

        /// <summary>
        /// The new part and any removal of originals share one undo step, and the finally block
        /// closes it even if Intersect throws an exception that is not caught inside.
        /// </summary>
        private void BooleanOperationIntersect_Apply(object sender, EventArgs e)
        {
            if (UserInputIsOK())
            {
                Project.UndoContext.BeginUndoStep( ModelingToolResource.UNDO_INTERSECT );
                try
                {
                    Intersect();
                }
                finally
                {
                    Project.UndoContext.EndUndoStep();
                }
            }
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
	    {
			if( disposing )
			{
				// Detaches the handler added in the constructor so later selection changes no
				// longer start this panel's timer.
				Selection.SelectedObjects.ObjectAdded -= Selection_ObjectAdded;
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
		private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BooleanOperationIntersect));
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.checkBoxKeepOriginal = new System.Windows.Forms.CheckBox();
            this.labelFirstObject = new System.Windows.Forms.Label();
            this.textBoxFirstObject = new System.Windows.Forms.TextBox();
            this.textBoxSecondObject = new System.Windows.Forms.TextBox();
            this.labelSecondObject = new System.Windows.Forms.Label();
            this.timerSelectionHandler = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.InitialImage = null;
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // checkBoxKeepOriginal
            // 
            resources.ApplyResources(this.checkBoxKeepOriginal, "checkBoxKeepOriginal");
            this.checkBoxKeepOriginal.Checked = true;
            this.checkBoxKeepOriginal.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxKeepOriginal.Name = "checkBoxKeepOriginal";
            this.checkBoxKeepOriginal.UseVisualStyleBackColor = true;
            // 
            // labelFirstObject
            // 
            resources.ApplyResources(this.labelFirstObject, "labelFirstObject");
            this.labelFirstObject.Name = "labelFirstObject";
            // 
            // textBoxFirstObject
            // 
            resources.ApplyResources(this.textBoxFirstObject, "textBoxFirstObject");
            this.textBoxFirstObject.Name = "textBoxFirstObject";
            this.textBoxFirstObject.Enter += new System.EventHandler(this.textBoxFirstObject_Enter);
            // 
            // textBoxSecondObject
            // 
            resources.ApplyResources(this.textBoxSecondObject, "textBoxSecondObject");
            this.textBoxSecondObject.Name = "textBoxSecondObject";
            this.textBoxSecondObject.Enter += new System.EventHandler(this.textBoxSecondObject_Enter);
            // 
            // labelSecondObject
            // 
            resources.ApplyResources(this.labelSecondObject, "labelSecondObject");
            this.labelSecondObject.Name = "labelSecondObject";
            // 
            // timerSelectionHandler
            // 
            this.timerSelectionHandler.Tick += new System.EventHandler(this.timerSelectionHandler_Tick);
            // 
            // BooleanOperationIntersect
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBoxSecondObject);
            this.Controls.Add(this.labelSecondObject);
            this.Controls.Add(this.textBoxFirstObject);
            this.Controls.Add(this.labelFirstObject);
            this.Controls.Add(this.checkBoxKeepOriginal);
            this.Controls.Add(this.pictureBox);
            this.Name = "BooleanOperationIntersect";
            this.ShowClearButton = true;
            this.ShowCloseButton = true;
            this.ShowCreateButton = true;
            this.Apply += new System.EventHandler(this.BooleanOperationIntersect_Apply);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
