/*
 * COM interface for a collection of custom task panes that can be enumerated and disposed.
 * BeginInit and EndInit bracket a batch of setup work on the collection.
 */
namespace Microsoft.Office.Tools
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    [Guid("c3a84bf1-e95b-4d23-952d-59e35673958e"), ComImport, TypeIdentifier, DefaultMember("Item")]
    public interface CustomTaskPaneCollection : IEnumerable<CustomTaskPane>, IDisposable
    {
        void BeginInit();
        void EndInit();
    }
}
