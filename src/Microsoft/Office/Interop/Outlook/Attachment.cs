/*
 * COM interface for one Outlook attachment, declaring only the members this program calls. Each
 * property or method is dispatched by its DispId, and strings are marshalled as BSTRs.
 */
namespace Microsoft.Office.Interop.Outlook
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    [TypeIdentifier, Guid("00063007-0000-0000-C000-000000000046"), ComImport]
    public interface Attachment
    {
        [DispId(12289)]
        string DisplayName { [DispId(12289), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(12289), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }

        [DispId(14084)]
        string FileName { [DispId(14084), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Read-only position of this attachment in its owning Attachments collection.
        /// </summary>
        [DispId(0x5b)]
        int Index { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x5b)] get; }

        /// <summary>
        /// Position can be both read and written.
        /// </summary>
        [DispId(0x72)]
        int Position { [DispId(0x72), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [param: In] [DispId(0x72), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }

        /// <summary>
        /// Tells how the attachment is stored: by value, by reference, as an embedded item or as an
        /// OLE object.
        /// </summary>
        [DispId(14085)]
        Microsoft.Office.Interop.Outlook.OlAttachmentType Type { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(14085)] get; }

        [DispId(0x69), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Delete();
        /// <summary>
        /// Writes the attachment's contents to the file path given as a BSTR.
        /// </summary>
        [DispId(0x68), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SaveAsFile([In, MarshalAs(UnmanagedType.BStr)] string Path);

        /// <summary>
        /// Gives access to the attachment's underlying MAPI properties; the result is marshalled as
        /// a COM interface.
        /// </summary>
        [DispId(0xfb7d)]
        PropertyAccessor PropertyAccessor { [DispId(0xfb7d), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
    }
}
