namespace Microsoft.Office.Interop.Outlook
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A main window; an inline reply is written in it.
    /// </summary>
    [TypeIdentifier, Guid("00063003-0000-0000-C000-000000000046"), ComImport]
    public interface Explorer
    {
        /// <summary>
        /// The items selected in the window's list.
        /// </summary>
        [DispId(0x2204)]
        Selection Selection { [DispId(0x2204), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        event ExplorerEvents_CloseEventHandler Close;
    }
}
