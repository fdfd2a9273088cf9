/*
 * COM interface for the ribbon control that Office passes to ribbon callbacks. It exposes the
 * control's Id as a BSTR and its Context as an IDispatch object, such as the window that hosts the
 * ribbon.
 */
namespace Microsoft.Office.Core
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    [Guid("000C0395-0000-0000-C000-000000000046"), TypeIdentifier, ComImport]
    public interface IRibbonControl
    {
        [DispId(1)]
        string Id { [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(2)]
        object Context { [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    }
}
