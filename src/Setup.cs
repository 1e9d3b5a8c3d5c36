/*
 * Sets up modeling-tool toolbar buttons and the mirror commands. RegisterToolControl looks up a
 * button by ID, attaches update, track and execute handlers, and records which control type the
 * button opens in a shared hashtable. It also registers the command with ToolControlManager. When
 * a registered button is clicked, ExecuteCmdHandler looks up that type and passes it, with the
 * button ID, to ShowTool. The mirror commands build a new part from mirrored copies of the
 * selected body, or of every body of the selected part, across a plane of the active UCS.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABB.Robotics.Math;

namespace RobotStudio.UI.Modeling
{
    public class Setup
    {
        private static RobotStudio.API.Internal.Forms.ToolHostControl _host;

        /// <summary>
        /// Maps each registered CommandBarButton instance to the Type of tool control it opens;
        /// Hashtable.Add throws ArgumentException if the same button is registered twice.
        /// </summary>
        private static Hashtable m_hashCommandToControlType = new Hashtable();
        /// <summary>
        /// Overwritten on every execution of a registered button with that button's ID, just before
        /// the tool is shown.
        /// </summary>
        internal static string m_lastCmdId = String.Empty;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterTools(RobotStudio.API.Internal.Forms.ToolHostControl host)
        {
            // Passes the host as the only argument to a call through the licensing runtime, which
            // does the registration work.
            Microsoft.Licensing.SLMRuntime.ExecuteMethod(null, @"DBECD0CFA84B4C9492C6314F44A355CB", "", new object[] { host }, null, null);
        }
        private static void RegisterToolControl(string id, Type ctlType)
        {
            RegisterToolControl(id, ctlType, null);
        }

        /// <summary>
        /// A supplied updateUI replaces the default enable rule; the default track handler, which
        /// sets the disabled reason, is attached only when updateUI is null.
        /// </summary>
        private static void RegisterToolControl(string id, Type ctlType,
            UpdateCommandUIEventHandler updateUI)
        {
            CommandBarButton cmd = CommandBarButton.FromID(id);
            if (null != updateUI)
            {
                cmd.UpdateCommandUI += updateUI;
            }
            else
            {
                cmd.UpdateCommandUI += new UpdateCommandUIEventHandler(DefaultUpdateCmdHandler);
                cmd.TrackCommandBarControl += new TrackCommandBarControlEventHandler(DefaultTrackCmdHandler);
            }
            cmd.ExecuteCommand += new ExecuteCommandEventHandler(ExecuteCmdHandler);
            m_hashCommandToControlType.Add(cmd, ctlType);

            ToolControlManager.RegisterToolCommand(id, _host);
        }

        private static void DefaultUpdateCmdHandler(object sender, UpdateCommandUIEventArgs args)
        {
            // Enabled only when a station is open and the geometry service exists; either being
            // null disables the button.
            args.Enabled = (null != Station.ActiveStation)
                && (null != RobotStudio.API.Internal.ApiServices.Geometry);
        }
        private static void DefaultTrackCmdHandler(object sender, TrackCommandBarControlEventArgs args)
        {
            // A reason is given only when a station is open but the geometry service is missing;
            // with no station the reason stays unset.
            if ((null != Station.ActiveStation)
                && (null == RobotStudio.API.Internal.ApiServices.Geometry))
            {
                args.DisabledReason = ModelingToolResource.CadNotAvailable;
            }
        }

        private static void ExecuteCmdHandler(object sender, ExecuteCommandEventArgs e)
        {
            // Relies on the sender being a CommandBarButton; any other sender makes the `as` cast
            // yield null and this line throws.
            m_lastCmdId = (sender as CommandBarButton).Id;
            ToolControlManager.ShowTool(m_hashCommandToControlType[sender] as Type, m_lastCmdId);
        }

        private static void cmdReposLocalOrigin_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            // When the active project is not a Station, e.Enabled is left unchanged.
            if (Project.ActiveProject is Station)
            {
                GraphicComponent graphic = Selection.SelectedObjects.SingleSelectedObject as GraphicComponent;
                // A null or multiple selection gives null here, which fails every type test, so
                // the button is disabled.
                e.Enabled = (graphic is Part || graphic is GraphicComponentGroup || graphic is SmartComponent)
                    && !ABBInternal.StationLogic.ObjectServices.IsLibraryOrChild(graphic);
            }
        }

        private static void cmdDefeature_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            object selection = Selection.SelectedObjects.SingleSelectedObject;
            // Because && binds tighter than ||, this reads as (Part with geometry) or (any Body);
            // the library check then applies to both.
            e.Enabled = (selection is ABB.Robotics.RobotStudio.Stations.Part
                && (selection as ABB.Robotics.RobotStudio.Stations.Part).HasGeometry
                || selection is ABB.Robotics.RobotStudio.Stations.Body)
                && !ABBInternal.StationLogic.ObjectServices.IsLibraryOrChild(selection);
        }

        #region Mirror object
        private static void SubscribeToCommonEvents(string commandId)
        {
            CommandBarButton.FromID(commandId).ExecuteCommand += MirrorObject_ExecuteCommand;
            CommandBarButton.FromID(commandId).UpdateCommandUI += MirrorObject_UpdateCommandUI;
        }

        private static void MirrorObject_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            // With no station the handler returns early and e.Enabled keeps its incoming value.
            if (Station.ActiveStation == null)
                return;

            var selection = Selection.SelectedObjects.SingleSelectedObject;
            e.Enabled = selection is Body ||
                        (selection is Part && (selection as Part).HasGeometry);
        }

        private static void MirrorObject_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            Station station = Station.ActiveStation;
            if (station == null)
                return;

            object selection = Selection.SelectedObjects.SingleSelectedObject;
            // Applies the same selection rule as MirrorObject_UpdateCommandUI and returns silently
            // when it fails.
            if (!(selection is Body) && !((selection is Part) && (selection as Part).HasGeometry))
                return;

            Cursor oldCursor = Cursor.Current;
            // The finally block restores the previous cursor on every exit, including the early
            // return for an unknown command ID.
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                Axis mirrorAxis;
                // The command names the mirror plane, and the axis picked is that plane's normal;
                // for example, MirrorObjectYZ mirrors along X.
                switch (e.Id)
                {
                    case "MirrorObjectYZ":
                        mirrorAxis = Axis.X;
                        break;
                    case "MirrorObjectZX":
                        mirrorAxis = Axis.Y;
                        break;
                    case "MirrorObjectXY":
                        mirrorAxis = Axis.Z;
                        break;
                    default:
                        return;
                }

                // The plane is built from the active UCS's global matrix, so the mirror is taken
                // relative to the user coordinate system rather than world axes.
                Matrix4 m4ActiveUCS = station.UCS.GlobalMatrix;

                List<Body> lstBodies = new List<Body>();
                Part part = selection as Part;
                if (part != null)
                {
                    lstBodies.AddRange(part.Bodies.ToArray());
                }
                else
                {
                    lstBodies.Add((Body)selection);
                }

                Plane planeMirror = new Plane(m4ActiveUCS, mirrorAxis);
                // The selection is not modified; the mirrored copies go into this new part, which
                // is added to the station under a unique Part name.
                Part partMirrored = new Part();

                foreach (Body body in lstBodies)
                {
                    var mirroredBody = body.Mirror(planeMirror);
                    partMirrored.Bodies.Add(mirroredBody);
                }

                //set name
                string strName = ABBInternal.StationLogic.NamingManager.GetUniqueNameForType(typeof(Part), station);
                partMirrored.Name = strName;
                station.GraphicComponents.Add(partMirrored);
            }
            finally
            {
                Cursor.Current = oldCursor;
            }
        }
        #endregion
    }
}
