/*
 * Runs whole sessions of the mail program as a child process through Tool.Outlook, feeding it
 * typed commands and checking the ribbon, dialog and log text it prints. Each test first arranges
 * the tool file, account file or registry values it needs. The constructor and Dispose put back
 * the sample account and clear the stored template, so the next test starts from the same state.
 */
using System;
using System.IO;
using Xunit;

namespace BraviTor.Tests
{
    /// <summary>Jobs that need a start of their own: the stand-in Outlook program as a child process.</summary>
    [Collection("add-in")]
    public sealed class ConsoleTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own file in its own
        /// folder, and its path follows the attach command.
        /// </summary>
        private readonly string attachment = Tool.NewFile("a.docx", "report");

        public ConsoleTests()
        {
            Tool.Install(Tool.Sample);
            // Clearing the last used template keeps one run's template choice from carrying into
            // the next start.
            Tool.Settings("lastPresetID", null);
        }

        public void Dispose()
        {
            Tool.Install(Tool.Sample);
            Tool.Settings("lastPresetID", null);
            // Only this class writes the display-language value, so only this Dispose removes it;
            // leaving it set would keep later runs in Japanese.
            Tool.Settings("UIFallbackLanguages", null, @"SOFTWARE\Microsoft\Office\16.0\Common\LanguageResources");
        }

        [Fact]
        public void Start_WithoutToolOrSignedInUser_DisablesTheRibbonAndStopsSends()
        {
            // With the tool file gone, the menu shows the not-available text, and a send is
            // stopped after OK is pressed on the error.
            File.Delete(Path.Combine(Tool.Folder, "fc_cmd.exe"));
            string output = Tool.Outlook("ribbon", "compose", "attach " + attachment, "send", "press OK");
            Assert.Contains("dynamicMenu2 [dynamicMenu] label=\"RalraLix is not available\" enabled=False screentip=\"RalraLix is not available\" supertip=\"The RalraLix client is not installed.\"", output);
            Assert.Contains("dialog RalraLix: The RalraLix client is not installed. (-102) The mail was not sent. [OK]", output);
            Assert.Contains("cancelled: not sent", output);

            // Dropping the user line leaves the account without a signed-in user, and the add-in's
            // log then records the network status.
            Tool.Install(Tool.Sample.Replace("user\talice@example.com\n", ""));
            output = Tool.Outlook("ribbon", "compose", "attach " + attachment, "send", "press OK");
            Assert.Contains("updateButton [button] label=\"Update templates\" enabled=False", output);
            Assert.Contains("dialog RalraLix: (-114) The mail was not sent. [OK]", output);
            Assert.Contains("status=E_NETWORK", Tool.Log());

            // The tool now sleeps on its user-info call, so the add-in gives up waiting and logs a
            // timeout.
            Tool.InstallSlow("-user_info");
            Assert.Contains("updateButton [button] label=\"Update templates\" enabled=False", Tool.Outlook("ribbon"));
            Assert.Contains("status=E_TIMEOUT", Tool.Log());
        }

        [Fact]
        public void RibbonXml_FollowsOfficesDisplayLanguage()
        {
            // The first entry of the semicolon list picks the language; the second check below
            // uses a single entry with no fallback.
            Tool.Settings("UIFallbackLanguages", "ja-jp;x-none", @"SOFTWARE\Microsoft\Office\16.0\Common\LanguageResources");
            // The Japanese cancel button ends the prompt, so this mail is not sent.
            string output = Tool.Outlook("ribbon", "menu", "compose", "ribbon", "click FC_101", "attach " + attachment, "send", "press キャンセル");
            Assert.Contains("dynamicMenu2 [dynamicMenu] label=\"テンプレート未選択\" enabled=True icon=RalraLixIcon (16x16)", output);
            Assert.Contains("-- RalraLix: 送信手順 --", output);
            Assert.Contains("updateButton [button] label=\"テンプレート更新\"", output);
            Assert.Contains("このテンプレートで添付ファイルを暗号化して送信しますか? 「Confidential」 [はい] [そのまま送信] [キャンセル]", output);

            Tool.Settings("UIFallbackLanguages", "ja-jp", @"SOFTWARE\Microsoft\Office\16.0\Common\LanguageResources");
            Assert.Contains("updateButton [button] label=\"テンプレート更新\"", Tool.Outlook("ribbon"));
        }

        [Fact]
        public void Quit_ClearsTheWorkFolderAndStoresTheTemplate_TheNextStartRestoresIt()
        {
            // After a protected send, quit must leave the work folder empty.
            string output = Tool.Outlook("compose", "click FC_102", "attach " + attachment, "send", "press Yes", "quit");
            Assert.Contains("a.docx.fcl", output);
            Assert.Empty(Directory.GetFileSystemEntries(Tool.WorkDir));

            output = Tool.Outlook("compose", "ribbon", "close", "explorer", "ribbon");
            // Split yields one more piece than there are matches, so 3 pieces mean the restored
            // label appeared twice, once in the compose ribbon and once in the main window's
            // ribbon.
            Assert.Equal(2, output.Split(new[] { "label=\"Recipients onl... \"" }, StringSplitOptions.None).Length - 1);
        }
    }
}
