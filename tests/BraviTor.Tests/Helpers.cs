/*
 * Shared test plumbing. Tool puts the command-line tool and its account file in the common
 * application data folder, edits registry values, makes attachment files, reads the add-in log and
 * runs the mail program with typed commands. HostFixture starts one in-process add-in host that
 * every class in the add-in collection shares. Answers presses dialog buttons from a timer while a
 * send blocks. Tests never run in parallel, because they all share the installed tool, the
 * registry values and that one host.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using OutlookConsole;
using OutlookStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BraviTor.Tests
{
    /// <summary>The stand-in tool installed where the add-in looks for it, and its account file.</summary>
    internal static class Tool
    {
        /// <summary>
        /// The add-in looks for the tool and its work folder under the machine-wide application
        /// data folder.
        /// </summary>
        internal static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BraviTor");
        internal static readonly string Sample = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "fc_cmd.txt"));
        internal static readonly string WorkDir = Path.Combine(Folder, "Temp");

        internal static void Install(string account)
        {
            Directory.CreateDirectory(Folder);
            // Overwrites any earlier copy, including the script InstallSlow leaves in its place,
            // so Install also undoes a slow install.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "fc_cmd.exe"), Path.Combine(Folder, "fc_cmd.exe"), true);
            File.WriteAllText(Path.Combine(Folder, "fc_cmd.txt"), account);
        }

        /// <summary>Installs a tool that is still running when the add-in's 60-second wait ends, on calls with this switch.</summary>
        internal static void InstallSlow(string option)
        {
            Install(Sample);
            string tool = Path.Combine(Folder, "fc_cmd.exe");
            File.Copy(tool, Path.Combine(Folder, "fc_cmd.real.exe"), true);
            // The script sleeps 61 seconds when its arguments contain the given switch; every
            // other call runs the copied real tool with the same arguments.
            File.WriteAllText(tool, "#!/bin/sh\ncase \"$*\" in *" + option + "*) exec sleep 61;; esac\nexec mono \"$(dirname \"$0\")/fc_cmd.real.exe\" \"$@\"\n");
            // The script needs the execute bit to run in place of the program file.
            Process.Start("chmod", "+x \"" + tool + "\"").WaitForExit();
        }

        internal static string Templates(int count)
        {
            // Keeps the sample's first line and adds numbered templates; for example, Templates(2)
            // adds ids 5001 and 5002, named T1 and T2.
            return Sample.Split('\n')[0] + "\nuser\talice@example.com\nfcaddr\thttps://fc.example.com\ncid\t1001\n"
                + string.Concat(Enumerable.Range(1, count).Select(i => "template\t" + (5000 + i) + "\tT" + i + "\t0\t0\tRalraLix\n"));
        }

        internal static void Settings(string name, string value, string key = @"Software\BraviTor")
        {
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(key))
            {
                // DeleteValue with false ignores a value that is already absent, so clearing the
                // same setting twice does not throw.
                if (value == null) k.DeleteValue(name, false);
                else k.SetValue(name, value, RegistryValueKind.String);
            }
        }

        internal static string NewFile(string name, string text)
        {
            // A unique folder lets several tests attach files with the same name while each
            // attachment keeps exactly the name it was given.
            string dir = Path.Combine(Path.GetTempPath(), "BraviTorTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        internal static string Log()
        {
            // The log file is chosen by day of month; on the 7th it reads OutlookAddIn.07.log.
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RalraLix", "Logs",
                string.Format("OutlookAddIn.{0:D2}.log", DateTime.Now.Day));
            // Shared read-write access lets this read while the add-in still holds the file open
            // for writing; the log is read as UTF-16.
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.Unicode))
                return reader.ReadToEnd();
        }

        /// <summary>Runs the stand-in Outlook program with the typed commands, and returns what it printed.</summary>
        internal static string Outlook(params string[] commands)
        {
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Outlook.exe") + "\"")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8,
            };
            // Makes the program print UTF-8, which matches the output decoding, so Japanese labels
            // come through intact.
            start.EnvironmentVariables["LANG"] = "C.UTF-8";
            using (Process outlook = Process.Start(start))
            {
                foreach (string command in commands) outlook.StandardInput.WriteLine(command);
                // Closing input marks the end of the commands so that the program can finish.
                outlook.StandardInput.Close();
                // Reading all output before waiting avoids a stall when the output pipe fills; if
                // the program runs past 60 seconds, that output becomes the failure message.
                string output = outlook.StandardOutput.ReadToEnd();
                Assert.True(outlook.WaitForExit(60000), output);
                return output;
            }
        }
    }

    /// <summary>Started once: Globals.ThisAddIn can be set once per process.</summary>
    public sealed class HostFixture
    {
        public HostFixture()
        {
            Tool.Install(Tool.Sample);
            Tool.Settings("lastPresetID", null);
            Tool.Settings("forceEncrypt", null);
            // The account and settings are reset before the host starts, so it begins with the
            // sample templates and no forced protection.
            Host = AddInHost.Start();
        }

        public AddInHost Host { get; private set; }

        /// <summary>Writes the tool's account file and presses update in a main window.</summary>
        internal void UseTemplates(string account)
        {
            Tool.Install(account);
            Host.OpenExplorer();
            // Pressing update in a main window makes the host's templates follow the account file
            // written just above.
            Host.Click("updateButton");
            Host.Close();
        }
    }

    /// <summary>
    /// Every class marked with this collection name shares the one HostFixture instance.
    /// </summary>
    [CollectionDefinition("add-in")]
    public sealed class AddInCollection : ICollectionFixture<HostFixture> { }

    /// <summary>Answers the add-in's dialogs as a user does, pressing the given buttons in turn.</summary>
    internal sealed class Answers : IDisposable
    {
        internal readonly List<string> Seen = new List<string>();
        private readonly Queue<string> buttons;
        /// <summary>
        /// Forms already handled; Add returns false for them, so each dialog is answered only once.
        /// </summary>
        private readonly HashSet<Form> answered = new HashSet<Form>();
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, so it keeps firing inside the modal loop
        /// of a dialog that blocks the send.
        /// </summary>
        private readonly Timer timer = new Timer { Interval = 50 };

        internal Answers(params string[] buttons)
        {
            this.buttons = new Queue<string>(buttons);
            timer.Tick += delegate
            {
                // ToList takes a snapshot, because pressing a button closes forms and changes
                // OpenForms.
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Visible && answered.Add(f)).ToList())
                {
                    Seen.Add(Dialogs.Describe(dialog));
                    // An unexpected dialog is closed with its last button, and Seen tells of it.
                    Dialogs.Press(this.buttons.Count > 0 ? this.buttons.Dequeue() : dialog.Controls.OfType<Button>().Last().Text);
                }
            };
            timer.Start();
        }

        public void Dispose() { timer.Dispose(); }
    }
}
