/*
 * Delegate for Outlook's ItemSend event. Cancel is passed by reference; setting it to true stops
 * the item from being sent.
 */
namespace Microsoft.Office.Interop.Outlook
{
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;

    [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ApplicationEvents_11_ItemSendEventHandler")]
    public delegate void ApplicationEvents_11_ItemSendEventHandler([MarshalAs(UnmanagedType.IDispatch), In] object Item, [Out, In] ref bool Cancel);
}
