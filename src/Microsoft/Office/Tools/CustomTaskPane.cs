namespace Microsoft.Office.Tools
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A task pane shown in a window; the add-in creates none, so it has no members here.
    /// </summary>
    [Guid("4aa0fb7b-4ff8-4f0d-8a5d-d6a0d1e5a8b5"), ComImport, TypeIdentifier]
    public interface CustomTaskPane : IDisposable
    {
    }
}
