namespace Microsoft.Office.Interop.Outlook
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [TypeIdentifier, Guid("0006300A-0000-0000-C000-000000000046"), ComImport]
    public interface Explorers : IEnumerable
    {
        /// <summary>
        /// Raised with each main window opened after the first.
        /// </summary>
        event ExplorersEvents_NewExplorerEventHandler NewExplorer;
    }
}
