// Stand-in for what Outlook and the Office runtime do with the add-in: the loader builds the
// Application, the runtime's factory and service provider, creates the add-in's startup class
// and runs its life cycle, loads each ribbon's XML through GetCustomUI and calls its callbacks by
// the names the XML gives (by reflection, as Office does through IDispatch), and raises
// NewInspector, NewExplorer, window Close, ItemSend and Quit.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Office.Tools.Outlook;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookStandIn
{
    /// <summary>A ribbon control as Office draws it.</summary>
    public sealed class ControlState
    {
        public string Id, Kind, Label, Screentip, Supertip, Icon;
        public bool Enabled;
    }

    /// <summary>An entry of an opened menu; a separator carries its title as Label.</summary>
    public sealed class MenuEntry
    {
        public string Id, Label, Screentip, Supertip;
        public bool Enabled, IsSeparator;
    }

    internal sealed class RibbonControl : Office.IRibbonControl
    {
        internal RibbonControl(string id, object context) { Id = id; Context = context; }
        public string Id { get; private set; }
        public object Context { get; private set; }
    }

    /// <summary>Keeps what the callbacks answered until the add-in invalidates it.</summary>
    internal sealed class RibbonUI : Office.IRibbonUI
    {
        internal readonly Dictionary<Tuple<object, string, string>, object> Answers = new Dictionary<Tuple<object, string, string>, object>();

        public void InvalidateControl(string ControlID)
        {
            foreach (var key in Answers.Keys.Where(k => k.Item2 == ControlID).ToList()) Answers.Remove(key);
        }
    }

    public sealed class AddInHost
    {
        private static readonly XNamespace CustomUI = "http://schemas.microsoft.com/office/2009/07/customui";
        private readonly OutlookApp app = new OutlookApp();
        private readonly RibbonUI ribbonUI = new RibbonUI();
        private readonly Dictionary<string, XElement> ribbons = new Dictionary<string, XElement>();
        private readonly Dictionary<object, string> windowRibbon = new Dictionary<object, string>();
        private readonly List<object> windowOrder = new List<object>();
        private OutlookAddInBase addIn;
        private Office.IRibbonExtensibility ribbonObject;

        /// <summary>Outlook's limit on the total size of an item's attachments, in bytes.</summary>
        public static long AttachmentSizeLimit { get { return AttachmentList.SizeLimit; } set { AttachmentList.SizeLimit = value; } }

        /// <summary>Starts Outlook with its main window open and the add-in loaded.</summary>
        public static AddInHost Start()
        {
            var host = new AddInHost();
            var main = new MainWindow();
            host.app.explorers.Items.Add(main);
            host.Activate(main, "Microsoft.Outlook.Explorer");

            Type startup = typeof(AddInHost).Assembly.GetTypes().First(t => t.IsDefined(typeof(StartupObjectAttribute), false));
            host.addIn = (OutlookAddInBase)Activator.CreateInstance(startup, new Microsoft.Office.Tools.RuntimeFactory(), new Services(host.app));
            host.addIn.Load();
            host.ribbonObject = host.addIn.RequestRibbon();
            host.LoadRibbon("Microsoft.Outlook.Explorer");
            host.Ribbon();
            return host;
        }

        public object ActiveWindow { get { return app.ActiveWindow; } }

        /// <summary>The item being written in the active window.</summary>
        public ItemBase ActiveItem
        {
            get
            {
                var compose = app.ActiveWindow as ComposeWindow;
                return compose != null ? compose.Item : ((MainWindow)app.ActiveWindow).InlineResponse;
            }
        }

        public ComposeWindow Compose(string kind)
        {
            ItemBase item;
            string ribbonId;
            switch (kind)
            {
                case "meeting": item = new Meeting(); ribbonId = "Microsoft.Outlook.MeetingRequest.Send"; break;
                case "sharing": item = new Sharing(); ribbonId = "Microsoft.Outlook.Sharing.Compose"; break;
                case "task": item = new TaskRequest(); ribbonId = "Microsoft.Outlook.Task"; break;
                case "other": item = new OtherItem(); ribbonId = "Microsoft.Outlook.Post.Compose"; break;
                default: item = new Mail(); ribbonId = "Microsoft.Outlook.Mail.Compose"; break;
            }
            var window = new ComposeWindow(item);
            Activate(window, ribbonId);
            app.inspectors.Open(window);
            LoadRibbon(ribbonId);
            Ribbon();
            return window;
        }

        /// <summary>Opens another main window.</summary>
        public MainWindow OpenExplorer()
        {
            var window = new MainWindow();
            Activate(window, "Microsoft.Outlook.Explorer");
            app.explorers.Open(window);
            Ribbon();
            return window;
        }

        /// <summary>Selects a received mail in the active main window and starts an inline reply to it.</summary>
        public MainWindow Reply()
        {
            var window = app.ActiveWindow as MainWindow ?? app.explorers.Items.First();
            Activate(window, "Microsoft.Outlook.Explorer");
            window.selection.Items.Clear();
            window.selection.Items.Add(new Mail());
            window.InlineResponse = new Mail();
            Ribbon();
            return window;
        }

        /// <summary>Closes the active window; the window used before it becomes active.</summary>
        public void Close()
        {
            object window = app.ActiveWindow;
            var compose = window as ComposeWindow;
            if (compose != null)
            {
                app.inspectors.Items.Remove(compose);
                compose.RaiseClose();
            }
            else
            {
                app.explorers.Items.Remove((MainWindow)window);
                ((MainWindow)window).RaiseClose();
            }
            windowOrder.Remove(window);
            app.ActiveWindow = windowOrder.LastOrDefault();
            if (app.ActiveWindow != null) Ribbon();
        }

        /// <summary>Raises ItemSend for the active window's item; a sent item's window closes.</summary>
        public bool Send()
        {
            ItemBase item = ActiveItem;
            if (item == null) throw new InvalidOperationException("Nothing is being written in this window.");
            if (!app.RaiseItemSend(item)) return false;
            if (app.ActiveWindow is ComposeWindow) Close();
            else ((MainWindow)app.ActiveWindow).InlineResponse = null;
            return true;
        }

        public void Quit()
        {
            app.RaiseQuit();
            addIn.Unload();
        }

        /// <summary>
        /// The add-in's controls on the active window. Office draws them whenever the window shows
        /// and after the add-in invalidates them, so each action here ends by drawing them.
        /// </summary>
        public IList<ControlState> Ribbon()
        {
            object window = app.ActiveWindow;
            return Controls(window).Select(c => new ControlState
            {
                Id = (string)c.Attribute("id"),
                Kind = c.Name.LocalName,
                Label = (string)Ask(window, c, "label"),
                Enabled = Enabled(window, c),
                Screentip = (string)Ask(window, c, "screentip"),
                Supertip = (string)Ask(window, c, "supertip"),
                Icon = IconOf(window, c),
            }).ToList();
        }

        /// <summary>Opens the dynamic menu of the active window and lists its entries.</summary>
        public IList<MenuEntry> OpenMenu(string menuId = "dynamicMenu2")
        {
            object window = app.ActiveWindow;
            XElement menu = Control(window, menuId);
            if (!Enabled(window, menu)) throw new InvalidOperationException(menuId + " is disabled.");
            return MenuContent(window, menu).Select(e => new MenuEntry
            {
                Id = (string)e.Attribute("id"),
                IsSeparator = e.Name.LocalName == "menuSeparator",
                Label = (string)e.Attribute("label") ?? (string)e.Attribute("title"),
                Enabled = (bool?)e.Attribute("enabled") ?? true,
                Screentip = (string)e.Attribute("screentip"),
                Supertip = (string)e.Attribute("supertip"),
            }).ToList();
        }

        /// <summary>Presses a control of the active window, or an entry of its menu.</summary>
        public void Click(string id)
        {
            object window = app.ActiveWindow;
            XElement control = Controls(window).FirstOrDefault(c => (string)c.Attribute("id") == id);
            if (control != null && !Enabled(window, control)) throw new InvalidOperationException(id + " is disabled.");
            if (control != null && control.Name.LocalName == "dynamicMenu") { OpenMenu(id); return; }
            if (control == null)
            {
                control = Controls(window).Where(c => c.Name.LocalName == "dynamicMenu" && Enabled(window, c))
                    .SelectMany(menu => MenuContent(window, menu)).FirstOrDefault(e => (string)e.Attribute("id") == id);
                if (control == null) throw new InvalidOperationException("No control " + id + " here.");
                if (!((bool?)control.Attribute("enabled") ?? true)) throw new InvalidOperationException(id + " is disabled.");
            }
            Call((string)control.Attribute("onAction"), new RibbonControl(id, window));
            Ribbon();
        }

        private void Activate(object window, string ribbonId)
        {
            windowRibbon[window] = ribbonId;
            windowOrder.Remove(window);
            windowOrder.Add(window);
            app.ActiveWindow = window;
        }

        private void LoadRibbon(string ribbonId)
        {
            if (ribbons.ContainsKey(ribbonId)) return;
            string xml = ribbonObject.GetCustomUI(ribbonId);
            ribbons[ribbonId] = string.IsNullOrEmpty(xml) ? null : XElement.Parse(xml);
            if (ribbons[ribbonId] != null && ribbons[ribbonId].Attribute("onLoad") != null)
                Call((string)ribbons[ribbonId].Attribute("onLoad"), ribbonUI);
        }

        private IEnumerable<XElement> Controls(object window)
        {
            XElement ui;
            if (!ribbons.TryGetValue(windowRibbon[window], out ui) || ui == null) return Enumerable.Empty<XElement>();
            return ui.Descendants(CustomUI + "group").Elements();
        }

        private XElement Control(object window, string id)
        {
            XElement control = Controls(window).FirstOrDefault(c => (string)c.Attribute("id") == id);
            if (control == null) throw new InvalidOperationException("No control " + id + " here.");
            return control;
        }

        private IEnumerable<XElement> MenuContent(object window, XElement menu)
        {
            return XElement.Parse((string)Ask(window, menu, "content")).Elements();
        }

        /// <summary>A property of a control: its fixed attribute, or what its get callback answers.</summary>
        private object Ask(object window, XElement control, string property)
        {
            string id = (string)control.Attribute("id");
            var key = Tuple.Create(window, id, property);
            object answer;
            if (ribbonUI.Answers.TryGetValue(key, out answer)) return answer;

            string callback = (string)control.Attribute("get" + char.ToUpper(property[0]) + property.Substring(1));
            if (callback != null) answer = Call(callback, new RibbonControl(id, window));
            else if (control.Attribute(property) != null) answer = property == "enabled" ? (object)(bool)control.Attribute(property) : (string)control.Attribute(property);
            ribbonUI.Answers[key] = answer;
            return answer;
        }

        /// <summary>A control is enabled unless its attribute or getEnabled says otherwise.</summary>
        private bool Enabled(object window, XElement control)
        {
            return (bool?)Ask(window, control, "enabled") ?? true;
        }

        private string IconOf(object window, XElement control)
        {
            string image = (string)control.Attribute("image");
            if (image == null) return null;
            var root = control.Ancestors(CustomUI + "customUI").First();
            var bitmap = (Bitmap)Call((string)root.Attribute("loadImage"), image);
            return string.Format("{0} ({1}x{2})", image, bitmap.Width, bitmap.Height);
        }

        private object Call(string callback, object argument)
        {
            MethodInfo method = ribbonObject.GetType().GetMethod(callback);
            if (method == null) throw new MissingMethodException(ribbonObject.GetType().Name, callback);
            return method.Invoke(ribbonObject, new[] { argument });
        }

        private sealed class Services : IServiceProvider
        {
            private readonly OutlookApp app;
            internal Services(OutlookApp app) { this.app = app; }
            public object GetService(Type serviceType) { return serviceType == typeof(Outlook.Application) ? app : null; }
        }
    }
}
