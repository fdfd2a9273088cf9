/*
 * COM interface for an Outlook recipient, declaring only PropertyAccessor, which is used to read
 * the recipient's underlying MAPI properties.
 */
namespace Microsoft.Office.Interop.Outlook
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    [TypeIdentifier, Guid("00063045-0000-0000-C000-000000000046"), ComImport]
    public interface Recipient
    {
        [DispId(0xfb7d)]
        PropertyAccessor PropertyAccessor { [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] [DispId(0xfb7d), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
    }
}
