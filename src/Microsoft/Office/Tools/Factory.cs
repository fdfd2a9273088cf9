/*
 * COM interface for the Office tools factory. Globals.Ribbons calls GetRibbonFactory on the stored
 * instance, and CreateCustomTaskPaneCollection builds a task pane collection for a host.
 */
namespace Microsoft.Office.Tools
{
    using Microsoft.Office.Tools.Ribbon;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    [Guid("857D6117-1E7B-422B-A9E3-F907304C709A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, TypeIdentifier]
    public interface Factory
    {
        RibbonFactory GetRibbonFactory();
        CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider serviceProvider, IHostItemProvider hostItemProvider, string primaryCookie, string identifier, object containerComponent);
    }
}
