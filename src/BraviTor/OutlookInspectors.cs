/*
 * Tracks open Outlook inspector windows, with a preset ID for each window. When
 * Inspectors_NewInspector sees an inspector that is not yet tracked, it wraps it in an
 * OutlookInspector that starts at ThisAddIn.InitialPresetID and listens for the window's Close. On
 * close, the wrapper raises its own Close event, which WrappedInspectorWindow_Close uses to
 * unsubscribe and remove the wrapper from the shared static list. GetPresetID and SetPresetID look
 * a window up in that list; for an untracked window they return 0 or false and change nothing.
 * Each new-inspector event also refreshes the ribbon control "dynamicMenu2".
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using System.Xml.Serialization;

using System.Security.AccessControl;
using System.Security.Principal;

using Outlook = Microsoft.Office.Interop.Outlook;
using System.Runtime;

using BraviTor;
using BraviTor.Properties;


namespace BraviTor
{
    public static class OutlookInspectors
    {
        private class OutlookInspector
        {
            /// <summary>
            /// The Outlook window this wrapper stands for; FindOutlookInspector compares against
            /// it.
            /// </summary>
            private Outlook.Inspector m_Window;
            private ulong selectedPresetID;

            internal Outlook.Inspector Window
            {
                get { return m_Window; }
            }

            internal ulong presetID
            {
                get { return selectedPresetID; }
                set { selectedPresetID = value; }
            }

            /// <summary>
            /// Raised when the Outlook window closes. AddInspector subscribes to it before the
            /// wrapper enters the list.
            /// </summary>
            public event EventHandler Close;

            /// <summary>
            /// Starts at the template remembered at last quit, and raises Close when the window
            /// closes.
            /// </summary>
            public OutlookInspector(Outlook.Inspector inspector)
            {
                m_Window = inspector;
                selectedPresetID = Globals.ThisAddIn.InitialPresetID;
                // The wrapper holds the window reference and this subscription, so Window_Close
                // runs when Outlook closes the inspector.
                m_Window.Close += new Outlook.InspectorEvents_CloseEventHandler(Window_Close);
            }

            private void Window_Close()
            {
                // The event is raised with the wrapper itself as sender;
                // WrappedInspectorWindow_Close casts the sender back to find the list entry.
                Close(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Holds one wrapper per inspector added through Inspectors_NewInspector. An entry stays
        /// until its window's Close fires.
        /// </summary>
        private static List<OutlookInspector> _inspectorWindows = new List<OutlookInspector>();

        private static OutlookInspector FindOutlookInspector(Object window)
        {
            Logger.LogOut(Logger.LOG_LEVEL.INFO, 160201u, new string[] { string.Format("FindOutlookInspector _inspectorWindows.Count : {0}",_inspectorWindows.Count) });
            foreach (OutlookInspector outlookInspector in _inspectorWindows)
            {
                // Reference comparison: two different wrappers for the same window
                // would not match.
                if (outlookInspector.Window == window)
                {
                    return outlookInspector;
                }
            }
            return null;
        }

        internal static void WrappedInspectorWindow_Close(Object sender, EventArgs e)
        {
            Logger.LogOut(Logger.LOG_LEVEL.INFO, 160202u, new string[] { "Inspector Window Close Event" });
            OutlookInspector wrappedInspectorWindow = (OutlookInspector)sender;
            // A fresh delegate for the same static method compares equal to the one added in
            // AddInspector, so this detaches that handler.
            wrappedInspectorWindow.Close -= new EventHandler(WrappedInspectorWindow_Close);
            // OutlookInspector does not override Equals, so Remove drops exactly this wrapper
            // instance.
            _inspectorWindows.Remove(wrappedInspectorWindow);
        }

        private static void AddInspector(Outlook.Inspector inspector)
        {
            Logger.LogOut(Logger.LOG_LEVEL.INFO, 160203u, new string[] { "Add Inspector Event" });
            OutlookInspector wrappedInspectorWindow = new OutlookInspector(inspector);
            wrappedInspectorWindow.Close += new EventHandler(WrappedInspectorWindow_Close);
            _inspectorWindows.Add(wrappedInspectorWindow);
        }

        public static void Inspectors_NewInspector(Outlook.Inspector inspector)
        {
            Logger.LogOut(Logger.LOG_LEVEL.INFO, 160204u, new string[] { "Inspector Window Open Event" });
            // If the same window object is already tracked, no second wrapper is created, so its
            // preset ID is kept.
            if (FindOutlookInspector(inspector) == null)
            {
                AddInspector(inspector);
            }
            //リボンの設定を確認
            Globals.ThisAddIn.RefreshButton("dynamicMenu2");
        }

        public static ulong GetPresetID(Object window)
        {
            Logger.LogOut(Logger.LOG_LEVEL.INFO, 160205u, new string[] { "Inspector Get PresetID Event" });
            OutlookInspector outlookInspector = FindOutlookInspector(window);
            if (outlookInspector == null)
            {
                // An untracked window returns 0, the same value a tracked window returns when its
                // stored preset is 0.
                return 0;
            }
            else
            {
                return outlookInspector.presetID;
            }
        }

        public static bool SetPresetID(ulong presetID, Object window)
        {
            Logger.LogOut(Logger.LOG_LEVEL.INFO, 160206u, new string[] { "Inspector Set PresetID Event" });
            OutlookInspector outlookInspector = FindOutlookInspector(window);
            if (outlookInspector == null)
            {
                // A false result means the window was not tracked and nothing was stored.
                return false;
            }
            else
            {
                outlookInspector.presetID = presetID;
                return true;
            }
        }
    }
}
