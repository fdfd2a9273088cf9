/*
 * Drives sends through the in-process host shared by the add-in collection. Compose opens an item
 * with one recipient and optional attachments, and Send calls the host while Answers presses the
 * buttons it was given. Each test then checks the dialog text, whether the send went through and
 * the attachment names. The constructor reloads the sample templates and clears forced protection,
 * and Dispose closes compose windows and restores the size limit, so a test that changes the
 * account, the registry or the limit does not affect the next.
 */
using System;
using System.IO;
using System.Linq;
using OutlookStandIn;
using Xunit;

namespace BraviTor.Tests
{
    /// <summary>Sends through the add-in's ItemSend, with its dialogs answered as a user answers them.</summary>
    [Collection("add-in")]
    public sealed class SendTests : IDisposable
    {
        private readonly HostFixture fixture;
        private readonly AddInHost host;

        public SendTests(HostFixture fixture)
        {
            this.fixture = fixture;
            host = fixture.Host;
            // Some tests install an account that lacks a template, so each test starts again from
            // the sample set.
            fixture.UseTemplates(Tool.Sample);
            Tool.Settings("forceEncrypt", null);
        }

        public void Dispose()
        {
            while (host.ActiveWindow is ComposeWindow) host.Close();
            // 20 * 1024 * 1024 is 20971520 bytes; the size-limit test lowers this to 100.
            AddInHost.AttachmentSizeLimit = 20L * 1024 * 1024;
        }

        private ItemBase Compose(string kind, string template, params string[] files)
        {
            host.Compose(kind);
            // template is a ribbon control id such as FC_101; null leaves the item's template as
            // the host opens it.
            if (template != null) host.Click(template);
            ItemBase item = host.ActiveItem;
            item.AddRecipient("bob@example.com");
            // Each file holds "contents of" followed by its name, so a protected copy can be
            // checked for leaked text.
            foreach (string file in files) item.Attach(Tool.NewFile(file, "contents of " + file));
            return item;
        }

        private static string[] Names(ItemBase item)
        {
            // Attachment names in item order; protection shows as an added extension.
            return item.AttachmentFiles.Select(a => a.Key).ToArray();
        }

        private bool Send(out string dialog, params string[] buttons)
        {
            using (var answers = new Answers(buttons))
            {
                // Answers presses buttons while Send blocks in its dialogs; Seen is read before
                // the timer is disposed.
                bool sent = host.Send();
                dialog = string.Join(" | ", answers.Seen);
                return sent;
            }
        }

        [Fact]
        public void WithTemplate_YesProtectsInPlace_NoSendsAsIs_CancelStops()
        {
            string dialog;
            ItemBase item = Compose("mail", "FC_101", "a.docx", "b.xlsx");
            item.SetFormat("rtf");
            Assert.True(Send(out dialog, "Yes"));
            Assert.Contains("Protect the attachments with this template and send the mail? [Confidential] [Yes] [Send as is] [Cancel]", dialog);
            Assert.Equal(new[] { "a.docx.fcl", "b.xlsx.fcl" }, Names(item));
            string protectedText = File.ReadAllText(item.AttachmentFiles[0].Value);
            // The protected file names the template and the recipient and must not hold the
            // original text.
            Assert.StartsWith("FCL1\ntemplate: 101 Confidential\nrecipients: bob@example.com\n", protectedText);
            Assert.DoesNotContain("contents of", protectedText);
            Assert.Equal(1, item.SaveCount);

            item = Compose("mail", "FC_201", "a.docx", "b.xlsx");
            Assert.True(Send(out dialog, "Yes"));
            // Template 201 yields .html copies instead of .fcl ones.
            Assert.Equal(new[] { "a.docx.html", "b.xlsx.html" }, Names(item));

            item = Compose("mail", "FC_101", "a.docx");
            Assert.True(Send(out dialog, "Send as is"));
            Assert.Equal(new[] { "a.docx" }, Names(item));

            item = Compose("mail", "FC_101", "a.docx");
            Assert.False(Send(out dialog, "Cancel"));
            Assert.Equal(new[] { "a.docx" }, Names(item));
        }

        [Fact]
        public void WithoutTemplate_SendAsIsOrCancel()
        {
            string dialog;
            Compose("mail", "FC_102", "a.docx");
            Assert.True(Send(out dialog, "Yes"));
            // Template 102 is sent with once and then dropped from the account, so the next
            // compose opens with no template.
            fixture.UseTemplates(Tool.Sample.Replace("template\t102\tRecipients only\t0\t1\tRalraLix\n", ""));
            ItemBase item = Compose("mail", null, "a.docx");
            Assert.True(Send(out dialog, "Send as is"));
            Assert.Equal("RalraLix: No template is selected. Send the mail without protecting its attachments? [Send as is] [Cancel]", dialog);
            Assert.Equal(new[] { "a.docx" }, Names(item));

            Compose("mail", null, "a.docx");
            // Cancel on the no-template prompt stops the send.
            Assert.False(Send(out dialog, "Cancel"));
        }

        [Fact]
        public void InlineReply_ProtectsWithTheMainWindowsTemplate()
        {
            string dialog;
            host.Reply();
            // The template is clicked on the main window's ribbon, and the inline reply is
            // protected with it.
            host.Click("FC_102");
            ItemBase item = host.ActiveItem;
            item.Attach(Tool.NewFile("c.pdf", "pdf"));
            Assert.True(Send(out dialog, "Yes"));
            Assert.Contains("[Recipients only]", dialog);
            Assert.Equal(new[] { "c.pdf.fcl" }, Names(item));
        }

        [Fact]
        public void ForceEncrypt_ProtectsWithoutAsking()
        {
            string dialog;
            Tool.Settings("forceEncrypt", "1");
            ItemBase item = Compose("mail", "FC_101", "a.docx");
            // No buttons are queued: with forceEncrypt set to "1", no dialog should appear.
            Assert.True(Send(out dialog));
            Assert.Equal("", dialog);
            Assert.Equal(new[] { "a.docx.fcl" }, Names(item));
        }

        [Fact]
        public void InlineImagesAndMailsWithoutAttachmentsPass_ProtectedFilesStay()
        {
            string dialog;
            ItemBase item = Compose("mail", "FC_101");
            // An embedded image does not count as an attachment to protect, so the send passes
            // with no prompt.
            item.Embed(Tool.NewFile("logo.png", "png"));
            Assert.True(Send(out dialog));
            Assert.Equal("", dialog);
            Assert.Equal(new[] { "logo.png" }, Names(item));

            Compose("mail", "FC_101");
            Assert.True(Send(out dialog));
            Assert.Equal("", dialog);

            item = Compose("mail", "FC_101", "a.docx");
            // A file already in FCL1 form keeps its name; only a.docx gains .fcl.
            item.Attach(Tool.NewFile("done.fcl", "FCL1\ntemplate: 101 Confidential\n\nsecret"));
            Assert.True(Send(out dialog, "Yes"));
            Assert.Equal(new[] { "a.docx.fcl", "done.fcl" }, Names(item));
        }

        [Fact]
        public void ToolError_ShowsItsMessageAndStops()
        {
            string dialog;
            ItemBase item = Compose("mail", "FC_101", "a.docx");
            // Template 101 leaves the account after it was picked, so protection fails with -112,
            // and the queued OK closes that error.
            Tool.Install(Tool.Sample.Replace("template\t101\tConfidential\t0\t0\tRalraLix\n", ""));
            Assert.False(Send(out dialog, "Yes", "OK"));
            Assert.EndsWith("RalraLix: The policy of the template does not allow protecting this file. (-112) [OK]", dialog);
            Assert.Equal(new[] { "a.docx" }, Names(item));

            // The tool now sleeps on its encrypt call, so protection fails with -206 and the file
            // is left as it was.
            Tool.InstallSlow("-encrypt");
            Assert.False(Send(out dialog, "Yes", "OK"));
            Assert.EndsWith("RalraLix: The attachments could not be protected. (-206) File name: a.docx [OK]", dialog);
            Assert.Equal(new[] { "a.docx" }, Names(item));
        }

        [Fact]
        public void PastTheSizeLimit_TheOriginalComesBackAndTheSendStops()
        {
            string dialog;
            ItemBase item = Compose("mail", "FC_101", "a.docx");
            // At 100 bytes the protected copy is too large, so the original comes back and OK
            // closes the error.
            AddInHost.AttachmentSizeLimit = 100;
            Assert.False(Send(out dialog, "Yes", "OK"));
            Assert.Contains("The attachments exceed the size limit of Outlook. The original file was attached again. (-2147467259) File name: a.docx [OK]", dialog);
            Assert.Equal(new[] { "a.docx" }, Names(item));
        }

        [Fact]
        public void OtherItems_MeetingSharingTaskAndUnknown()
        {
            string dialog;
            Compose("mail", "FC_101", "a.docx");
            // This send makes 101 the template that the items below use without a click.
            Assert.True(Send(out dialog, "Yes"));

            ItemBase meeting = Compose("meeting", null, "a.docx", "b.xlsx");
            Assert.True(Send(out dialog, "Yes"));
            Assert.Contains("[Confidential]", dialog);
            Assert.Equal(new[] { "a.docx.fcl", "b.xlsx.fcl" }, Names(meeting));

            ItemBase sharing = Compose("sharing", null, "a.docx");
            Assert.True(Send(out dialog, "Yes"));
            // The sharing metadata stays first and unprotected; only the user's file gains .fcl.
            Assert.Equal(new[] { "sharing_metadata.xml", "a.docx.fcl" }, Names(sharing));

            ItemBase task = Compose("task", null, "a.docx");
            // Tasks pass with no prompt and with their attachments unchanged.
            Assert.True(Send(out dialog));
            Assert.Equal("", dialog);
            Assert.Equal(new[] { "a.docx" }, Names(task));

            // An unknown item kind gets the no-template prompt, and Cancel stops it.
            Compose("other", null, "a.docx");
            Assert.False(Send(out dialog, "Cancel"));
            Assert.Contains("No template is selected.", dialog);
        }
    }
}
