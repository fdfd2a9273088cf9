namespace Microsoft.Office.Tools.Outlook
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Outlook flavour of the runtime's factory; Globals reaches the base members through it.
    /// </summary>
    [Guid("3e0c9c0d-6a7b-4c57-8c4f-0f2b9e5e1b33"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, TypeIdentifier]
    public interface Factory : Microsoft.Office.Tools.Factory
    {
    }
}
