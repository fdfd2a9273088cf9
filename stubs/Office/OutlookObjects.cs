// Stand-in for Outlook's object model: the application, its windows, items, attachments and
// recipients as plain objects doing the real work. An attachment is a copy of its file kept in
// a folder of its own; Add inserts at a 1-based position, Delete removes, SaveAsFile writes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookStandIn
{
    public sealed class OutlookApp : Outlook.Application
    {
        internal readonly WindowList<ComposeWindow> inspectors = new WindowList<ComposeWindow>();
        internal readonly WindowList<MainWindow> explorers = new WindowList<MainWindow>();
        private Outlook.ApplicationEvents_11_ItemSendEventHandler itemSend;
        private Outlook.ApplicationEvents_11_QuitEventHandler quit;

        /// <summary>The window the user last used.</summary>
        public object ActiveWindow { get; internal set; }

        /// <summary>
        /// A fixed string in this stub; Outlook reports the version actually installed.
        /// </summary>
        string Outlook.Application.Version { get { return "16.0.0.0"; } }
        Outlook.Inspectors Outlook.Application.Inspectors { get { return inspectors; } }
        Outlook.Explorers Outlook.Application.Explorers { get { return explorers; } }
        object Outlook.Application.ActiveWindow() { return ActiveWindow; }
        /// <summary>
        /// Gives the first main window still open, not the one last used, unlike Outlook, which
        /// returns the topmost Explorer; both give null when none is open.
        /// </summary>
        Outlook.Explorer Outlook.Application.ActiveExplorer() { return explorers.Items.FirstOrDefault(); }

        event Outlook.ApplicationEvents_11_ItemSendEventHandler Outlook.Application.ItemSend { add { itemSend += value; } remove { itemSend -= value; } }
        event Outlook.ApplicationEvents_11_QuitEventHandler Outlook.Application.Quit { add { quit += value; } remove { quit -= value; } }

        /// <summary>Raises ItemSend; true when nobody cancelled the send.</summary>
        internal bool RaiseItemSend(object item)
        {
            bool cancel = false;
            if (itemSend != null) itemSend(item, ref cancel);
            return !cancel;
        }

        internal void RaiseQuit() { if (quit != null) quit(); }
    }

    /// <summary>Inspectors or Explorers: the open windows of a kind and their New event.</summary>
    internal sealed class WindowList<T> : Outlook.Inspectors, Outlook.Explorers
    {
        internal readonly List<T> Items = new List<T>();
        private Outlook.InspectorsEvents_NewInspectorEventHandler newInspector;
        private Outlook.ExplorersEvents_NewExplorerEventHandler newExplorer;

        event Outlook.InspectorsEvents_NewInspectorEventHandler Outlook.Inspectors.NewInspector { add { newInspector += value; } remove { newInspector -= value; } }
        event Outlook.ExplorersEvents_NewExplorerEventHandler Outlook.Explorers.NewExplorer { add { newExplorer += value; } remove { newExplorer -= value; } }
        public IEnumerator GetEnumerator() { return Items.ToList().GetEnumerator(); }

        internal void Open(T window)
        {
            Items.Add(window);
            if (window is Outlook.Inspector && newInspector != null) newInspector((Outlook.Inspector)window);
            if (window is Outlook.Explorer && newExplorer != null) newExplorer((Outlook.Explorer)window);
        }
    }

    /// <summary>A compose window (Inspector) holding the item being written.</summary>
    public sealed class ComposeWindow : Outlook.Inspector
    {
        private Outlook.InspectorEvents_CloseEventHandler close;
        internal ComposeWindow(ItemBase item) { Item = item; }

        public ItemBase Item { get; private set; }
        event Outlook.InspectorEvents_CloseEventHandler Outlook.Inspector.Close { add { close += value; } remove { close -= value; } }
        internal void RaiseClose() { if (close != null) close(); }
    }

    /// <summary>A main window (Explorer); an inline reply is written in it to the selected mail.</summary>
    public sealed class MainWindow : Outlook.Explorer
    {
        private Outlook.ExplorerEvents_CloseEventHandler close;
        internal readonly SelectionList selection = new SelectionList();

        /// <summary>The inline reply being written, or null.</summary>
        public ItemBase InlineResponse { get; internal set; }
        /// <summary>Public, as the add-in reads it through dynamic (IDispatch in Outlook).</summary>
        public Outlook.Selection Selection { get { return selection; } }
        event Outlook.ExplorerEvents_CloseEventHandler Outlook.Explorer.Close { add { close += value; } remove { close -= value; } }
        internal void RaiseClose() { if (close != null) close(); }
    }

    internal sealed class SelectionList : Outlook.Selection
    {
        internal readonly List<object> Items = new List<object>();
        public int Count { get { return Items.Count; } }
        /// <summary>
        /// An index outside 1 to Count throws ArgumentOutOfRangeException here, where Outlook
        /// raises a COMException.
        /// </summary>
        public object this[object Index] { get { return Items[Convert.ToInt32(Index) - 1]; } }
        public IEnumerator GetEnumerator() { return Items.ToList().GetEnumerator(); }
    }

    /// <summary>MAPI properties by their schema path; an unknown one throws as Outlook does.</summary>
    internal sealed class PropertyBag : Outlook.PropertyAccessor
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public dynamic GetProperty(string SchemaName)
        {
            object value;
            if (!Values.TryGetValue(SchemaName, out value))
                throw new COMException("The property \"" + SchemaName + "\" is unknown or cannot be found.");
            return value;
        }
    }

    public abstract class ItemBase
    {
        internal const string PR_ATTACH_FLAGS = "http://schemas.microsoft.com/mapi/proptag/0x37140003";
        internal const string PR_ATTACH_CONTENT_ID = "http://schemas.microsoft.com/mapi/proptag/0x3712001E";
        internal const string PR_SMTP_ADDRESS = "http://schemas.microsoft.com/mapi/proptag/0x39FE001E";

        internal readonly AttachmentList attachments;
        internal readonly RecipientList recipients = new RecipientList();

        protected ItemBase(string kind)
        {
            Kind = kind;
            attachments = new AttachmentList();
            BodyFormat = Outlook.OlBodyFormat.olFormatHTML;
            EntryID = string.Empty;
        }

        public string Kind { get; private set; }
        public string EntryID { get; private set; }
        public int SaveCount { get; private set; }
        public string Format { get { return BodyFormat.ToString(); } }
        internal Outlook.OlBodyFormat BodyFormat { get; set; }

        /// <summary>The attachments in order: display name and the file that holds them.</summary>
        public IList<KeyValuePair<string, string>> AttachmentFiles
        {
            get { return attachments.Items.Select(a => new KeyValuePair<string, string>(a.DisplayName, a.StoredPath)).ToList(); }
        }

        public void SetFormat(string format)
        {
            BodyFormat = format == "plain" ? Outlook.OlBodyFormat.olFormatPlain
                : format == "rtf" ? Outlook.OlBodyFormat.olFormatRichText : Outlook.OlBodyFormat.olFormatHTML;
        }

        public void AddRecipient(string address) { recipients.Items.Add(new Person(address)); }

        public void Attach(string path) { attachments.Add(path, Outlook.OlAttachmentType.olByValue, Type.Missing, Path.GetFileName(path)); }

        /// <summary>An image shown inside the body: Outlook marks it with attach flags and a content id.</summary>
        public void Embed(string path)
        {
            var image = attachments.Add(path, Outlook.OlAttachmentType.olByValue, Type.Missing, Path.GetFileName(path));
            image.Properties.Values[PR_ATTACH_FLAGS] = 4;
            image.Properties.Values[PR_ATTACH_CONTENT_ID] = Path.GetFileName(path) + "@" + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Here Save only gives the item an EntryID on its first call and counts the calls; nothing
        /// is stored, whereas Outlook writes the item to its folder and takes the EntryID from its
        /// store.
        /// </summary>
        public void Save()
        {
            if (EntryID.Length == 0) EntryID = Guid.NewGuid().ToString("N").ToUpperInvariant();
            SaveCount++;
        }
    }

    public sealed class Mail : ItemBase, Outlook.MailItem
    {
        public Mail() : base("mail") { }
        Outlook.Attachments Outlook.MailItem.Attachments { get { return attachments; } }
        Outlook.Recipients Outlook.MailItem.Recipients { get { return recipients; } }
        Outlook.OlBodyFormat Outlook.MailItem.BodyFormat { get { return BodyFormat; } set { BodyFormat = value; } }
    }

    public sealed class Meeting : ItemBase, Outlook.MeetingItem
    {
        public Meeting() : base("meeting") { }
        Outlook.Attachments Outlook.MeetingItem.Attachments { get { return attachments; } }
        Outlook.Recipients Outlook.MeetingItem.Recipients { get { return recipients; } }
    }

    /// <summary>A sharing invitation: Outlook attaches sharing_metadata.xml to it.</summary>
    public sealed class Sharing : ItemBase, Outlook.SharingItem
    {
        public Sharing() : base("sharing")
        {
            string xml = Path.Combine(AttachmentList.NewStore(), "sharing_metadata.xml");
            File.WriteAllText(xml, "<SharingMessage xmlns=\"http://schemas.microsoft.com/sharing/2008\"><DataType>calendar</DataType></SharingMessage>");
            Attach(xml);
        }
        Outlook.Attachments Outlook.SharingItem.Attachments { get { return attachments; } }
        Outlook.Recipients Outlook.SharingItem.Recipients { get { return recipients; } }
        Outlook.OlBodyFormat Outlook.SharingItem.BodyFormat { get { return BodyFormat; } set { BodyFormat = value; } }
    }

    public sealed class TaskRequest : ItemBase, Outlook.TaskRequestItem
    {
        public TaskRequest() : base("task") { }
    }

    /// <summary>Any other item Outlook sends, such as a post.</summary>
    public sealed class OtherItem : ItemBase
    {
        public OtherItem() : base("other") { }
    }

    internal sealed class AttachmentList : Outlook.Attachments
    {
        /// <summary>Outlook's limit on the total size of an item's attachments (20 MB by default).</summary>
        internal static long SizeLimit = 20L * 1024 * 1024;
        internal const int E_OVER_SIZE = unchecked((int)0x80004005);
        internal readonly List<FileAttachment> Items = new List<FileAttachment>();

        internal static string NewStore()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "OutlookStandIn", Guid.NewGuid().ToString("N"))).FullName;
        }

        public int Count { get { return Items.Count; } }
        public IEnumerator GetEnumerator() { return Items.ToList().GetEnumerator(); }

        Outlook.Attachment Outlook.Attachments.Add(object Source, object Type, object Position, object DisplayName)
        {
            return Add(Source, Type, Position, DisplayName);
        }

        internal FileAttachment Add(object Source, object Type, object Position, object DisplayName)
        {
            var source = new FileInfo((string)Source);
            if (Items.Sum(a => new FileInfo(a.StoredPath).Length) + source.Length > SizeLimit)
                throw new COMException("The attachment size exceeds the allowable limit.", E_OVER_SIZE);
            string stored = Path.Combine(NewStore(), source.Name);
            source.CopyTo(stored);
            // Position picks the 1-based slot in the list here, clamped to 1 through Count + 1 (5
            // with 2 attachments gives slot 3, 0 gives slot 1), and anything but an int appends;
            // in Outlook it sets where a Rich Text item shows the attachment within its body.
            int slot = Position is int ? Math.Max(1, Math.Min((int)Position, Items.Count + 1)) : Items.Count + 1;
            var attachment = new FileAttachment(this, stored, DisplayName as string ?? source.Name, slot);
            Items.Insert(slot - 1, attachment);
            return attachment;
        }
    }

    internal sealed class FileAttachment : Outlook.Attachment
    {
        private readonly AttachmentList owner;
        internal readonly PropertyBag Properties = new PropertyBag();

        internal FileAttachment(AttachmentList owner, string storedPath, string displayName, int position)
        {
            this.owner = owner;
            StoredPath = storedPath;
            DisplayName = displayName;
            Position = position;
            Properties.Values[ItemBase.PR_ATTACH_FLAGS] = 0;
            Properties.Values[ItemBase.PR_ATTACH_CONTENT_ID] = string.Empty;
        }

        internal string StoredPath { get; private set; }
        public string DisplayName { get; set; }
        public string FileName { get { return Path.GetFileName(StoredPath); } }
        public int Index { get { return owner.Items.IndexOf(this) + 1; } }
        public int Position { get; set; }
        public Outlook.OlAttachmentType Type { get { return Outlook.OlAttachmentType.olByValue; } }
        public Outlook.PropertyAccessor PropertyAccessor { get { return Properties; } }
        public void Delete() { owner.Items.Remove(this); }
        public void SaveAsFile(string Path) { File.Copy(StoredPath, Path, true); }
    }

    internal sealed class RecipientList : Outlook.Recipients
    {
        internal readonly List<Person> Items = new List<Person>();
        public IEnumerator GetEnumerator() { return Items.ToList().GetEnumerator(); }
    }

    internal sealed class Person : Outlook.Recipient
    {
        private readonly PropertyBag properties = new PropertyBag();
        /// <summary>
        /// Only the SMTP address property is known, so reading any other schema name through
        /// PropertyAccessor throws here, though Outlook recipients have many more properties.
        /// </summary>
        internal Person(string address) { properties.Values[ItemBase.PR_SMTP_ADDRESS] = address; }
        public Outlook.PropertyAccessor PropertyAccessor { get { return properties; } }
    }
}
