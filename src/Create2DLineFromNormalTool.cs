/*
 * Lets the user pick a face and a position, then builds a straight line that starts at the point
 * on the face that GetNormalToSurface returns for that position and runs along the surface normal
 * for the entered length. A change to the face, the position, the length or the flip check box
 * redraws a temporary preview line. The Apply handler adds the finished line to the active station
 * as a new part. ValidateToolControl decides whether a preview is drawn, and m_TempGfx holds the
 * one preview line, which is deleted before each redraw and when the control is disposed.
 */
using System;
using System.Drawing;

using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABB.Robotics.RobotStudio.Stations;

namespace RobotStudio.UI.Modeling
{
    public partial class Create2DLineFromNormalTool : ToolControlBase
    {
        public Create2DLineFromNormalTool()
        {
            InitializeComponent();

            // Only faces can be picked. A lone face that is already selected in the station is
            // taken over below, so the user does not have to pick it again.
            this.objectSelectionControl1.AddValidType(typeof(Face));

            ABB.Robotics.RobotStudio.ProjectObject pobj
                = ABB.Robotics.RobotStudio.Selection.SelectedObjects.SingleSelectedObject
                    as ABB.Robotics.RobotStudio.ProjectObject;

            if (pobj != null && pobj is Face)
            {
                this.objectSelectionControl1.SelectedObject = pobj;
            }

            // The position starts at the graphics view's current marker position.
            this.positionControl1.Value = GraphicControl.ActiveGraphicControl.Picker.MarkerPosition;

            this.Activate += this.Create2DLineFromNormalTool_Activate;
            this.Disposed += this.Create2DLineFromNormalTool_Disposed;
        }

        /// <summary>
        /// Removes the preview line when the tool is disposed, so it does not stay in the view.
        /// </summary>
        void Create2DLineFromNormalTool_Disposed(object sender, EventArgs e)
        {
            if (m_TempGfx != null)
            {
                m_TempGfx.Delete();
                m_TempGfx = null;
            }
        }

        /// <summary>
        /// The old line is always deleted first, and a new one is drawn only when validation passes
        /// and a normal is found. Example: a point on the face of (0,0,0), a normal of (0,0,1) and
        /// a length of 0.1 give a line to (0,0,0.1), or to (0,0,-0.1) with the check box ticked.
        /// </summary>
        void UpdateTempGfx()
        {
            // Reset temporary graphic
            if (m_TempGfx != null)
            {
                m_TempGfx.Delete();
                m_TempGfx = null;
            }

            if (this.ValidateToolControl())
            {
                Face face = this.objectSelectionControl1.SelectedObject as Face;
                Vector3 pickPoint = this.positionControl1.Value;
                Vector3 pointOnFace = new Vector3(0, 0, 0);
                Vector3 faceNormal = new Vector3(0, 0, 0);

                if (face.GetNormalToSurface(pickPoint, out pointOnFace, out faceNormal))
                {
                    if (this.checkBox1.Checked)
                        faceNormal = -faceNormal;

                    Vector3 start = pointOnFace;
                    Vector3 end = pointOnFace + faceNormal * this.numericTextBox1.Value;

                    GraphicControl gui = GraphicControl.ActiveGraphicControl;

                    // The handle is kept so the next redraw or the dispose handler can delete this
                    // line.
                    m_TempGfx = gui.TemporaryGraphics.DrawLine(start, end, 2, Color.Yellow);
                }
            }
        }

        void Create2DLineFromNormalTool_Activate(object sender, EventArgs e)
        {
            if (this.objectSelectionControl1.SelectedObject == null)
            {
                this.objectSelectionControl1.Controls[1].Focus();
            }
            else
            {
                this.numericTextBox1.Controls[0].Focus();
            }
        }

        /// <summary>
        /// Repeats its own checks instead of calling ValidateToolControl. It does nothing when the
        /// length is not positive, no face is picked, there is no active station or no normal is
        /// found.
        /// </summary>
        void Create2DLineFromNormalTool_Apply(object sender, EventArgs e)
        {
            try
            {
                Face face = this.objectSelectionControl1.SelectedObject as Face;
                double lineLength = this.numericTextBox1.Value;
                Station stn = Station.ActiveStation;

                if (lineLength > 0 && face != null && stn != null)
                {
                    Part part = (face.Body as ABB.Robotics.RobotStudio.ProjectObject)
                            .Parent as Part;
                    Vector3 pickPoint = this.positionControl1.Value;
                    Vector3 pointOnFace = new Vector3(0, 0, 0);
                    Vector3 faceNormal = new Vector3(0, 0, 0);

                    if (face.GetNormalToSurface(pickPoint, out pointOnFace, out faceNormal))
                    {
                        if (this.checkBox1.Checked)
                            faceNormal = -faceNormal;

                        Vector3 start = pointOnFace;
                        Vector3 end = pointOnFace + faceNormal * lineLength;

                        Body newBody = Body.CreateLine(start, end);

                        if (newBody != null)
                        {
                            Part newPart = new Part();
                            // The new part copies the transform of the part that owns the face's
                            // body.
                            newPart.Transform.GlobalMatrix = part.Transform.GlobalMatrix;
                            string uniqueName = ABBInternal.StationLogic.NamingManager.GetUniqueNameForType(typeof(Part), stn);
                            newPart.Name = uniqueName;

                            // The body's global matrix is read before the body is added to the
                            // part and written back afterwards, so the line keeps its world
                            // placement under the new part's copied transform.
                            Matrix4 matrix = newBody.Transform.GlobalMatrix;

                            newPart.Bodies.Add(newBody);

                            newBody.Transform.GlobalMatrix = matrix;

                            stn.GraphicComponents.Add(newPart);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is written to the log as an error instead of escaping the event
                // handler.
                string exStr = ex.Message;
                ABB.Robotics.RobotStudio.Logger.AddMessage(new ABB.Robotics.RobotStudio.LogMessage(exStr, ABB.Robotics.RobotStudio.LogMessageSeverity.Error));
            }
        }

        /// <summary>
        /// Fails while the length is still the designer's default of 0. It then requires a picked
        /// face and a normal at the position, and only then runs the base check.
        /// </summary>
        protected override bool ValidateToolControl()
        {
            // Has useful numerical value
            if (this.numericTextBox1.Value <= 0)
                return false;

            // Face pick exists
            object selObj = this.objectSelectionControl1.SelectedObject;
            if (selObj == null)
                return false;

            // Has a face pick
            if (!(selObj is Face))
                return false;

            // Have a valid surface normal at the pick face
            // and a plane position point
            Face face = selObj as Face;
            Vector3 pointOnFace = new Vector3(0, 0, 0);
            Vector3 faceNormal = new Vector3(0, 0, 0);

            if (!face.GetNormalToSurface(this.positionControl1.Value, out pointOnFace,
                out faceNormal))
                return false;

            return base.ValidateToolControl();
        }

        /// <summary>
        /// This handler and the three below redraw the preview whenever one input changes.
        /// </summary>
        private void objectSelectionControl1_SelectedObjectChanged(object sender, EventArgs e)
        {
            this.UpdateTempGfx();
        }

        private void positionControl1_ValueChanged(object sender, EventArgs e)
        {
            this.UpdateTempGfx();
        }

        private void numericTextBox1_ValueChanged(object sender, EventArgs e)
        {
            this.UpdateTempGfx();
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateTempGfx();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
