namespace Microsoft.Office.Interop.Outlook
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The recipients of an item, enumerated one Recipient at a time.
    /// </summary>
    [TypeIdentifier, Guid("0006303B-0000-0000-C000-000000000046"), ComImport, DefaultMember("Item")]
    public interface Recipients : IEnumerable
    {
    }
}
