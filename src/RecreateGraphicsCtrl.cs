/*
 * Dialog page that regenerates a part's faceted graphics at the detail levels the user chooses.
 * Register hooks up the toolbar command, which opens this page for the single selected part. The
 * constructor checks the level boxes to match the mesh's current levels. Toggling any level box
 * raises CanApplyChanged so the dialog re-reads CanApply. ApplyAsync combines the checked levels
 * into flags and refacets the part while a progress dialog is shown.
 */
using System;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Drawing;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Forms;
using ABB.Robotics.RobotStudio.Selection;
using ABBInternal.GUISupport;

namespace RobotStudio.UI.Modeling
{
    public partial class RecreateGraphicsCtrl : UserControl, IDialogPageAsync
    {
        /// <summary>
        /// The part to refacet, fixed when the page is built.
        /// </summary>
        private readonly Part _part;

        internal static void Register()
        {
            CommandBarButton btn = CommandBarButton.FromID("PartRecreateGraphics");

            btn.UpdateCommandUI += new UpdateCommandUIEventHandler(btn_UpdateCommandUI);
            btn.ExecuteCommand += new ExecuteCommandEventHandler(btn_ExecuteCommand);
        }

        static void btn_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            DialogBox.Show(new RecreateGraphicsCtrl(SelectedObjects.SingleSelectedObject as Part));
        }

        static void btn_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            Part part = SelectedObjects.SingleSelectedObject as Part;
            // Only a selected part that has geometry and whose Library is null can be refaceted.
            // This keeps a null part out of the constructor, which dereferences part.Mesh.
            e.Enabled = part != null && part.Library == null && part.HasGeometry;
        }

        public RecreateGraphicsCtrl(Part part)
        {
            InitializeComponent();
            this._part = part;
            // For example, a mesh with only Coarse and Fine levels starts with those two boxes
            // checked and Medium clear.
            MeshInfo info = part.Mesh.GetInfo();
            this.checkBoxCoarse.Checked = info.DetailLevels.HasFlag(DetailLevels.Coarse);
            this.checkBoxMedium.Checked = info.DetailLevels.HasFlag(DetailLevels.Medium);
            this.checkBoxFine.Checked = info.DetailLevels.HasFlag(DetailLevels.Fine);
        }

        public bool WaitForApply
        {
            get  { return false; }
        }

        public async Task<bool> ApplyAsync()
        {
            ProgressDialog dlg = null;
            try
            {
                dlg = await ProgressDialog.ShowThreaded(UIEnvironment.MainWindow);
                dlg.SetState(_part.ToString());
                dlg.SupportsProgress = true;

                // Flags start empty and each checked box ORs in its level, so Coarse and Fine
                // checked gives Coarse|Fine. CanApply keeps the result nonzero whenever apply is
                // allowed.
                DetailLevels detailLevels = 0;
                if (this.checkBoxCoarse.Checked)
                    detailLevels |= DetailLevels.Coarse;
                if (this.checkBoxMedium.Checked)
                    detailLevels |= DetailLevels.Medium;
                if (this.checkBoxFine.Checked)
                    detailLevels |= DetailLevels.Fine;
                // dlg.SetProgress is the callback, so facet progress drives the dialog. The
                // surface model box is passed as the boolean option.
                this._part.Facet(detailLevels, this.checkBoxSurfaceModel.Checked, new ProgressNotification(dlg.SetProgress));

                return true;
            }
            finally
            {
                // The dialog is closed even when Facet throws, and the exception still propagates
                // to the caller.
                if (dlg != null)
                    dlg.Close();
            }
        }

        public string Caption
        {
            get  { return CommandBarButton.FromID("PartRecreateGraphics").Caption + ": " + _part; }
        }

        public event EventHandler CanApplyChanged;

        public Bitmap Icon
        {
            get { return null; }
        }

        public bool CanApply
        {
            // At least one detail level must be checked; the surface model box alone does not
            // enable apply.
            get { return this.checkBoxCoarse.Checked || this.checkBoxMedium.Checked || this.checkBoxFine.Checked; }
        }

        public event EventHandler Activated;

        private void checkBoxDetail_CheckedChanged(object sender, EventArgs e)
        {
            // Only the three detail level boxes are wired to this handler.
            if (CanApplyChanged != null)
                CanApplyChanged(this, EventArgs.Empty);
        }
    }
}
