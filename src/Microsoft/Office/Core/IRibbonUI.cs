/*
 * Embedded COM interop declaration of Office's ribbon interface, matched by its GUID, with one
 * member: InvalidateControl, taking the control's id marshalled as a BSTR.
 */
namespace Microsoft.Office.Core
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    [ComImport, TypeIdentifier, Guid("000C03A7-0000-0000-C000-000000000046")]
    public interface IRibbonUI
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        void InvalidateControl([In, MarshalAs(UnmanagedType.BStr)] string ControlID);
    }
}
