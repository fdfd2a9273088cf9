/*
 * Delegate for an Outlook explorer window's Close event; it takes no arguments.
 */
namespace Microsoft.Office.Interop.Outlook
{
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;

    [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ExplorerEvents_CloseEventHandler")]
    public delegate void ExplorerEvents_CloseEventHandler();
}
