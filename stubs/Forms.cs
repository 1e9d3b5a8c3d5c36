// Stand-in for the host SDK's Windows Forms controls and tool panel base class, built from plain
// WinForms parts so that a person can type into a panel. Written for this project; the host is not
// available.
// Host-side members (what the host itself does to drive a panel; tests and the example use them):
//   ToolControlBase.PressCreate() / PressApply() / PressClear() / PressClose()
//   ToolControlBase.CreateButton / ApplyButton   the panel's own buttons (read Enabled)
//   ToolControlBase.RaiseActivate() / RaiseDeactivate() / Revalidate()   activation and validation
//   GraphicPicker.RaiseGraphicPick(obj, position) a pick in the graphics view
//   TemporaryGraphicCollection.Items             the recorded temporary graphics (Kind, Points, Color, Size)
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio
{
    public enum BuiltinQuantity { None, Length, Distance, Position, Angle, Rotation, Orientation, RPYAngle }

    /// <summary>Converts SI values to what the panels show: lengths in mm, angles in degrees.</summary>
    public class MeasuringUnit
    {
        public MeasuringUnit(double factor) { Factor = factor; }
        internal double Factor { get; }
        public string ConvertFromSIToDisplayString(double value) => (value * Factor).ToString("0.##", CultureInfo.CurrentCulture);
        internal double ConvertFromDisplayToSI(double value) => value / Factor;

        public static MeasuringUnit For(BuiltinQuantity q)
        {
            switch (q)
            {
                case BuiltinQuantity.Length: case BuiltinQuantity.Distance: case BuiltinQuantity.Position: return Quantity.Length.ActiveMeasuringUnit;
                case BuiltinQuantity.None: return new MeasuringUnit(1);
                default: return Quantity.Angle.ActiveMeasuringUnit;
            }
        }
    }

    public class Quantity
    {
        public static Quantity Length { get; } = new Quantity { ActiveMeasuringUnit = new MeasuringUnit(1000) };
        public static Quantity Angle { get; } = new Quantity { ActiveMeasuringUnit = new MeasuringUnit(180 / System.Math.PI) };
        public MeasuringUnit ActiveMeasuringUnit { get; private set; }
    }
}

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    /// <summary>One recorded temporary graphic: its kind, points, colour and placement.</summary>
    public class TemporaryGraphic
    {
        internal TemporaryGraphic(TemporaryGraphicCollection owner, string kind, Color color, params Vector3[] points)
        {
            Owner = owner; Kind = kind; Color = color; Points = points;
        }
        internal TemporaryGraphicCollection Owner;
        public string Kind { get; }
        public Color Color { get; }
        public Vector3[] Points { get; }
        public double Size { get; internal set; }
        public Matrix4 Matrix { get; set; } = Matrix4.Identity;
        public bool FixedSize { get; set; }
        public void Delete() => Owner.Items.Remove(this);
    }

    /// <summary>Records temporary graphics instead of drawing them (there is no renderer).</summary>
    public partial class TemporaryGraphicCollection
    {
        public List<TemporaryGraphic> Items { get; } = new List<TemporaryGraphic>();

        TemporaryGraphic Add(string kind, Color color, double size, params Vector3[] points)
        {
            var g = new TemporaryGraphic(this, kind, color, points) { Size = size };
            Items.Add(g);
            return g;
        }

        public TemporaryGraphic DrawLine(Vector3 p1, Vector3 p2, double width, Color color) => Add("Line", color, width, p1, p2);
        public TemporaryGraphic DrawMarker(Vector3 p, double size, double width, bool fixedSize, Color color) => Add("Marker", color, size, p);
        /// <summary>Records an arrow: Points[0] is its head, Points[1] its tail.</summary>
        public TemporaryGraphic DrawArrow(Vector3 head, Vector3 tail, double size, double width, Color color) => Add("Arrow", color, size, head, tail);
        public TemporaryGraphic DrawCircle(Matrix4 frame, double radius, double width, Color color) =>
            Add("Circle", color, radius, frame.Translation);
    }

    /// <summary>A frame the panels can read values in: World, UCS, Local or Parent.</summary>
    public class RefCoordSysItem
    {
        public RefCoordSysItem(string text) { Text = text; }
        public string Text { get; set; }
        public virtual Transform Transform { get; set; }
        public override string ToString() => Text;

        Matrix4 Global => Transform?.GlobalMatrix ?? Matrix4.Identity;

        /// <summary>The transform's global matrix expressed in this frame.</summary>
        public Matrix4 GetMatrixInReference(Transform trf) => Global.Inverse() * trf.GlobalMatrix;

        /// <summary>A matrix given in this frame, expressed in world coordinates.</summary>
        public Matrix4 GetGlobalMatrixFromReference(Matrix4 m) => Global * m;
    }

    public class WorldRefCoordSys : RefCoordSysItem
    {
        static readonly Transform s_world = new Transform(null);
        public WorldRefCoordSys() : this("World") { }
        public WorldRefCoordSys(string text) : base(text) { }
        public override Transform Transform { get => s_world; set { } }
    }

    public class UcsRefCoordSys : RefCoordSysItem
    {
        public UcsRefCoordSys() : this("UCS") { }
        public UcsRefCoordSys(string text) : base(text) { }
        public override Transform Transform { get => Station.ActiveStation?.UCS ?? new Transform(null); set { } }
    }

    public class LocalRefCoordSys : RefCoordSysItem
    {
        public LocalRefCoordSys() : this("Local") { }
        public LocalRefCoordSys(string text) : base(text) { }
    }

    public class ParentRefCoordSys : RefCoordSysItem
    {
        public ParentRefCoordSys() : this("Parent") { }
        public ParentRefCoordSys(string text) : base(text) { }
    }

    public class RefCoordSys : Component
    {
        public List<RefCoordSysItem> Items { get; } = new List<RefCoordSysItem>();
        public RefCoordSysItem Current { get; set; }
    }

    /// <summary>A drop-down list of the frames of a <see cref="RefCoordSys"/>; choosing one makes it current.</summary>
    public class ReferenceComboBox : ComboBox
    {
        RefCoordSys m_refCoordSys;
        public ReferenceComboBox() { DropDownStyle = ComboBoxStyle.DropDownList; }
        public double GraphicalFrameSize { get; set; }
        public int GraphicalFrameWidth { get; set; }
        public bool ShowGraphicalFrame { get; set; }
        public event EventHandler SelectionChanged;

        public RefCoordSys RefCoordSys
        {
            get => m_refCoordSys;
            set
            {
                m_refCoordSys = value;
                Items.Clear();
                if (value == null) return;
                foreach (var item in value.Items) Items.Add(item);
                SelectedItem = value.Current;
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            RefCoordSys = m_refCoordSys;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (m_refCoordSys != null && SelectedItem is RefCoordSysItem item && item != m_refCoordSys.Current)
            {
                m_refCoordSys.Current = item;
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// A labelled number box: the value is SI, the text shows it in display units, where MinValue and
    /// MaxValue also apply; Text is the label above the box.
    /// </summary>
    public class NumericTextBox : UserControl
    {
        readonly TextBox m_box = new TextBox();
        readonly Label m_label = new Label { Dock = DockStyle.Top, Height = 15, Visible = false };
        double m_value;
        bool m_updating;
        BuiltinQuantity m_quantity;

        public NumericTextBox()
        {
            m_box.Dock = DockStyle.Fill;
            m_box.TextChanged += (s, e) => OnTextEdited();
            Controls.Add(m_box);
            Controls.Add(m_label);
            Height = m_box.PreferredHeight;
            ShowText();
        }

        public TextBox InnerTextBox => m_box;
        public override string Text { get => m_label.Text; set { m_label.Text = value; m_label.Visible = !string.IsNullOrEmpty(value); } }
        /// <summary>The same caption as Text; a box made in code grows to show it.</summary>
        public string LabelText
        {
            get => Text;
            set { if (!m_label.Visible && !string.IsNullOrEmpty(value)) Height += m_label.Height; Text = value; }
        }
        public object ErrorProviderControl { get; set; }
        public double MaxValue { get; set; } = double.MaxValue;
        public double MinValue { get; set; } = double.MinValue;
        public bool ReadOnly { get => m_box.ReadOnly; set => m_box.ReadOnly = value; }
        public bool ShowLabel { get; set; }
        public double StepSize { get; set; } = 1;
        public bool UserEdited { get; set; }
        public event EventHandler ValueChanged;

        public BuiltinQuantity Quantity
        {
            get => m_quantity;
            set { m_quantity = value; ShowText(); }
        }

        public double Value
        {
            get => m_value;
            set
            {
                if (m_value == value) return;
                m_value = value;
                ShowText();
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        void ShowText()
        {
            m_updating = true;
            m_box.Text = MeasuringUnit.For(m_quantity).ConvertFromSIToDisplayString(m_value);
            m_updating = false;
        }

        void OnTextEdited()
        {
            if (m_updating) return;
            // A value outside MinValue..MaxValue (in the units shown) is not taken.
            if (double.TryParse(m_box.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out double shown)
                && shown >= MinValue && shown <= MaxValue)
            {
                UserEdited = true;
                m_value = MeasuringUnit.For(m_quantity).ConvertFromDisplayToSI(shown);
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Three number boxes for a vector. Controls[0] is the label, Controls[1] the panel that holds
    /// the boxes, so Controls[1].Controls[0] is the first box.
    /// </summary>
    public class VectorControl : UserControl
    {
        readonly Label m_label = new Label();
        readonly FlowLayoutPanel m_panel = new FlowLayoutPanel();
        readonly NumericTextBox[] m_boxes = new NumericTextBox[3];
        BuiltinQuantity m_quantity;

        public VectorControl()
        {
            Size = new Size(240, 45);
            m_label.SetBounds(0, 0, 240, 15);
            m_label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_panel.SetBounds(0, 16, 240, 28);
            m_panel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_panel.WrapContents = false;
            Controls.Add(m_label);
            Controls.Add(m_panel);
            for (int i = 0; i < 3; i++)
            {
                var box = new NumericTextBox { Width = 60 };
                box.ValueChanged += (s, e) => ValueChanged?.Invoke(this, EventArgs.Empty);
                m_boxes[i] = box;
                m_panel.Controls.Add(box);
            }
        }

        public override string Text { get => m_label.Text; set => m_label.Text = value; }
        public NumericTextBox this[int index] => m_boxes[index];
        public object ErrorProviderControl { get; set; }
        public int NumTextBoxes { get; set; } = 3;
        public bool ReadOnly { get; set; }
        public bool ShowLabel { get; set; }
        public bool VerticalLayout { get; set; }
        public RefCoordSys RefCoordSys { get; set; }
        public event EventHandler ValueChanged;

        public BuiltinQuantity LabelQuantity
        {
            get => m_quantity;
            set { m_quantity = value; foreach (var b in m_boxes) b.Quantity = value; }
        }

        public Vector3 Value
        {
            get => new Vector3(m_boxes[0].Value, m_boxes[1].Value, m_boxes[2].Value);
            set { for (int i = 0; i < 3; i++) m_boxes[i].Value = value[i]; }
        }

        public void SetFocus() => m_boxes[0].InnerTextBox.Focus();
    }

    public class PositionControl : VectorControl
    {
        public PositionControl() { GraphicPicker.GraphicPick += OnGraphicPick; }

        /// <summary>Raised when a position is picked in the graphics view while the control has focus.</summary>
        public event EventHandler Pick;

        void OnGraphicPick(object sender, GraphicPickEventArgs e)
        {
            if (!Enabled || ReadOnly || !ContainsFocus) return;
            Value = e.PickedPosition;
            Pick?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            GraphicPicker.GraphicPick -= OnGraphicPick;
            base.Dispose(disposing);
        }
    }

    /// <summary>Euler angles (ZYX, radians) shown in degrees.</summary>
    public class OrientationControl : VectorControl
    {
        public OrientationControl() { LabelQuantity = BuiltinQuantity.Angle; }
        public bool QuaternionMode { get; set; }
        public bool EnableModeChange { get; set; }
    }

    public class ObjectSelectionControlChangingEventArgs : CancelEventArgs
    {
        public ObjectSelectionControlChangingEventArgs(ProjectObject obj) { ChangingObject = obj; }
        public ProjectObject ChangingObject { get; }
    }

    public delegate void ObjectSelectionControlChangingEventHandler(object sender, ObjectSelectionControlChangingEventArgs e);

    /// <summary>
    /// Holds one object of the valid types: set it, or select one in the station while the control
    /// has focus. Controls[0] is the label, Controls[1] the box.
    /// </summary>
    public class ObjectSelectionControl : UserControl
    {
        readonly Label m_label = new Label();
        readonly TextBox m_box = new TextBox();
        readonly List<Type> m_validTypes = new List<Type>();
        ProjectObject m_selected;

        public ObjectSelectionControl()
        {
            Size = new Size(240, 40);
            m_label.SetBounds(0, 0, 240, 15);
            m_box.SetBounds(0, 16, 240, 20);
            m_label.Anchor = m_box.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_box.ReadOnly = true;
            Controls.Add(m_label);
            Controls.Add(m_box);
            Selection.SelectedObjects.ObjectAdded += OnSelectionAdded;
        }

        public override string Text { get => m_label.Text; set => m_label.Text = value; }
        public bool AutoSelectNextControl { get; set; }
        public object Filter { get; set; }
        public string InitialText { get; set; }
        public bool ReadOnly { get; set; }
        public event EventHandler SelectedObjectChanged;
        public event ObjectSelectionControlChangingEventHandler SelectedObjectChanging;

        public void AddValidType(Type type) => m_validTypes.Add(type);
        internal bool IsValid(object obj) => obj is ProjectObject && m_validTypes.Any(t => t.IsInstanceOfType(obj));

        public ProjectObject SelectedObject
        {
            get => m_selected;
            set
            {
                if (value == m_selected) return;
                if (value != null)
                {
                    var args = new ObjectSelectionControlChangingEventArgs(value);
                    SelectedObjectChanging?.Invoke(this, args);
                    if (args.Cancel) return;
                }
                m_selected = value;
                m_box.Text = value?.ToString() ?? "";
                SelectedObjectChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>The object is taken once the selection event is done, after the panel's own handlers of it.</summary>
        void OnSelectionAdded(object sender, SelectionEventArgs e)
        {
            if (!ReadOnly && Enabled && ContainsFocus && IsValid(e.Object))
                BeginInvoke((Action)(() => SelectedObject = (ProjectObject)e.Object));
        }

        protected override void Dispose(bool disposing)
        {
            Selection.SelectedObjects.ObjectAdded -= OnSelectionAdded;
            base.Dispose(disposing);
        }
    }

    public class GraphicPickEventArgs : EventArgs
    {
        public GraphicPickEventArgs(object pickedObject, Vector3 pickedPosition) { PickedObject = pickedObject; PickedPosition = pickedPosition; }
        public object PickedObject { get; }
        public Vector3 PickedPosition { get; }
    }

    public delegate void GraphicPickEventHandler(object sender, GraphicPickEventArgs e);

    public static class GraphicPicker
    {
        public static event GraphicPickEventHandler GraphicPick;
        internal static Picker Picker { get; } = new Picker();

        /// <summary>Host side: a pick of an object at a position in the graphics view.</summary>
        public static void RaiseGraphicPick(object pickedObject, Vector3 position)
        {
            Picker.MarkerPosition = position;
            GraphicPick?.Invoke(null, new GraphicPickEventArgs(pickedObject, position));
        }
    }

    /// <summary>The graphics view's picker: the position of the last pick marker.</summary>
    public class Picker
    {
        public Vector3 MarkerPosition { get; set; }
    }

    /// <summary>The graphics view: here only its picker and temporary graphics, which are the active station's.</summary>
    public class GraphicControl
    {
        public Picker Picker { get; } = GraphicPicker.Picker;
        public static GraphicControl ActiveGraphicControl => Station.ActiveStation == null ? null : new GraphicControl();
        public TemporaryGraphicCollection TemporaryGraphics => Station.ActiveStation.TemporaryGraphics;
    }

    /// <summary>
    /// A tool panel: the derived panel's controls above Create/Apply, Clear and Close buttons.
    /// After each edit the host validates the panel and enables Create/Apply accordingly.
    /// </summary>
    public class ToolControlBase : UserControl
    {
        readonly FlowLayoutPanel m_buttons = new FlowLayoutPanel();
        readonly Timer m_validateTimer = new Timer { Interval = 100 };

        public ToolControlBase()
        {
            CreateButton = new Button { Text = "Create", Enabled = false, Visible = false };
            ApplyButton = new Button { Text = "Apply", Enabled = false, Visible = false };
            ClearButton = new Button { Text = "Clear", Visible = false };
            CloseButton = new Button { Text = "Close", Visible = false };
            CreateButton.Click += (s, e) => PressCreate();
            ApplyButton.Click += (s, e) => PressApply();
            ClearButton.Click += (s, e) => PressClear();
            CloseButton.Click += (s, e) => PressClose();
            m_buttons.Dock = DockStyle.Bottom;
            m_buttons.Height = 32;
            m_buttons.Controls.AddRange(new Control[] { CreateButton, ApplyButton, ClearButton, CloseButton });
            Controls.Add(m_buttons);
            m_validateTimer.Tick += (s, e) => Revalidate();
            Selection.SelectedObjects.ObjectAdded += OnSelectionEvent;
            Selection.SelectedObjects.ObjectRemoved += OnSelectionEvent;
        }

        public Button CreateButton { get; }
        public Button ApplyButton { get; }
        Button ClearButton { get; }
        Button CloseButton { get; }

        /// <summary>The station's selection (the same collection as Selection.SelectedObjects).</summary>
        public Selection Selection => Selection.SelectedObjects;

        public bool AppendSelectionNameToCaption { get; set; } = true;
        public bool NeedsSelection { get; set; }
        public bool SupportsSelectionChange { get; set; }
        public bool UseDefaultUndoStep { get; set; } = true;
        public bool ShowCreateButton { get => CreateButton.Visible; set => CreateButton.Visible = value; }
        public bool ShowApplyButton { get => ApplyButton.Visible; set => ApplyButton.Visible = value; }
        public bool ShowClearButton { get => ClearButton.Visible; set => ClearButton.Visible = value; }
        public bool ShowCloseButton { get => CloseButton.Visible; set => CloseButton.Visible = value; }

        public event EventHandler Apply;
        public event EventHandler Clear;
        public event EventHandler Activate;
        public event EventHandler Deactivate;
        public event EventHandler SelectionChanged;

        protected virtual bool ValidateToolControl() => true;

        protected void EnableApplyButton(bool enable) => CreateButton.Enabled = ApplyButton.Enabled = enable;

        protected void EnableCreateButton(bool enable) => EnableApplyButton(enable);

        /// <summary>Validates the panel and enables Create/Apply, as the host does after each edit.</summary>
        protected void ValidateToolControlInternal() => Revalidate();

        /// <summary>Host side: validate the panel and enable Create/Apply, as after each edit.</summary>
        public void Revalidate()
        {
            if (IsDisposed) return;
            if (ValidatesItself) CreateButton.Enabled = ApplyButton.Enabled = ValidateToolControl();
            else if (NeedsSelection) CreateButton.Enabled = ApplyButton.Enabled = Selection.Count > 0;
        }

        /// <summary>Panels that do not override ValidateToolControl enable their buttons themselves, or by NeedsSelection.</summary>
        bool ValidatesItself => GetType().GetMethod("ValidateToolControl",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).DeclaringType != typeof(ToolControlBase);

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            HookEdits(e.Control);
        }

        void HookEdits(Control c)
        {
            if (c == m_buttons) return;
            c.TextChanged += (s, e) => Revalidate();
            if (c is CheckBox cb) cb.CheckedChanged += (s, e) => Revalidate();
            if (c is RadioButton rb) rb.CheckedChanged += (s, e) => Revalidate();
            if (c is ListBox lb) lb.SelectedIndexChanged += (s, e) => Revalidate();
            if (c is VectorControl vc) vc.ValueChanged += (s, e) => Revalidate();
            if (c is NumericTextBox nb) nb.ValueChanged += (s, e) => Revalidate();
            if (c is ObjectSelectionControl os) os.SelectedObjectChanged += (s, e) => Revalidate();
            if (c is ABBInternal.GUISupport.MultiObjectSelectionControl ms) ms.SelectedObjectsChanged += (s, e) => Revalidate();
            c.ControlAdded += (s, e) => HookEdits(e.Control);
            foreach (Control child in c.Controls) HookEdits(child);
        }

        void OnSelectionEvent(object sender, SelectionEventArgs e)
        {
            if (IsDisposed || !Visible) return;
            SelectionChanged?.Invoke(this, EventArgs.Empty);
            Revalidate();
        }

        /// <summary>Host side: the panel became the active tool; a panel that needs a selection is told of the current one.</summary>
        public void RaiseActivate()
        {
            Activate?.Invoke(this, EventArgs.Empty);
            if (NeedsSelection) SelectionChanged?.Invoke(this, EventArgs.Empty);
            if (m_shownValues == null) RememberShownValues(this, m_shownValues = new List<Action>());
            Revalidate();
            m_validateTimer.Start();
        }

        /// <summary>What Clear puts back: the boxes and object selectors as the panel was shown.</summary>
        List<Action> m_shownValues;

        static void RememberShownValues(Control parent, List<Action> putBack)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is NumericTextBox nb) { double value = nb.Value; putBack.Add(() => nb.Value = value); }
                else if (c is ObjectSelectionControl os) { var o = os.SelectedObject; putBack.Add(() => os.SelectedObject = Gone(o) ? null : o); }
                else if (c is ABBInternal.GUISupport.MultiObjectSelectionControl ms)
                {
                    var objects = ms.SelectedObjects.ToList();
                    putBack.Add(() => { ms.Clear(); foreach (var o in objects.Where(o => !Gone(o))) ms.SelectedObjects.Add(o); });
                }
                else if (c is TextBox tb)
                {
                    string text = tb.Text;
                    object tag = tb.Tag;
                    putBack.Add(() => { bool gone = Gone(tag); tb.Tag = gone ? null : tag; tb.Text = gone ? "" : text; });
                }
                else RememberShownValues(c, putBack);
            }
        }

        /// <summary>An object that has left the station since the panel was shown is not put back.</summary>
        static bool Gone(object o) =>
            o is ProjectObject po && ((po as Wire)?.Body ?? (po as Face)?.Body ?? po).ContainingProject == null;

        /// <summary>Host side: the panel stopped being the active tool.</summary>
        public void RaiseDeactivate() { m_validateTimer.Stop(); Deactivate?.Invoke(this, EventArgs.Empty); }

        /// <summary>Host side: the click on Create (or Apply) raises Apply; a person can click only an enabled button.</summary>
        public void PressCreate()
        {
            Apply?.Invoke(this, EventArgs.Empty);
            Revalidate();
        }

        public void PressApply() => PressCreate();
        /// <summary>Host side: Clear puts the boxes and object selectors back as they were shown, then raises Clear.</summary>
        public void PressClear()
        {
            m_shownValues?.ForEach(putBack => putBack());
            Clear?.Invoke(this, EventArgs.Empty);
            Revalidate();
        }

        public void PressClose()
        {
            RaiseDeactivate();
            FindForm()?.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_validateTimer.Dispose();
                Selection.SelectedObjects.ObjectAdded -= OnSelectionEvent;
                Selection.SelectedObjects.ObjectRemoved -= OnSelectionEvent;
            }
            base.Dispose(disposing);
        }
    }
}
