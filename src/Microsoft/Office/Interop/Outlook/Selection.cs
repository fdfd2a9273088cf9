/*
 * Outlook's selection collection: a count and a default indexer (DispId 0) that takes its index as
 * a VARIANT and returns the item through IDispatch; SelectionList in OutlookObjects maps index n
 * to element n - 1.
 */
namespace Microsoft.Office.Interop.Outlook
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A COM collection; its items are one-based.
    /// </summary>
    [TypeIdentifier, Guid("00063087-0000-0000-C000-000000000046"), ComImport]
    public interface Selection : IEnumerable
    {
        [DispId(80)]
        int Count { [DispId(80), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(0)]
        object this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [DispId(0), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    }
}
