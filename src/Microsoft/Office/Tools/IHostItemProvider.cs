namespace Microsoft.Office.Tools
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Hands out the host's objects; the task pane collection is created with none.
    /// </summary>
    [Guid("0f2a4a4d-8a0e-4d5c-9c7c-6b1a2a1a3f11"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, TypeIdentifier]
    public interface IHostItemProvider
    {
    }
}
