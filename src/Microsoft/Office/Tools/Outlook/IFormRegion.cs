namespace Microsoft.Office.Tools.Outlook
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A form region shown in an Outlook window; the add-in declares none.
    /// </summary>
    [Guid("6b1d8e2f-3c4a-4e5b-9d6c-7a8b9c0d1e44"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, TypeIdentifier]
    public interface IFormRegion
    {
    }
}
