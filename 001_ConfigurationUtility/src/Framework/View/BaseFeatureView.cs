/*
 * Base for feature views that act as hotkey targets, exposing overridable elements for focus,
 * popups, visibility and a hotkey template. FocusTarget and PopupTarget default to the view itself
 * but log an error. Derived views are therefore expected to override them. AlternateFocusTarget
 * and HotkeyTemplate default to null, VisibilityTarget to the view.
 */
namespace ConfigurationUtility.Framework.View
{
    using Hotkeys;
    using System.Windows;
    using System.Windows.Controls;

    public abstract class BaseFeatureView : UserControl, IHotkeyTarget
    {
        public virtual FrameworkElement FocusTarget
        {
            get
            {
                // Returning this keeps callers working even when the override is missing; the
                // error log is the only sign.
                LoggingSystem.Log.Msg(LoggingSystem.LogLevel.Error, "FocusTarget was not overridden in derived class.");
                return this;
            }
        }

        public virtual FrameworkElement AlternateFocusTarget
        {
            get { return null; }
        }

        public virtual FrameworkElement PopupTarget
        {
            get
            {
                LoggingSystem.Log.Msg(LoggingSystem.LogLevel.Error, "PopupTarget was not overridden in derived class.");
                return this;
            }
        }

        public virtual FrameworkElement VisibilityTarget
        {
            get { return this; }
        }

        public virtual DataTemplate HotkeyTemplate
        {
            get { return null; }
        }
    }
}
