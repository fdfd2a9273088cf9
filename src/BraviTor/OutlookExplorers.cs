/*
 * Keeps one wrapper per open explorer window so that each window remembers its own selected
 * template id. A window is added once, through AddExplorer or the new-explorer handler, and is
 * found by comparing the window object by reference. Its wrapper is removed when the window's
 * Close event fires. GetPresetID and SetPresetID read and write a window's id, returning 0 or
 * false when the window is not tracked.
 */
using System;
using System.Collections.Generic;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace BraviTor {
	public static class OutlookExplorers {

		/// <summary>
		/// Close is raised from the window's own Close event, so the owner must subscribe first, as
		/// AddExplorer does.
		/// </summary>
		private class OutlookExplorer {
			private Outlook.Explorer m_Window;
			private ulong selectedPresetID;

			public event EventHandler Close;

			internal Outlook.Explorer Window { get { return m_Window; } }
			internal ulong presetID { get { return selectedPresetID; } set { selectedPresetID = value; } }

			/// <summary>
			/// Starts at the template remembered at last quit, and raises Close when the window
			/// closes.
			/// </summary>
			public OutlookExplorer(Outlook.Explorer explorer) {
				m_Window = explorer;
				selectedPresetID = Globals.ThisAddIn.InitialPresetID;
				m_Window.Close += new Outlook.ExplorerEvents_CloseEventHandler(Window_Close);
			}

			private void Window_Close() {
				Close(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// A window's wrapper stays here until its Close event removes it.
		/// </summary>
		private static List<OutlookExplorer> _explorerWindows = new List<OutlookExplorer>();

		private static OutlookExplorer FindOutlookExplorer(object window) {
			Logger.LogOut(Logger.LOG_LEVEL.INFO, 160101, string.Format("FindOutlookExplorer _explorerWindows.Count : {0}", _explorerWindows.Count));
			foreach (OutlookExplorer owi in _explorerWindows) {
				if (owi.Window == window) {
					return owi;
				}
			}
			return null;
		}

		/// <summary>
		/// Unsubscribes before removing, so the departing wrapper keeps no handler pointing back
		/// into this class.
		/// </summary>
		internal static void WrappedExplorerWindow_Close(object sender, EventArgs e) {
			Logger.LogOut(Logger.LOG_LEVEL.INFO, 160102, "Explorer Window Close Event");

			OutlookExplorer owi = (OutlookExplorer)sender;
			owi.Close -= new EventHandler(WrappedExplorerWindow_Close);
			_explorerWindows.Remove(owi);
		}

		public static void AddExplorer(Outlook.Explorer explorer) {
			Logger.LogOut(Logger.LOG_LEVEL.INFO, 160103, "Add Explorer Event");

			OutlookExplorer owi = new OutlookExplorer(explorer);
			owi.Close += new EventHandler(WrappedExplorerWindow_Close);
			_explorerWindows.Add(owi);
		}

		public static void Explorers_NewExplorer(Outlook.Explorer explorer) {
			Logger.LogOut(Logger.LOG_LEVEL.INFO, 160104, "Inspector Window Open Event");

			// Prevents a second wrapper for the same window, which would reset its selection to
			// the initial id.
			if (FindOutlookExplorer(explorer) == null) {
				AddExplorer(explorer);
			}

			// The menu control named dynamicMenu2 is refreshed whether or not the window was
			// already tracked.
			Globals.ThisAddIn.RefreshButton("dynamicMenu2");
		}
		
		public static ulong GetPresetID(object window) {
			Logger.LogOut(Logger.LOG_LEVEL.INFO, 160105, "Explorer Get PresetID Event");

			OutlookExplorer owi = FindOutlookExplorer(window);
			if (owi == null) {
				return 0;
			}
			return owi.presetID;
		}

		public static bool SetPresetID(ulong presetID, object window) {
			Logger.LogOut(Logger.LOG_LEVEL.INFO, 160106, "Explorer Set PresetID Event");

			OutlookExplorer owi = FindOutlookExplorer(window);
			if (owi == null) {
				return false;
			}
			owi.presetID = presetID;
			return true;
		}
	}
}
