namespace Microsoft.Office.Interop.Outlook
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [TypeIdentifier, Guid("0006302D-0000-0000-C000-000000000046"), ComImport]
    public interface PropertyAccessor
    {
        /// <summary>
        /// Reads the MAPI property named by its schema path; the type of the result depends on
        /// the property.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)] [DispId(0xfb71), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        dynamic GetProperty([In, MarshalAs(UnmanagedType.BStr)] string SchemaName);
    }
}
