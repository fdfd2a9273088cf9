using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using OutlookStandIn;
using Xunit;

namespace BraviTor.Tests
{
    /// <summary>The add-in started once in the stand-in Outlook, driven as a user drives it.</summary>
    [Collection("add-in")]
    public sealed class AddInTests
    {
        private readonly HostFixture fixture;
        private readonly AddInHost host;

        public AddInTests(HostFixture fixture)
        {
            this.fixture = fixture;
            host = fixture.Host;
            fixture.UseTemplates(Tool.Sample);
        }

        /// <summary>
        /// Single throws unless exactly one ribbon control has this id, so a missing or duplicated
        /// control fails the test here.
        /// </summary>
        private static ControlState Control(AddInHost host, string id)
        {
            return host.Ribbon().Single(c => c.Id == id);
        }

        [Fact]
        public void Start_ReadsUserAndTemplatesThroughTheTool_AndLogsDaily()
        {
            ControlState menu = Control(host, "dynamicMenu2");
            Assert.True(menu.Enabled);
            Assert.Equal("", menu.Screentip);
            Assert.Equal("RalraLixIcon (16x16)", menu.Icon);
            ControlState update = Control(host, "updateButton");
            Assert.Equal("Update templates", update.Label);
            Assert.True(update.Enabled);
            Assert.Contains("FC_201", host.OpenMenu().Select(e => e.Id));
            string log = Tool.Log();
            Assert.Contains("BraviTor Startup.", log);
            Assert.Contains("status=SUCCESS", log);
        }

        [Fact]
        public void Menu_ListsTemplatesInTheirSixGroups()
        {
            var menu = host.OpenMenu();
            Assert.Equal(new[] { "menuSeparator1", "FC_101", "menuSeparator2", "FC_102", "menuSeparator3", "FC_103",
                "menuSeparator4", "FC_201", "menuSeparator5", "FC_202", "menuSeparator6", "FC_203" }, menu.Select(e => e.Id));
            // Index 8 is menuSeparator5, index 3 is FC_102 and index 5 is FC_103.
            Assert.Equal("BV: organization policies", menu[8].Label);
            Assert.Equal("Grants access to the recipients of the mail.", menu[3].Supertip);
            Assert.Equal("Grants access as the template sets it.", menu[5].Supertip);
            Assert.Equal("Quarterly financial results", menu[5].Screentip);
            // The full template name stays in the screentip, while the label is cut to a prefix
            // followed by "... ".
            Assert.Equal("Quarterly financial... ", menu[5].Label);
        }

        [Fact]
        public void Menu_ShowsANoticeWithNoTemplatesAndPast994()
        {
            // With zero templates the menu collapses to one disabled notice.
            fixture.UseTemplates(Tool.Templates(0));
            var none = host.OpenMenu().Single();
            Assert.Equal("No templates are available.", none.Label);
            Assert.False(none.Enabled);

            fixture.UseTemplates(Tool.Templates(994));
            // 994 templates plus the six separators give 1000 entries. At 995, the whole menu is
            // replaced by the single disabled displayOverMessage entry.
            Assert.Equal(994 + 6, host.OpenMenu().Count);

            fixture.UseTemplates(Tool.Templates(995));
            var over = host.OpenMenu().Single();
            Assert.Equal("displayOverMessage", over.Id);
            Assert.False(over.Enabled);
        }

        [Fact]
        public void Update_ReadsTheTemplatesAgain()
        {
            // The menu is read once before template 104 is installed, so the final assertion
            // checks that the click on updateButton picks up the added line.
            host.OpenMenu();
            Tool.Install(Tool.Sample + "template\t104\tAdded later\t0\t1\tRalraLix\n");
            host.Click("updateButton");
            Assert.Contains("FC_104", host.OpenMenu().Select(e => e.Id));
        }

        [Fact]
        public void Select_SetsTheTemplateOfTheWindowItWasPickedIn()
        {
            // The compose window takes FC_103, then an inline reply in the main window takes
            // FC_202. After the first Close, the label is back to the compose window's choice, so
            // each window keeps its own template. Ribbon labels are cut shorter than menu labels.
            host.Compose("mail");
            host.Click("FC_103");
            Assert.Equal("Quarterly fina... ", Control(host, "dynamicMenu2").Label);

            host.OpenExplorer();
            host.Reply();
            host.Click("FC_202");
            Assert.Equal("BV Recipients ... ", Control(host, "dynamicMenu2").Label);
            host.Close();
            Assert.Equal("Quarterly fina... ", Control(host, "dynamicMenu2").Label);
            host.Close();
        }

        [Fact]
        public void Windows_ClosedComposeWindowIsDropped()
        {
            host.Compose("mail");
            host.Compose("mail");
            // Count reads the inspector count from the last log line that reports it, so closing
            // one of two compose windows must lower that count by exactly one.
            int open = Count(Tool.Log());
            host.Close();
            Assert.Equal(open - 1, Count(Tool.Log()));
            host.Close();
        }

        private static int Count(string log)
        {
            // Last throws when no log line matches, which fails the test rather than giving a
            // count.
            return int.Parse(Regex.Matches(log, @"FindOutlookInspector _inspectorWindows.Count : (\d+)").Cast<Match>().Last().Groups[1].Value);
        }

        [Fact]
        public void NumberingDir_PicksTheLowestFreeSuffix()
        {
            // The Guid folder gives each run its own directory, so leftovers from earlier runs
            // cannot take a suffix.
            string dir = Path.Combine(Path.GetTempPath(), "BraviTorTests", Guid.NewGuid().ToString("N"), "attr");
            // Suffix 1 is a directory, 2 is a file and 4 is a directory, so 3 is the lowest free
            // suffix. Once _1 is deleted, 1 is picked again.
            Directory.CreateDirectory(dir + "_1");
            File.WriteAllText(dir + "_2", "a file takes the number too");
            Directory.CreateDirectory(dir + "_4");
            Assert.Equal(dir + "_3", ThisAddIn.NumberingDir(dir));
            Directory.Delete(dir + "_1");
            Assert.Equal(dir + "_1", ThisAddIn.NumberingDir(dir));
        }
    }
}
