/*
 * Creates a border on a selected body from a list of points the user enters, as a station tool
 * panel. The list box always ends with a placeholder row. Picking a point, pressing Enter in the
 * position control or clicking the button either inserts the position before that row or
 * overwrites the selected point. Every change redraws temporary markers for the points, and these
 * are cleared on Apply and when the panel is deactivated. Apply passes all points except the
 * placeholder to the border function and, inside one undo step, puts the result in a new named
 * part placed at the body's global pose.
 */
using ABB.Robotics.RobotStudio;
using ABBInternal.StationLogic;
using ABB.Robotics.Math;
using System;
using System.Resources;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABB.Robotics.RobotStudio.Stations;

namespace RobotStudio.UI.Modeling
{
	public class Create2dBorderFromPoints : ToolControlBase
	{
		/// <summary>
		/// One list-box row. It holds either a point stored in SI units or, when EmptyObject is
		/// set, the placeholder row, whose text is addNewString and whose coordinates are zero.
		/// </summary>
		private class ListBoxObject
		{
			public double X;

			public double Y;

			public double Z;

			public bool EmptyObject;

			private string addNewString;

			public ListBoxObject(double x, double y, double z)
			{
				X = x;
				Y = y;
				Z = z;
				EmptyObject = false;
				addNewString = "";
			}

			public ListBoxObject(string addNewStr)
			{
				X = 0.0;
				Y = 0.0;
				Z = 0.0;
				EmptyObject = true;
				addNewString = addNewStr;
			}

			public override string ToString()
			{
				if (EmptyObject)
				{
					return addNewString;
				}
				// Coordinates are converted into the active length unit only for display; the
				// stored values stay in SI.
				MeasuringUnit activeMeasuringUnit = Quantity.Length.ActiveMeasuringUnit;
				string xText = activeMeasuringUnit.ConvertFromSIToDisplayString(X);
				string yText = activeMeasuringUnit.ConvertFromSIToDisplayString(Y);
				string zText = activeMeasuringUnit.ConvertFromSIToDisplayString(Z);
				return string.Format(xText + " " + yText + " " + zText);
			}
		}

		private ObjectSelectionControl objectSelectionControl1;

		private ListBox listBox1;

		private PositionControl positionControl1;

		private IContainer components;

		private Button button1;

		/// <summary>
		/// Markers drawn by UpdateTempGfx. ClearTempGfx deletes each one and empties the list, so
		/// every marker still shown must be in this list.
		/// </summary>
		private System.Collections.ArrayList m_TempGfx = new System.Collections.ArrayList();

		public Create2dBorderFromPoints()
		{
			InitializeComponent();
			objectSelectionControl1.AddValidType(typeof(Body));
			objectSelectionControl1.SelectedObjectChanged += objectSelectionControl1_SelectedObjectChanged;
			string addNewStr = string.Format("<{0}>", ModelingToolResource.ADD_NEW_LIST_STRING);
			// The placeholder goes in first and stays last, because points are always inserted
			// before it. The rest of the class counts points as Items.Count - 1 on this basis.
			listBox1.Items.Add(new ListBoxObject(addNewStr));
			listBox1.SelectedIndex = 0;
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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Create2dBorderFromPoints));
			objectSelectionControl1 = new ObjectSelectionControl();
			listBox1 = new ListBox();
			positionControl1 = new PositionControl();
			button1 = new Button();
			SuspendLayout();
			resources.ApplyResources(objectSelectionControl1, "objectSelectionControl1");
			objectSelectionControl1.AutoSelectNextControl = true;
			objectSelectionControl1.Filter = null;
			objectSelectionControl1.InitialText = "";
			objectSelectionControl1.Name = "objectSelectionControl1";
			objectSelectionControl1.ReadOnly = false;
			objectSelectionControl1.SelectedObject = null;
			objectSelectionControl1.Enter += new EventHandler(objectSelectionControl1_Enter);
			resources.ApplyResources(listBox1, "listBox1");
			listBox1.Name = "listBox1";
			listBox1.SelectedIndexChanged += new EventHandler(listBox1_SelectedIndexChanged);
			listBox1.KeyDown += new KeyEventHandler(listBox1_KeyDown);
			resources.ApplyResources(positionControl1, "positionControl1");
			positionControl1.ErrorProviderControl = null;
			positionControl1.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
			positionControl1.Name = "positionControl1";
			positionControl1.NumTextBoxes = 3;
			positionControl1.ReadOnly = false;
			positionControl1.RefCoordSys = null;
			positionControl1.ShowLabel = true;
			positionControl1.VerticalLayout = false;
			positionControl1.Pick += new EventHandler(positionControl1_Pick);
			resources.ApplyResources(button1, "button1");
			button1.Name = "button1";
			button1.UseVisualStyleBackColor = true;
			button1.Click += new EventHandler(button1_Click);
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(button1);
			base.Controls.Add(positionControl1);
			base.Controls.Add(listBox1);
			base.Controls.Add(objectSelectionControl1);
			base.Name = "Create2dBorderFromPoints";
			base.ShowClearButton = true;
			base.ShowCloseButton = true;
			base.ShowCreateButton = true;
			base.Apply += Create2dBorderFromPoints_Apply;
			base.Deactivate += Create2dBorderFromPoints_Deactivate;
			ResumeLayout(false);
		}

		private void Create2dBorderFromPoints_Apply(object sender, EventArgs e)
		{
			Body body = objectSelectionControl1.SelectedObject as Body;
			if (body == null)
			{
				return;
			}
			// The last row is the placeholder, so three rows mean two points. With fewer than two
			// points Apply does nothing.
			int pointCount = listBox1.Items.Count - 1;
			if (pointCount >= 2)
			{
				Project.UndoContext.BeginUndoStep();
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				try
				{
					// Markers are removed before the border is built.
					ClearTempGfx();
					Vector3[] points = new Vector3[pointCount];
					for (int i = 0; i < pointCount; i++)
					{
						ListBoxObject listBoxObject = listBox1.Items[i] as ListBoxObject;
						if (listBoxObject != null && !listBoxObject.EmptyObject)
						{
							points[i].x = listBoxObject.X;
							points[i].y = listBoxObject.Y;
							points[i].z = listBoxObject.Z;
						}
					}
					// The points array keeps list order: rows P1, P2 and the placeholder give [P1,
					// P2].
					Body border = Body.CreateBorderFromPoints(body, points);
					if (border != null)
					{
						Station activeStation = Station.ActiveStation;
						Part part = new Part();
						part.Bodies.Add(border);
						activeStation.GraphicComponents.Add(part);
						// The new part takes the selected body's global matrix, set after the part
						// has joined the station.
						part.Transform.Matrix = body.Transform.GlobalMatrix;
						string uniqueNameForType = NamingManager.GetUniqueNameForType(typeof(Part), activeStation);
						part.Name = uniqueNameForType;
						Logger.AddMessage(new LogMessage(string.Format(ModelingToolResource.BORDER_CREATED, uniqueNameForType), LogMessageSeverity.Information));
						Selection.SelectedObjects.Clear();
						Selection.SelectedObjects.Add(part, SelectionReason.Select);
					}
				}
				finally
				{
					Project.UndoContext.EndUndoStep();
					// The undo step is ended and the cursor reset even if the border call throws.
					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
				}
			}
		}

		private void addOrModifyObjectToList(bool bOnlyAdd)
		{
			Vector3 position = positionControl1.Value;
			if (bOnlyAdd)
			{
				// In add mode the point is always inserted just before the placeholder, whatever
				// row is selected.
				int insertIndex = listBox1.Items.Count - 1;
				listBox1.Items.Insert(insertIndex, new ListBoxObject(position.x, position.y, position.z));
				positionControl1.SetFocus();
				// Scrolls so the new row has up to two rows above it. An insert at index 5 gives
				// TopIndex 3, and an insert at index 1 gives 0.
				listBox1.TopIndex = ((insertIndex - 2 >= 0) ? (insertIndex - 2) : 0);
				return;
			}
			int selectedIndex = listBox1.SelectedIndex;
			if (selectedIndex == -1)
			{
				return;
			}
			// With the placeholder selected, the point is inserted before it and the selection
			// goes back to the placeholder, now one index later. Repeated entries therefore keep
			// appending.
			if (selectedIndex == listBox1.Items.Count - 1)
			{
				listBox1.Items.Insert(selectedIndex, new ListBoxObject(position.x, position.y, position.z));
				listBox1.SelectedIndex = listBox1.Items.Count - 1;
				positionControl1.SetFocus();
				listBox1.TopIndex = ((selectedIndex - 2 >= 0) ? (selectedIndex - 2) : 0);
			}
			else
			{
				// Otherwise the selected point is replaced in place by a new row.
				listBox1.Items[selectedIndex] = new ListBoxObject(position.x, position.y, position.z);
				listBox1.TopIndex = ((selectedIndex - 2 >= 0) ? (selectedIndex - 2) : 0);
			}
		}

		private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			ListBoxObject listBoxObject = listBox1.SelectedItem as ListBoxObject;
			if (listBoxObject != null)
			{
				ResourceManager resourceManager = new ResourceManager(typeof(Create2DSplineTool));
				if (listBoxObject.EmptyObject)
				{
					// Selecting the placeholder focuses the first coordinate box and labels the
					// button for adding. Selecting a point copies it into the position control and
					// labels the button for modifying.
					positionControl1[0].Focus();
					button1.Text = resourceManager.GetString("addCoordinatesButton.Text");
				}
				else
				{
					positionControl1.Value = new Vector3(listBoxObject.X, listBoxObject.Y, listBoxObject.Z);
					button1.Text = ModelingToolResource.TOOLCONTROL_MODIFYBUTTON;
				}
				// Redraws so that the white highlight follows the new selection.
				UpdateTempGfx();
			}
		}

		private void listBox1_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				e.Handled = true;
				// Only rows above the placeholder are removed, so the placeholder always survives.
				if (listBox1.SelectedIndex < listBox1.Items.Count - 1)
				{
					int selectedIndex = listBox1.SelectedIndex;
					listBox1.Items.RemoveAt(selectedIndex);
					// Selection moves to the row above. Deleting row 0 selects the new row 0,
					// which is the placeholder if no points remain.
					if (selectedIndex > 0)
					{
						listBox1.SelectedIndex = selectedIndex - 1;
					}
					else
					{
						listBox1.SelectedIndex = 0;
					}
					UpdateTempGfx();
				}
			}
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Enter inside the position control commits the point and returns true, so the base
			// class does not process the key.
			if (keyData == Keys.Return && positionControl1.ContainsFocus)
			{
				addOrModifyObjectToList(bOnlyAdd: false);
				UpdateTempGfx();
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		private void positionControl1_Pick(object sender, EventArgs e)
		{
			addOrModifyObjectToList(bOnlyAdd: false);
			UpdateTempGfx();
		}

		private void Create2dBorderFromPoints_Deactivate(object sender, EventArgs e)
		{
			ClearTempGfx();
		}

		protected override bool ValidateToolControl()
		{
			if (objectSelectionControl1.SelectedObject == null)
			{
				return false;
			}
			// At least two points are needed; the placeholder row is not counted.
			if (listBox1.Items.Count - 1 < 2)
			{
				return false;
			}
			return true;
		}

		private void objectSelectionControl1_SelectedObjectChanged(object sender, EventArgs e)
		{
			positionControl1.SetFocus();
		}

		private void ClearTempGfx()
		{
			foreach (TemporaryGraphic item in m_TempGfx)
			{
				item.Delete();
			}
			m_TempGfx.Clear();
		}

		private void UpdateTempGfx()
		{
			GraphicControl activeGraphicControl = GraphicControl.ActiveGraphicControl;
			// Old markers are cleared first, so with no active graphic control the view is left
			// with no markers.
			ClearTempGfx();
			if (activeGraphicControl == null)
			{
				return;
			}
			int pointCount = listBox1.Items.Count - 1;
			int selectedIndex = listBox1.SelectedIndex;
			Vector3[] points = new Vector3[pointCount];
			for (int i = 0; i < pointCount; i++)
			{
				ListBoxObject listBoxObject = listBox1.Items[i] as ListBoxObject;
				if (listBoxObject != null && !listBoxObject.EmptyObject)
				{
					points[i].x = listBoxObject.X;
					points[i].y = listBoxObject.Y;
					points[i].z = listBoxObject.Z;
				}
			}
			// Each unselected point gets a small yellow marker, and the selected one is drawn
			// larger in white.
			for (int j = 0; j < pointCount; j++)
			{
				if (selectedIndex != j)
				{
					m_TempGfx.Add(activeGraphicControl.TemporaryGraphics.DrawMarker(points[j], 30.0, 2.0, true, Color.Yellow));
				}
			}
			// When the placeholder is selected, its index equals pointCount, so no white marker is
			// drawn.
			if (selectedIndex < pointCount && selectedIndex >= 0)
			{
				m_TempGfx.Add(activeGraphicControl.TemporaryGraphics.DrawMarker(points[selectedIndex], 50.0, 3.0, true, Color.White));
			}
		}

		private void objectSelectionControl1_Enter(object sender, EventArgs e)
		{
			SelectionModeHelper.SetSelectionMode(SelectionModes.Body);
		}

		private void button1_Click(object sender, EventArgs e)
		{
			addOrModifyObjectToList(bOnlyAdd: false);
			UpdateTempGfx();
		}
	}
}
