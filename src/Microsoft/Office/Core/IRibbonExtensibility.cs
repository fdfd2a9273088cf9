/*
 * Office calls GetCustomUI with a ribbon ID, and the add-in answers with the ribbon XML markup for
 * that ribbon as a BSTR.
 */
namespace Microsoft.Office.Core
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// TypeIdentifier with this GUID makes the type equivalent to the Office interface of the same
    /// identity.
    /// </summary>
    [Guid("000C0396-0000-0000-C000-000000000046"), ComImport, TypeIdentifier]
    public interface IRibbonExtensibility
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetCustomUI([In, MarshalAs(UnmanagedType.BStr)] string RibbonID);
    }
}
