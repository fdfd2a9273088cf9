/*
 * COM interface for an item's attachment list. IEnumerable allows foreach, and Count gives its
 * size.
 */
namespace Microsoft.Office.Interop.Outlook
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    [Guid("0006303C-0000-0000-C000-000000000046"), ComImport, DefaultMember("Item"), TypeIdentifier]
    public interface Attachments : IEnumerable
    {
        [DispId(80)]
        int Count { [DispId(80), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        /// <summary>
        /// Source is marshalled as a VARIANT. Type, Position and DisplayName are optional, so C#
        /// callers may leave them out and the runtime passes them as missing.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x65)]
        Attachment Add([MarshalAs(UnmanagedType.Struct), In] object Source, [Optional, MarshalAs(UnmanagedType.Struct), In] object Type, [Optional, MarshalAs(UnmanagedType.Struct), In] object Position, [Optional, MarshalAs(UnmanagedType.Struct), In] object DisplayName);
    }
}
