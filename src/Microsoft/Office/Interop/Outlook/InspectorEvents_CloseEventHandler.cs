/*
 * Delegate for an inspector's Close event; OutlookInspectors subscribes through it to drop closed
 * windows.
 */
namespace Microsoft.Office.Interop.Outlook
{
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;

    [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.InspectorEvents_CloseEventHandler")]
    public delegate void InspectorEvents_CloseEventHandler();
}
