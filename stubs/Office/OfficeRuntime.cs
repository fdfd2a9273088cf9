// Stand-in for the Office runtime (VSTO): the base classes and attribute that the add-in's
// generated files derive from or call. AddInHost (OutlookLoader.cs) runs the life cycle as the
// runtime does when Outlook loads an add-in.
using System;
using System.Collections.Generic;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    /// <summary>Marks the class the runtime creates when it loads the add-in.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int index) { Index = index; }
        public int Index { get; private set; }
    }

    /// <summary>Cached data of a document; an Outlook add-in has no document, so none is handed out.</summary>
    public interface ICachedDataHost
    {
        bool IsCacheInitialized { get; }
        void FillCachedData(object hostItem);
        void StartCaching(object hostItem, string memberName);
        void StopCaching(object hostItem, string memberName);
        bool IsCached(object hostItem, string memberName);
        bool NeedsFill(object hostItem, string memberName);
    }
}

namespace Microsoft.Office.Tools
{
    /// <summary>The runtime's factory, handed to the add-in's constructor by the loader.</summary>
    internal sealed class RuntimeFactory : Microsoft.Office.Tools.Outlook.Factory
    {
        public Microsoft.Office.Tools.Ribbon.RibbonFactory GetRibbonFactory() { return new RuntimeRibbonFactory(); }

        public CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider serviceProvider, IHostItemProvider hostItemProvider, string primaryCookie, string identifier, object containerComponent)
        {
            return new TaskPaneList();
        }

        private sealed class RuntimeRibbonFactory : Microsoft.Office.Tools.Ribbon.RibbonFactory { }

        private sealed class TaskPaneList : List<CustomTaskPane>, CustomTaskPaneCollection
        {
            public void BeginInit() { }
            public void EndInit() { }
            public void Dispose() { ForEach(pane => pane.Dispose()); Clear(); }
        }
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public class RibbonCollectionBase
    {
        public RibbonCollectionBase(RibbonFactory factory) { }

        /// <summary>The designer ribbons of a window; the add-in has none but this collection.</summary>
        protected T GetRibbonContextCollection<T>(object context) where T : RibbonCollectionBase
        {
            return (T)this;
        }
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    public class FormRegionCollectionBase : List<IFormRegion>
    {
        public FormRegionCollectionBase(IList<IFormRegion> list) : base(list) { }
    }

    public class OutlookAddInBase
    {
        private readonly IServiceProvider serviceProvider;

        public OutlookAddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            this.serviceProvider = serviceProvider;
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        protected Microsoft.VisualStudio.Tools.Applications.Runtime.ICachedDataHost DataHost { get { return null; } }

        protected virtual void Initialize() { }
        protected virtual void FinishInitialization() { }
        protected virtual void InitializeDataBindings() { }
        protected virtual void OnStartup() { Startup?.Invoke(this, EventArgs.Empty); }
        protected virtual void OnShutdown() { Shutdown?.Invoke(this, EventArgs.Empty); }
        protected virtual global::Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject() { return null; }
        protected virtual void BeginInit() { }
        protected virtual void EndInit() { }

        /// <summary>The host's object of the given type, from the service provider the host gave.</summary>
        protected T GetHostItem<T>(Type type, string primaryCookie)
        {
            return (T)serviceProvider.GetService(type);
        }

        internal IList<IFormRegion> GetFormRegions() { return new List<IFormRegion>(); }

        internal FormRegionCollectionBase GetFormRegions(object windowOrItem, Type collectionType)
        {
            return (FormRegionCollectionBase)Activator.CreateInstance(collectionType, new List<IFormRegion>());
        }

        // What the runtime calls on the add-in, in its order.
        internal void Load()
        {
            Initialize();
            InitializeDataBindings();
            FinishInitialization();
        }

        internal global::Microsoft.Office.Core.IRibbonExtensibility RequestRibbon() { return CreateRibbonExtensibilityObject(); }

        internal void Unload() { OnShutdown(); }
    }
}
