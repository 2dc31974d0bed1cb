// Stand-in for the Evvinor host's plug-in base class: what a plug-in keeps of itself and the overridable hooks the host calls.
using System.Windows.Controls;
using System.Windows.Input;
using Evvinor.Interface.Util;

namespace Evvinor.Interface.Framework
{
    public abstract class PluginBase
    {
        // Typed object so that a plug-in loads where WPF is missing; the menu is made on first use.
        private object contextMenu;

        protected PluginBase(IPluginHost pluginHost)
        {
            PluginHost = pluginHost;
        }

        public IPluginHost PluginHost { get; private set; }

        public string PluginName { get; set; }

        public string PluginTreeIconPath { get; set; }

        public bool IsPluginTreeItemSelected { get; set; }

        public string StatusBarMessage { get; set; }

        public object MainView { get; set; }

        public IEvvinorLogger EvvinorLogger
        {
            get { return PluginHost == null ? null : PluginHost.EvvinorLogger; }
        }

        public ContextMenu ContextMenu
        {
            get
            {
                if (contextMenu == null)
                {
                    contextMenu = new ContextMenu();
                }
                return (ContextMenu)contextMenu;
            }
        }

        public virtual ICommand CancelClickCommand
        {
            get { return null; }
        }

        public virtual void LoadPlugin()
        {
        }

        public virtual void UnloadPlugin()
        {
        }

        public virtual bool IsReadyToClose()
        {
            return true;
        }

        public virtual void DragOver(object dropInfo)
        {
        }

        public virtual void Drop(object dropInfo)
        {
        }

        public virtual bool OnReceivePluginMessage(object param)
        {
            return false;
        }
    }
}
