namespace Microsoft.Office.Tools.Ribbon
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Creates ribbon objects; ThisRibbonCollection is built over it.
    /// </summary>
    [Guid("9e4e5d6a-4f6f-4d2e-a7b9-2e0e0c1f5a22"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, TypeIdentifier]
    public interface RibbonFactory
    {
    }
}
