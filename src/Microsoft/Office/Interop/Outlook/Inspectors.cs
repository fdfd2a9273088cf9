namespace Microsoft.Office.Interop.Outlook
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [TypeIdentifier, Guid("00063008-0000-0000-C000-000000000046"), ComImport]
    public interface Inspectors : IEnumerable
    {
        /// <summary>
        /// Raised with each message window as it opens.
        /// </summary>
        event InspectorsEvents_NewInspectorEventHandler NewInspector;
    }
}
