/*
 * Debug panel state: load and visibility flags, a nullable active tab, Unload and OpenTab, and a
 * VisibilityChanged event that passes the panel and a bool.
 */
using System;

namespace SRDebugger.Services
{
    public interface IDebugPanelService
    {
        event Action<IDebugPanelService, bool> VisibilityChanged;

        bool IsLoaded { get; }
        bool IsVisible { get; set; }
        DefaultTabs? ActiveTab { get; }

        void Unload();
        void OpenTab(DefaultTabs tab);
    }
}
