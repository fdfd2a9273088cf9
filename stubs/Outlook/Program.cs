// Stand-in Outlook: a console program that starts Outlook's stand-in with the add-in loaded and
// takes one command a line, printing what Outlook would show.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using OutlookStandIn;

namespace OutlookConsole
{
    internal static class Program
    {
        private const string Help = "compose [mail|meeting|sharing|task|other], reply, explorer, to ADDRESS, attach PATH, embed PATH, "
            + "format plain|html|rtf, ribbon, menu, click ID, send, press BUTTON (in an open dialog), close, quit";

        private static AddInHost host;
        private static readonly BlockingCollection<string> lines = new BlockingCollection<string>();
        private static readonly HashSet<Form> shown = new HashSet<Form>();
        private static bool quitting;

        /// <summary>
        /// Commands are read on their own thread and run on the window thread by a timer, so a
        /// line typed while one of the add-in's dialogs is open (press BUTTON) reaches it.
        /// </summary>
        [STAThread]
        private static int Main()
        {
            host = AddInHost.Start();
            Console.WriteLine("Outlook started. Commands: " + Help);
            new Thread(() => { string line; while ((line = Console.ReadLine()) != null) lines.Add(line); lines.CompleteAdding(); }) { IsBackground = true }.Start();
            // A timer does not tick again while its own handler waits in a dialog: the second one
            // takes the lines typed meanwhile.
            for (int i = 0; i < 2; i++)
            {
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (sender, e) =>
                {
                    if (quitting) return;
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Visible && shown.Add(f)).ToList())
                        Console.WriteLine("dialog " + Dialogs.Describe(dialog));
                    string line;
                    if (lines.TryTake(out line)) Run(line);
                    else if (lines.IsCompleted && Application.OpenForms.Count == 0) Run("quit");
                };
                timer.Start();
            }
            Application.Run();
            return 0;
        }

        private static void Run(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2);
            string argument = words.Length > 1 ? words[1].Trim() : "mail";
            try
            {
                switch (words[0])
                {
                    case "": break;
                    case "compose": host.Compose(argument); Console.WriteLine("compose window: " + host.ActiveItem.Kind); break;
                    case "reply": host.Reply(); Console.WriteLine("inline reply in the main window"); break;
                    case "explorer": host.OpenExplorer(); Console.WriteLine("main window opened"); break;
                    case "to": host.ActiveItem.AddRecipient(argument); break;
                    case "attach": host.ActiveItem.Attach(argument); break;
                    case "embed": host.ActiveItem.Embed(argument); break;
                    case "format": host.ActiveItem.SetFormat(argument); break;
                    case "ribbon": PrintRibbon(host); break;
                    case "menu": PrintMenu(host); break;
                    case "click": host.Click(argument); break;
                    case "press": if (!Dialogs.Press(argument)) Console.WriteLine("error: no dialog has a button " + argument); break;
                    case "send": PrintSend(host); break;
                    case "close": host.Close(); Console.WriteLine("window closed"); break;
                    case "quit": quitting = true; host.Quit(); Console.WriteLine("Outlook quit"); Application.Exit(); break;
                    default: Console.WriteLine("unknown command. Commands: " + Help); break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }

        private static void PrintRibbon(AddInHost host)
        {
            var controls = host.Ribbon();
            if (controls.Count == 0) Console.WriteLine("(no add-in controls in this window)");
            foreach (ControlState c in controls)
            {
                Console.WriteLine("{0} [{1}] label=\"{2}\" enabled={3}{4}{5}{6}", c.Id, c.Kind, c.Label, c.Enabled,
                    string.IsNullOrEmpty(c.Screentip) ? "" : " screentip=\"" + c.Screentip + "\"",
                    string.IsNullOrEmpty(c.Supertip) ? "" : " supertip=\"" + c.Supertip + "\"",
                    c.Icon == null ? "" : " icon=" + c.Icon);
            }
        }

        private static void PrintMenu(AddInHost host)
        {
            foreach (MenuEntry e in host.OpenMenu())
            {
                if (e.IsSeparator) Console.WriteLine("-- " + e.Label + " --");
                else Console.WriteLine("  {0} \"{1}\"{2}{3}", e.Id, e.Label, e.Enabled ? "" : " (disabled)",
                    e.Screentip == null ? "" : " tip=\"" + e.Screentip + ": " + e.Supertip + "\"");
            }
        }

        private static void PrintSend(AddInHost host)
        {
            ItemBase item = host.ActiveItem;
            bool sent = host.Send();
            Console.WriteLine(sent ? "sent" : "cancelled: not sent");
            Console.WriteLine("attachments (" + item.Format + ", saved " + item.SaveCount + "x):");
            int index = 1;
            foreach (var a in item.AttachmentFiles)
                Console.WriteLine("  {0}. {1} ({2} bytes)", index++, a.Key, new FileInfo(a.Value).Length);
        }
    }

    /// <summary>The add-in's open dialogs and message boxes, as a user reads and presses them.</summary>
    public static class Dialogs
    {
        private static readonly FieldInfo MessageText = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic)
            .GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>Title, text and buttons, e.g. "RalraLix: Message (-114) [OK]".</summary>
        public static string Describe(Form dialog)
        {
            string text = MessageText.DeclaringType.IsInstanceOfType(dialog) ? (string)MessageText.GetValue(dialog)
                : string.Join(" ", dialog.Controls.OfType<Label>().Select(l => l.Text));
            return dialog.Text + ": " + text.Replace("\n", " ").Replace("  ", " ").Trim()
                + string.Concat(dialog.Controls.OfType<Button>().Select(b => " [" + b.Text + "]"));
        }

        /// <summary>Presses the button of that text in the open dialog that has one.</summary>
        public static bool Press(string button)
        {
            Button found = Application.OpenForms.Cast<Form>().Where(f => f.Visible)
                .SelectMany(f => f.Controls.OfType<Button>()).FirstOrDefault(b => b.Text == button);
            if (found == null) return false;
            found.PerformClick();
            return true;
        }
    }
}
