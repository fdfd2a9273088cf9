namespace Microsoft.Office.Interop.Outlook
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A message window (compose or read).
    /// </summary>
    [TypeIdentifier, Guid("00063005-0000-0000-C000-000000000046"), ComImport]
    public interface Inspector
    {
        event InspectorEvents_CloseEventHandler Close;
    }
}
