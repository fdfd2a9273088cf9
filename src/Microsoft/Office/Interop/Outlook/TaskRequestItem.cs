namespace Microsoft.Office.Interop.Outlook
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A task request; it is sent without protection.
    /// </summary>
    [TypeIdentifier, Guid("00063038-0000-0000-C000-000000000046"), ComImport]
    public interface TaskRequestItem
    {
        [DispId(0xf048), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Save();
    }
}
