// Stand-in for the host SDK's command environment, its internal GUI and station services, and the
// licensing runtime. Written for this project from the add-in's calls; the host is not available.
// Host-side members (what the host itself does; tests and the example use them):
//   CommandBarButton.Execute()         raise UpdateCommandUI, then ExecuteCommand when enabled
//   CommandBarButton.IsEnabled()       raise UpdateCommandUI and return Enabled
//   CommandBarButton.GetDisabledReason()  raise TrackCommandBarControl and return the reason
//   CommandBarButton.HasExecuteHandler / ToolControlManager.IsRegistered(id)   what is wired
//   ToolControlManager.ShowTool(...)   show a tool panel in a window and activate it
//   ToolControlManager.ActiveTool      the panel shown last
//   DialogBox.Pending / Window / Ok() / Cancel()   the dialog page shown and its window; OK calls ApplyAsync
//   UIEnvironment.MainWindow           the main window (set by the host)
//   ApiServices.Geometry               set where the CAD service is available
//   Options.SetValue(...)              set an application option
//   ProgressDialog.Shown (State, Progress, Closed), ShellTaskDialog.Messages   the recorded progress and message dialogs
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;

namespace ABB.Robotics.RobotStudio
{
    public delegate void ProgressNotification(double progress);

    public enum SelectionModes { Body, Curve, Face, ItemLocalEdges, Items, Local, Part, Parts, SelectBodies, Wire }

    /// <summary>Application options by category and name.</summary>
    public static class Options
    {
        static readonly Dictionary<string, object> s_values = new Dictionary<string, object>
        {
            { "RobotStudio/Graphics.FrameSize.Current", 0.1 },
        };

        public static object GetValue(string category, string name) =>
            s_values.TryGetValue(category + "/" + name, out object v) ? v : null;

        public static void SetValue(string category, string name, object value) => s_values[category + "/" + name] = value;
    }
}

namespace ABB.Robotics.RobotStudio.Diagnostics
{
    public static class ApplicationLogger
    {
        public static void LogException(Exception ex) =>
            Logger.AddMessage(new LogMessage(ex.Message, LogMessageSeverity.Error));
    }
}

namespace ABB.Robotics.RobotStudio.Environment
{
    public class UpdateCommandUIEventArgs : EventArgs
    {
        public UpdateCommandUIEventArgs(string id) { Id = id; }
        public string Id { get; }
        public bool Enabled { get; set; }
    }

    public class TrackCommandBarControlEventArgs : EventArgs
    {
        public TrackCommandBarControlEventArgs(string id) { Id = id; }
        public string Id { get; }
        public string DisabledReason { get; set; }
    }

    public class ExecuteCommandEventArgs : EventArgs
    {
        public ExecuteCommandEventArgs(string id) { Id = id; }
        public string Id { get; }
        /// <summary>Set by a command whose work goes on after the handler returns.</summary>
        public Task CompletionTask { get; set; }
    }

    public delegate void UpdateCommandUIEventHandler(object sender, UpdateCommandUIEventArgs e);
    public delegate void TrackCommandBarControlEventHandler(object sender, TrackCommandBarControlEventArgs e);
    public delegate void ExecuteCommandEventHandler(object sender, ExecuteCommandEventArgs e);

    /// <summary>A command button of the host's ribbon, one per id.</summary>
    public class CommandBarButton
    {
        static readonly Dictionary<string, CommandBarButton> s_buttons = new Dictionary<string, CommandBarButton>();

        CommandBarButton(string id) { Id = id; Caption = id; }

        public static CommandBarButton FromID(string id)
        {
            if (!s_buttons.TryGetValue(id, out CommandBarButton b)) s_buttons[id] = b = new CommandBarButton(id);
            return b;
        }

        public string Id { get; }
        public string Caption { get; set; }
        public event UpdateCommandUIEventHandler UpdateCommandUI;
        public event TrackCommandBarControlEventHandler TrackCommandBarControl;
        public event ExecuteCommandEventHandler ExecuteCommand;

        public bool HasExecuteHandler => ExecuteCommand != null;

        /// <summary>Host side: raises UpdateCommandUI and returns whether the button is enabled.</summary>
        public bool IsEnabled()
        {
            var e = new UpdateCommandUIEventArgs(Id);
            UpdateCommandUI?.Invoke(this, e);
            return e.Enabled;
        }

        /// <summary>Host side: the reason the host shows for a disabled button, if any.</summary>
        public string GetDisabledReason()
        {
            var e = new TrackCommandBarControlEventArgs(Id);
            TrackCommandBarControl?.Invoke(this, e);
            return e.DisabledReason;
        }

        /// <summary>Host side: a click: raises ExecuteCommand when enabled; returns the command's completion task.</summary>
        public Task Execute()
        {
            if (!IsEnabled()) return null;
            var e = new ExecuteCommandEventArgs(Id);
            ExecuteCommand?.Invoke(this, e);
            return e.CompletionTask ?? Task.CompletedTask;
        }
    }

    public static class UIEnvironment
    {
        static Form s_main;
        public static Form MainWindow
        {
            get => s_main ?? (s_main = new Form { Text = "Host" });
            set => s_main = value;
        }
    }

    /// <summary>Shows tool panels in the host's tool window.</summary>
    public static class ToolControlManager
    {
        static readonly Dictionary<string, object> s_commands = new Dictionary<string, object>();

        public static ToolControlBase ActiveTool { get; private set; }

        public static void RegisterToolCommand(string id, object host) => s_commands[id] = host;
        public static bool IsRegistered(string id) => s_commands.ContainsKey(id);

        /// <summary>Creates the panel, shows it in a tool window and activates it.</summary>
        public static ToolControlBase ShowTool(Type type, string id)
        {
            if (ActiveTool != null && !ActiveTool.IsDisposed) ActiveTool.PressClose();
            var tool = (ToolControlBase)Activator.CreateInstance(type);
            var window = new Form { Text = string.IsNullOrEmpty(tool.Text) ? id : tool.Text, AutoScroll = true };
            window.ClientSize = new Size(System.Math.Max(tool.Width, 260), tool.Height + 40);
            tool.Dock = DockStyle.Fill;
            window.Controls.Add(tool);
            window.FormClosed += (s, e) => { if (ActiveTool == tool) ActiveTool = null; window.Dispose(); };
            window.Show();
            ActiveTool = tool;
            tool.RaiseActivate();
            return tool;
        }
    }
}

namespace ABB.Robotics.RobotStudio.Forms
{
    public interface IDialogPageAsync
    {
        bool WaitForApply { get; }
        Task<bool> ApplyAsync();
        string Caption { get; }
        event EventHandler CanApplyChanged;
        Bitmap Icon { get; }
        bool CanApply { get; }
        event EventHandler Activated;
    }

    /// <summary>Runs a dialog page. Host side: <see cref="Pending"/> is the page shown; Ok/Cancel answer it.</summary>
    public static class DialogBox
    {
        public static IDialogPageAsync Pending { get; private set; }
        public static Form Window { get; private set; }

        public static void Show(IDialogPageAsync page)
        {
            Pending = page;
            Window = new Form { Text = page.Caption };
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, Enabled = page.CanApply };
            page.CanApplyChanged += (s, e) => ok.Enabled = page.CanApply;
            ok.Click += async (s, e) => await Ok();
            if (page is Control c) { c.Dock = DockStyle.Fill; Window.Controls.Add(c); }
            Window.Controls.Add(ok);
            Window.Show();
        }

        /// <summary>Host side: OK: runs ApplyAsync where the page can apply, and closes the dialog.</summary>
        public static async Task<bool> Ok()
        {
            var page = Pending;
            if (page == null || !page.CanApply) return false;
            bool result = await page.ApplyAsync();
            Cancel();
            return result;
        }

        public static void Cancel()
        {
            Pending = null;
            Window?.Close();
            Window = null;
        }
    }
}

namespace ABBInternal.StationLogic
{
    using ABB.Robotics.RobotStudio;

    public static class SelectionModeHelper
    {
        public static SelectionModes Current { get; private set; } = SelectionModes.Parts;
        public static void SetSelectionMode(SelectionModes mode) => Current = mode;
    }

    /// <summary>Unique names among the objects of a station.</summary>
    public static class NamingManager
    {
        public static string GetDefaultNameForType(Type type) => type.Name;

        public static string GetUniqueNameForType(Type type, ProjectObject scope) =>
            GetUniqueNameFromBaseName(GetDefaultNameForType(type), type, scope);

        /// <summary>The base name followed by the smallest number not yet used in the scope: Part_1, Part_2, ...</summary>
        public static string GetUniqueNameFromBaseName(string baseName, Type type, ProjectObject scope)
        {
            var used = new HashSet<string>(AllNames(scope));
            for (int i = 1; ; i++)
            {
                string name = baseName + "_" + i;
                if (!used.Contains(name)) return name;
            }
        }

        static IEnumerable<string> AllNames(ProjectObject o)
        {
            if (o == null) yield break;
            yield return o.Name;
            if (o is IHasGraphicComponents h)
                foreach (var c in h.GraphicComponents)
                    foreach (var n in AllNames(c)) yield return n;
        }
    }

    public static class ObjectServices
    {
        /// <summary>True where the object is a library component itself.</summary>
        static bool IsLibrary(object obj) => obj is GraphicComponent gc && gc.Library != null;

        /// <summary>True where an ancestor of the object (not the object itself) is a library component.</summary>
        public static bool IsLibraryChild(object obj)
        {
            for (ProjectObject p = (obj as ProjectObject)?.Parent; p != null; p = p.Parent)
                if (IsLibrary(p)) return true;
            return false;
        }

        public static bool IsLibraryOrChild(object obj) => IsLibrary(obj) || IsLibraryChild(obj);
    }
}

namespace ABBInternal.GUISupport
{
    using ABB.Robotics.RobotStudio;

    /// <summary>Progress of a long operation. No window is shown: state and progress are recorded.</summary>
    public class ProgressDialog
    {
        public static List<ProgressDialog> Shown { get; } = new List<ProgressDialog>();
        public bool SupportsProgress { get; set; }
        public string State { get; private set; }
        public double Progress { get; private set; }
        public bool Closed { get; private set; }

        public static Task<ProgressDialog> ShowThreaded(IWin32Window owner)
        {
            var dlg = new ProgressDialog();
            Shown.Add(dlg);
            return Task.FromResult(dlg);
        }

        public void SetState(string state) => State = state;
        public void SetProgress(double progress) => Progress = progress;
        public void Close() => Closed = true;
    }

    /// <summary>Maps a sub-operation's progress 0..1 onto a range of a progress dialog.</summary>
    public class ProgressWrapper
    {
        readonly ProgressDialog m_dialog;
        readonly double m_start, m_end;
        double m_rangeStart, m_rangeEnd = 1;

        public ProgressWrapper(ProgressDialog dialog, double start, double end) { m_dialog = dialog; m_start = start; m_end = end; }

        public void SetRange(double start, double end) { m_rangeStart = start; m_rangeEnd = end; }

        public void SetProgress(double progress)
        {
            double inRange = m_rangeStart + (m_rangeEnd - m_rangeStart) * progress;
            m_dialog?.SetProgress(m_start + (m_end - m_start) * inRange);
        }
    }

    /// <summary>Message dialogs. No window is shown: each answers with its default and is recorded.</summary>
    public static class ShellTaskDialog
    {
        public static List<string> Messages { get; } = new List<string>();

        public static void ShowErrorMessage(string message) => Messages.Add(message);

        public static DialogResult ShowHideableMessage(string text, string caption, MessageBoxButtons buttons, string id,
            MessageBoxIcon icon, bool hidden, DialogResult defaultResult)
        {
            Messages.Add(text);
            return defaultResult;
        }
    }

    public class SelectedObjectCollection : IEnumerable<ProjectObject>
    {
        readonly MultiObjectSelectionControl m_owner;
        internal SelectedObjectCollection(MultiObjectSelectionControl owner) { m_owner = owner; }

        public int Count => m_owner.Items.Count;

        public void Add(ProjectObject obj)
        {
            if (obj == null || m_owner.Items.Contains(obj) || !m_owner.IsValid(obj)) return;
            m_owner.Items.Add(obj);
            m_owner.OnChanged();
        }

        public void Remove(ProjectObject obj)
        {
            m_owner.Items.Remove(obj);
            m_owner.OnChanged();
        }

        public IEnumerator<ProjectObject> GetEnumerator() => m_owner.Items.Cast<ProjectObject>().ToList().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A list of selected objects of the filtered types; a selection in the station while it has focus adds to it.</summary>
    public class MultiObjectSelectionControl : ListBox
    {
        readonly List<Type> m_types = new List<Type>();

        public MultiObjectSelectionControl()
        {
            SelectedObjects = new ABBInternal.GUISupport.SelectedObjectCollection(this);
            Selection.SelectedObjects.ObjectAdded += OnSelectionAdded;
        }

        public ABBInternal.GUISupport.SelectedObjectCollection SelectedObjects { get; }
        public event EventHandler SelectedObjectsChanged;

        public void AddTypeFilter<T>() { if (!m_types.Contains(typeof(T))) m_types.Add(typeof(T)); }
        internal bool IsValid(object obj) => m_types.Count == 0 || m_types.Any(t => t.IsInstanceOfType(obj));

        public void Clear()
        {
            Items.Clear();
            OnChanged();
        }

        internal void OnChanged() => SelectedObjectsChanged?.Invoke(this, EventArgs.Empty);

        void OnSelectionAdded(object sender, SelectionEventArgs e)
        {
            if (Focused && e.Object is ProjectObject po) SelectedObjects.Add(po);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Delete && SelectedItem is ProjectObject po) SelectedObjects.Remove(po);
        }

        protected override void Dispose(bool disposing)
        {
            Selection.SelectedObjects.ObjectAdded -= OnSelectionAdded;
            base.Dispose(disposing);
        }
    }
}

namespace RobotStudio.API.Internal
{
    /// <summary>The host's services. Host side: Geometry is set where the CAD service is available.</summary>
    public static class ApiServices
    {
        public static object Geometry { get; set; }
    }
}

namespace RobotStudio.API.Internal.Forms
{
    /// <summary>The host's control that holds tool panels.</summary>
    public class ToolHostControl : System.Windows.Forms.Panel
    {
    }
}

namespace Microsoft.Licensing
{
    /// <summary>
    /// Stand-in for the licensing runtime that runs licence-protected method bodies. No licence is
    /// available here: it runs nothing and always refuses.
    /// </summary>
    public static class SLMRuntime
    {
        public static object ExecuteMethod(object instance, string methodId, string signature, object[] args, object a, object b)
        {
            throw new SLMRuntimeException("No licence is available: method " + methodId + " was not run.");
        }
    }

    public class SLMRuntimeException : Exception
    {
        public SLMRuntimeException(string message) : base(message) { }
    }
}
