// Stand-in Outlook: a console program that starts Outlook's stand-in with the add-in loaded and
// takes one command a line, printing what Outlook would show.
using System;
using System.IO;
using System.Linq;
using OutlookStandIn;

namespace OutlookConsole
{
    internal static class Program
    {
        private const string Help = "compose [mail|meeting|sharing|task|other], reply, explorer, to ADDRESS, attach PATH, embed PATH, "
            + "format plain|html|rtf, ribbon, menu, click ID, send, close, quit";

        [STAThread]
        private static int Main()
        {
            AddInHost host = AddInHost.Start();
            Console.WriteLine("Outlook started. Commands: " + Help);
            string line;
            while ((line = Console.ReadLine()) != null)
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
                        case "send": PrintSend(host); break;
                        case "close": host.Close(); Console.WriteLine("window closed"); break;
                        case "quit": host.Quit(); Console.WriteLine("Outlook quit"); return 0;
                        default: Console.WriteLine("unknown command. Commands: " + Help); break;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + (e.InnerException ?? e).Message);
                }
            }
            host.Quit();
            return 0;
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
}
