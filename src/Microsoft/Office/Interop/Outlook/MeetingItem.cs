/*
 * Declares, as an embedded COM interop type matched to Outlook's by GUID, the members of a meeting
 * request the program uses: attachments, recipients, EntryID and Save, with no BodyFormat, unlike
 * the mail and sharing declarations; Meeting in OutlookObjects implements it.
 */
namespace Microsoft.Office.Interop.Outlook
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A meeting request.
    /// </summary>
    [TypeIdentifier, Guid("00063062-0000-0000-C000-000000000046"), ComImport]
    public interface MeetingItem
    {
        [DispId(0xf815)]
        Attachments Attachments { [DispId(0xf815), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Empty on a new item until it is first saved or sent.
        /// </summary>
        [DispId(0xf01e)]
        string EntryID { [DispId(0xf01e), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(0xf814)]
        Recipients Recipients { [DispId(0xf814), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0xf048), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Save();
    }
}
