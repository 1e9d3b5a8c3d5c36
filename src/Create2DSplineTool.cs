using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABBInternal.StationLogic;

namespace RobotStudio.UI.Modeling
{
	/// <summary>
	/// tool control for defining a 2d spline curve
	/// </summary>
	public class Create2DSplineTool : ToolControlBase
	{
		#region WindowsFormDesignerGeneratedCode
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button addCoordinatesButton;
		private ReferenceComboBox referenceComboBox1;
		private RefCoordSys refCoordSys1;
		private WorldRefCoordSys worldRefCoordSys1;
		private UcsRefCoordSys ucsRefCoordSys1;
		private ListBox listBox1;
		private PositionControl positionControl1;
		private System.ComponentModel.IContainer components;
		private PictureBox pictureBox;
		#endregion
		/// <summary>
		/// Holds the preview lines and marker currently drawn; every update deletes them all before
		/// drawing again, so no stale preview stays in the view.
		/// </summary>
		private System.Collections.ArrayList m_TempGfx = new System.Collections.ArrayList();
		/// <summary>
		/// constructor
		/// </summary>
		public Create2DSplineTool()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			//
			// Add coordinate string in listbox
			string sAddNewString = string.Format("<{0}>", ModelingToolResource.ADD_NEW_LIST_STRING);
			// The "add new" entry is always kept as the last list item; Apply, validation and the
			// preview all count Items.Count - 1 on that basis.
			listBox1.Items.Add(new ListBoxObject(sAddNewString));
			listBox1.SelectedIndex = 0;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
           if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Create2DSplineTool));
			this.label1 = new System.Windows.Forms.Label();
			this.addCoordinatesButton = new System.Windows.Forms.Button();
			this.referenceComboBox1 = new ABB.Robotics.RobotStudio.Stations.Forms.ReferenceComboBox();
			this.refCoordSys1 = new ABB.Robotics.RobotStudio.Stations.Forms.RefCoordSys();
			this.worldRefCoordSys1 = new ABB.Robotics.RobotStudio.Stations.Forms.WorldRefCoordSys("World");
			this.ucsRefCoordSys1 = new ABB.Robotics.RobotStudio.Stations.Forms.UcsRefCoordSys("UCS");
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.positionControl1 = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// addCoordinatesButton
			// 
			resources.ApplyResources(this.addCoordinatesButton, "addCoordinatesButton");
			this.addCoordinatesButton.Name = "addCoordinatesButton";
			this.addCoordinatesButton.Click += new System.EventHandler(this.addCoordinatesButton_Click);
			// 
			// referenceComboBox1
			// 
			resources.ApplyResources(this.referenceComboBox1, "referenceComboBox1");
			this.referenceComboBox1.GraphicalFrameSize = 0.25;
			this.referenceComboBox1.GraphicalFrameWidth = 5;
			this.referenceComboBox1.Name = "referenceComboBox1";
			this.referenceComboBox1.RefCoordSys = this.refCoordSys1;
			this.referenceComboBox1.ShowGraphicalFrame = true;
			// 
			// refCoordSys1
			// 
			this.refCoordSys1.Current = this.worldRefCoordSys1;
			this.refCoordSys1.Items.Add(this.worldRefCoordSys1);
			this.refCoordSys1.Items.Add(this.ucsRefCoordSys1);
			// 
			// worldRefCoordSys1
			// 
			resources.ApplyResources(this.worldRefCoordSys1, "worldRefCoordSys1");
			// 
			// ucsRefCoordSys1
			// 
			resources.ApplyResources(this.ucsRefCoordSys1, "ucsRefCoordSys1");
			// 
			// listBox1
			// 
			resources.ApplyResources(this.listBox1, "listBox1");
			this.listBox1.Name = "listBox1";
			this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
			this.listBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBox1_KeyDown);
			// 
			// positionControl1
			// 
			resources.ApplyResources(this.positionControl1, "positionControl1");
			this.positionControl1.ErrorProviderControl = null;
			this.positionControl1.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
			this.positionControl1.Name = "positionControl1";
			this.positionControl1.NumTextBoxes = 3;
			this.positionControl1.ReadOnly = false;
			this.positionControl1.RefCoordSys = this.refCoordSys1;
			this.positionControl1.ShowLabel = true;
			this.positionControl1.VerticalLayout = false;
			this.positionControl1.Pick += new System.EventHandler(this.positionControl1_Pick);
			// 
			// pictureBox
			// 
			this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.pictureBox, "pictureBox");
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.TabStop = false;
			// 
			// Create2DSplineTool
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pictureBox);
			this.Controls.Add(this.positionControl1);
			this.Controls.Add(this.listBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.referenceComboBox1);
			this.Controls.Add(this.addCoordinatesButton);
			this.Name = "Create2DSplineTool";
			this.ShowClearButton = true;
			this.ShowCloseButton = true;
			this.ShowCreateButton = true;
			this.Apply += new System.EventHandler(this.Create2DSplineTool_Apply);
			this.Deactivate += new System.EventHandler(this.Create2DSplineTool_Deactivate);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		
		private void addOrModifyObjectToList(bool bOnlyAdd)
		{
			Vector3 v = positionControl1.Value;
			if(bOnlyAdd)
			{
				// The new point is inserted just before the trailing "add new" entry, so that
				// entry stays last; its 1-based label number is the insert index plus one.
				int iSelectedIndex = listBox1.Items.Count - 1;
				listBox1.Items.Insert(iSelectedIndex, new ListBoxObject(v.x, v.y, v.z, iSelectedIndex + 1));
				positionControl1.SetFocus();
				
				// Scrolls so the edited row shows with up to two rows above it, clamped at zero
				// for the first rows.
				listBox1.TopIndex = (iSelectedIndex - 2) < 0 ? 0 : (iSelectedIndex - 2);
			}
			else
			{
				int iSelectedIndex = listBox1.SelectedIndex;
				if(iSelectedIndex == -1)
					return;
				// Editing while the "add new" entry is selected appends a point instead of
				// overwriting that entry.
				if(iSelectedIndex == listBox1.Items.Count - 1)
				{
					listBox1.Items.Insert(iSelectedIndex, new ListBoxObject(v.x, v.y, v.z, iSelectedIndex + 1));
					listBox1.SelectedIndex = listBox1.Items.Count - 1;
					positionControl1.SetFocus();
					
					listBox1.TopIndex = (iSelectedIndex - 2) < 0 ? 0 : (iSelectedIndex - 2);
				}
				else
				{
					// Replacing an existing point keeps its label number, because labels are built
					// from the list index, not stored separately.
					listBox1.Items[iSelectedIndex] = new ListBoxObject(v.x, v.y, v.z, iSelectedIndex + 1);
					listBox1.TopIndex = (iSelectedIndex - 2) < 0 ? 0 : (iSelectedIndex - 2);
				}
			}
			// The Create button is enabled only once at least two real points exist.
			base.EnableCreateButton(this.ValidateToolControl());
		}
		/// <summary>
		/// eventhandler for listBox1 SelectedIndexChanged
		/// updates addButton.Text and the coordsinates in positionControl1
		/// </summary>
		/// <param name="sender"> listbox object reference </param>
		/// <param name="e"> supplied events arguments </param>
		private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			ListBoxObject lbo = listBox1.SelectedItem as ListBoxObject;
			if(lbo != null)
			{
				// The add button's original caption is read back from the form resources, since it
				// was replaced with the modify text when an existing point was selected.
				System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Create2DSplineTool));
				if(lbo.EmptyObject == true)
				{
					positionControl1.SetFocus();
					this.addCoordinatesButton.Text = resources.GetString("addCoordinatesButton.Text");
				}
				else
				{
					positionControl1.Value = new ABB.Robotics.Math.Vector3(lbo.X, lbo.Y, lbo.Z);
					this.addCoordinatesButton.Text = ModelingToolResource.TOOLCONTROL_MODIFYBUTTON;
				}
				UpdateTempGfx();
			}
			
		}
		private void listBox1_KeyDown(object sender, KeyEventArgs e)
		{
			//
			// check if delete is pressed
			if(e.KeyCode == Keys.Delete)
			{
				e.Handled = true;
				// The trailing "add new" entry can never be deleted; Delete is ignored when it is
				// selected. The points after a removed one are numbered anew from the list index.
				if(listBox1.SelectedIndex < listBox1.Items.Count-1)
				{
					Int32 iSelectedIndex = listBox1.SelectedIndex;
					listBox1.Items.RemoveAt(iSelectedIndex);
					for(int i = iSelectedIndex; i < listBox1.Items.Count - 1; i++)
					{
						ListBoxObject lbo = (ListBoxObject)listBox1.Items[i];
						listBox1.Items[i] = new ListBoxObject(lbo.X, lbo.Y, lbo.Z, i + 1);
					}
					//
					// listbox loses the selected index after item removing
					if(iSelectedIndex > 0)
						listBox1.SelectedIndex = iSelectedIndex - 1;
					else 
						listBox1.SelectedIndex = 0;

					UpdateTempGfx();
					base.EnableCreateButton(this.ValidateToolControl());
				}
			}
		}
		//
		// Enable this function so that forms key handling will work
		protected override bool ProcessDialogKey(Keys keyData)
		{
			//
			// check if add item is wanted
			if(keyData == Keys.Return && positionControl1.ContainsFocus == true)
			{
				// Enter inside the position fields commits the typed point, adding or modifying as
				// the current selection decides.
				addOrModifyObjectToList(false);
				UpdateTempGfx();
				return true;
			}
			else
			{
				return base.ProcessDialogKey(keyData);
			}
		}
		/// <summary>
		/// modify current selected item
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			//
			// modify value
			addOrModifyObjectToList(false);
			UpdateTempGfx();
		}
		/// <summary>
		/// add new item to listbox
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event arguments</param>
		private void button2_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			//
			//add item
			addOrModifyObjectToList(true);
			UpdateTempGfx();
		}
		/// <summary>
		/// eventhandler for positionControl1 Pick
		/// </summary>
		/// <param name="sender">object reference</param>
		/// <param name="e">event arguments</param>
		private void positionControl1_Pick(object sender, System.EventArgs e)
		{
			//
			// modify value
			addOrModifyObjectToList(false);
			// A picked point is committed at once, in the same way as pressing the add or modify
			// button.
			UpdateTempGfx();
		}
		private void addCoordinatesButton_Click(object sender, System.EventArgs e)
		{
			addOrModifyObjectToList(false);
			UpdateTempGfx();
		}

		private void Create2DSplineTool_Apply(object sender, EventArgs e)
		{
			//
			// list includes empty item. we need to remove that one
			int iCount = listBox1.Items.Count - 1;
			// input must contain at least two valid points to create spline
			if (iCount >= 2)
			{
				// The preview is removed before the real curve is built, so only the created part
				// remains visible.
				ClearTempGfx();
				Vector3 [] vPositions = new Vector3[iCount];
				// Defaults to the origin; it is replaced by the first point on the first loop
				// pass, before any point is shifted.
				Vector3 vLocalConsideration = new Vector3(0, 0, 0); 

				for (int i = 0; i < iCount; i++)
				{
					ListBoxObject lbo = listBox1.Items[i] as ListBoxObject;
					if(lbo != null && !lbo.EmptyObject)
					{
						vPositions[i].x = lbo.X;
						vPositions[i].y = lbo.Y;
						vPositions[i].z = lbo.Z;
						//
						// set local consideration -> all points are relative to the first point
						// this is needed because station coordinates loose a lot of presition
						// since we are creaing spline in station object we need to cope with it
						if (i == 0)
						{
							vLocalConsideration = vPositions[0];
						}
						// Every point becomes relative to the first one, so the first point ends
						// up as (0,0,0). For example, points (1000,0,0) and (1010,5,0) become
						// (0,0,0) and (10,5,0), and the 1000 offset is moved into the body
						// transform instead.
						vPositions[i] = vPositions[i] - vLocalConsideration;
					}
				}
				//
				// check user input. Need to check if coordinates differ less than 0.0001
				// presition is lost when going between STATION coordinates
				// we also need to check that input is contigous
				if (verifyInputIsOK(vPositions))
				{
					//
					// calculate correct position and orientation for spline
					// and update it to local consideration
					ABB.Robotics.Math.Matrix4 outputObjectPosition = refCoordSys1.Current.Transform.GlobalMatrix * new ABB.Robotics.Math.Matrix4(vLocalConsideration);
					//
					// create objects
					Station station = Station.ActiveStation;
					ABB.Robotics.RobotStudio.Stations.Part outpart = new Part();
					Body b = Body.CreateSpline(vPositions, 0);
					outpart.Bodies.Add(b);
					station.GraphicComponents.Add(outpart);
					// The transform is set after the part is in the station, and it is set on the
					// body, not on the part.
					b.Transform.Matrix = outputObjectPosition;

					string name = ABBInternal.StationLogic.NamingManager.GetUniqueNameForType(typeof(Part), station);
					outpart.Name = name;
					Logger.AddMessage(new LogMessage(string.Format(ModelingToolResource.CURVE_CREATED, name), LogMessageSeverity.Information));
					Selection.SelectedObjects.Clear();
					Selection.SelectedObjects.Add(outpart, SelectionReason.Program);
				}
			}
		}
		/// <summary>
		/// Rejects any two consecutive points closer than 0.0001. Points that are equal but not
		/// next to each other still pass. The message is shown only once, however many pairs fail.
		/// </summary>
		private bool verifyInputIsOK(Vector3 [] vPositions)
		{
			//
			// get first value
			Vector3 v1 = vPositions[0];
			bool inputIsOK = true; ;

			for (int a = 1; a < vPositions.Length; a++)
			{
				//
				// check if value difference is less than needed presition
				if ((v1 - vPositions[a]).Length() < 0.0001)
				{
					inputIsOK = false;
				}
				v1 = vPositions[a];
			}
			if(inputIsOK == false)
			{
				System.Windows.Forms.MessageBox.Show(ModelingToolResource.CREATE_2D_SPLINE_TOOL_INVALID_POINTS);
				positionControl1.Focus();
				return false;
			}
			return true;
		}
		//
		// class which holds needed information in list item
		private class ListBoxObject
		{
			public double X;
			public double Y;
			public double Z;
			public bool EmptyObject;
			private int Index;
			private string TypeName;


			public ListBoxObject(double x, double y, double z, int i)
			{
				X = x;
				Y = y;
				Z = z;
				EmptyObject = false;
				Index = i;
				TypeName = ModelingToolResource.CONTROLPOINT_TEXT;
			}
			public ListBoxObject(string addNewStr)
			{
				X = 0;
				Y = 0;
				Z = 0;
				EmptyObject = true;
				Index = 0;
				TypeName = addNewStr;
			}
			public override string ToString()
			{
				if(EmptyObject == true)
				{
					return TypeName;
				}
				else
				{
					// Produces the control point text followed by its 1-based number.
					return String.Format(TypeName + Index);
				}
			}
		}
		/// <summary>
		/// eventhandler for Deactivate
		/// </summary>
		/// <param name="sender">object reference</param>
		/// <param name="e">eventhandler data</param>
		private void Create2DSplineTool_Deactivate(object sender, System.EventArgs e)
		{
			ClearTempGfx();
		}

		protected override bool ValidateToolControl()
		{
			//
			// list includes empty value -> that is why check <= 1
			if(listBox1.Items.Count - 1 <= 1)
				return false;

			return true;
		}
		// 
		// private function to do clear to temporary graphics
		private void ClearTempGfx()
		{
			foreach(TemporaryGraphic tgfx in m_TempGfx)
			{
				tgfx.Delete();
			}
			m_TempGfx.Clear();
		}
		// 
		// private functio to update temporary graphics
		private void UpdateTempGfx()
		{
			//
			// active graphics control is needed for temporary graphics
			ABB.Robotics.RobotStudio.Stations.Forms.GraphicControl gc = ABB.Robotics.RobotStudio.Stations.Forms.GraphicControl.ActiveGraphicControl;
			ClearTempGfx();
			if(gc == null)
			{
				return;
			}
			// Holds one slot per real point; the trailing "add new" entry is left out.
			int iCount = listBox1.Items.Count - 1;
			int iSelected = listBox1.SelectedIndex;
			// The preview uses the frame's GlobalMatrix, as Apply does.
			ABB.Robotics.Math.Matrix4 mat4 = refCoordSys1.Current.Transform.GlobalMatrix;
			ABB.Robotics.Math.Vector3 [] localRefCorr = new ABB.Robotics.Math.Vector3[iCount];
			for (int a = 0; a < iCount; a++)
			{
				
				ListBoxObject lbo = listBox1.Items[a] as ListBoxObject;
				if(lbo != null && !lbo.EmptyObject)
				{
					localRefCorr[a] = mat4.MultiplyPoint(new ABB.Robotics.Math.Vector3(lbo.X, lbo.Y, lbo.Z));
				}
			}
			//
			//there must be atleast two points to draw temporary gfx
			if(iCount >= 2)
			{
				for(int i = 1; i < iCount; i++)
				{
					// Draws one segment for each pair of neighbouring points, as straight lines
					// rather than the fitted spline.
					m_TempGfx.Add(gc.TemporaryGraphics.DrawLine(localRefCorr[i-1],localRefCorr[i],2,System.Drawing.Color.Yellow));
				}
				//
				// temporary graphics for selected control point
				if(iSelected < iCount && iSelected>=0)
				{
					m_TempGfx.Add(gc.TemporaryGraphics.DrawMarker(localRefCorr[iSelected], 40, 2, true, System.Drawing.Color.White));
				}
			}
		}
	}
}
