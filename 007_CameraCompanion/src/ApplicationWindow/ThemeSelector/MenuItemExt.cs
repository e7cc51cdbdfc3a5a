using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Common.Mediating;
using CameraCompanion.Themes;

namespace CameraCompanion.ApplicationWindow.ThemeSelector
{
    /// <summary>
    /// Menu item whose automation peer also reports the toggle pattern, so accessibility clients
    /// can treat it as toggleable.
    /// </summary>
    public class MenuItemExt : MenuItem
    {
        /// <summary>
        /// Creates peers that should respond to the keyboard events passed to Navigate by the connected UI automation client
        /// </summary>
        /// <returns></returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new MenuItemExtAutomationPeer(this);
        }

        private sealed class MenuItemExtAutomationPeer : MenuItemAutomationPeer
        {
            public MenuItemExtAutomationPeer(MenuItem owner) : base(owner) { }

            /// <summary>
            /// Gets interface pointers for the given pattern interfaces
            /// </summary>
            /// <param name="patternInterface"></param>
            /// <returns></returns>
            public override object GetPattern(PatternInterface patternInterface)
            {
                // Only Toggle is overridden; every other pattern comes from the standard menu item
                // peer.
                switch (patternInterface)
                {
                    case PatternInterface.Toggle:
                        return this;
                    default:
                        return base.GetPattern(patternInterface);
                }
            }
        }
    }

    /// <summary>
    /// Mediator message carrying the newly selected theme.
    /// </summary>
    public class ThemeSelectionChangedNotification: IMediatorData
    {
        public ThemeSelectionChangedNotification(CompanionTheme theme)
        {
            Theme = theme;
        }

        public CompanionTheme Theme { get; }
    }
}
