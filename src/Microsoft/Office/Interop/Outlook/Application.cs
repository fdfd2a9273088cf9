namespace Microsoft.Office.Interop.Outlook
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The host application; ItemSend and Quit are its events the add-in hooks at startup.
    /// </summary>
    [TypeIdentifier, Guid("00063001-0000-0000-C000-000000000046"), ComImport]
    public interface Application
    {
        [DispId(0x114)]
        string Version { [DispId(0x114), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(0x2102)]
        Inspectors Inspectors { [DispId(0x2102), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x2103)]
        Explorers Explorers { [DispId(0x2103), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// The window the user last worked in: an Inspector or an Explorer, or null.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(0x115), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        object ActiveWindow();

        [return: MarshalAs(UnmanagedType.Interface)] [DispId(0x111), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        Explorer ActiveExplorer();

        /// <summary>
        /// Raised before an item is sent; setting Cancel keeps it from going out.
        /// </summary>
        event ApplicationEvents_11_ItemSendEventHandler ItemSend;
        event ApplicationEvents_11_QuitEventHandler Quit;
    }
}
