/*
 * Implements Alt-key shortcuts for WPF windows: callers hook windows with RegisterWindow, then
 * register controls under a named panel or whole groups under a window, and each registration adds
 * a key label adorner. Per-window HotKeyWindow objects in a static map hold HotkeyGroup instances
 * that map key strings to targets. A single shared bindable flag, set while Alt is held and
 * cleared on release, Alt+Space or deactivation, feeds every adorner's visibility binding. On Alt
 * plus a key, OnKeyDown turns the key into an upper-case character and asks the window's groups in
 * turn to move focus to the matching target.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Media;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using Tortadex.Common.Diagnostics;
using Tortadex.PrinterExtension.Common;
using Tortadex.PrinterExtension.DataConverter;
using Tortadex.PrinterExtension.Extensions;
using Tortadex.PrinterExtension.Framework;

namespace Tortadex.PrinterExtension.Hotkeys
{
    static class HotkeyManager
    {
        /// <summary>
        /// Shared by all adorners in all windows: true from an Alt key-down until Alt is released,
        /// Alt+Space is pressed or any registered window is deactivated.
        /// </summary>
        private static readonly Bindable<Boolean> _hotkeyState = new Bindable<bool>();
        /// <summary>
        /// Filled lazily by GetWindow and keyed by window reference; OnClosing removes single
        /// entries and Reset replaces the whole map.
        /// </summary>
        private static Dictionary<Window, HotKeyWindow> _windowMap = new Dictionary<Window, HotKeyWindow>();

        private static KeyConverter _converter = new KeyConverter();
        /// <summary>
        /// Read once when the static class is first used, so Application.Current must exist by
        /// then; the as-cast leaves null if the resource is missing or not a DataTemplate.
        /// </summary>
        private static DataTemplate _hotkeyTemplate = Application.Current.Resources["hotkeyTemplate"] as DataTemplate;

        /// <summary>
        /// VisibilityTarget is scrolled into view on activation, PopupTarget anchors the adorner
        /// and locates the enclosing panel, FocusTarget receives focus and AlternateFocusTarget is
        /// tried only when that fails.
        /// </summary>
        public static IHotkeyTarget CreateHotKeyTarget(
            FrameworkElement visibilityTarget,
            FrameworkElement popupTarget,
            FrameworkElement focusTarget,
            FrameworkElement altFocusTarget = null,
            DataTemplate template = null)
        {
            var target = new SimpleHotkeyTarget();
            target.VisibilityTarget = visibilityTarget;
            target.PopupTarget = popupTarget;
            target.FocusTarget = focusTarget;
            target.AlternateFocusTarget = altFocusTarget;
            if (template != null)
            {
                target.HotkeyTemplate = template;
            }
            else
            {
                target.HotkeyTemplate = _hotkeyTemplate;
            }

            return target;
        }

        /// <summary>
        /// Registers one key inside the panel that encloses PopupTarget; keys are later matched
        /// against the upper-cased typed character, so only an upper-case letter or a non-letter
        /// keyChar can ever match. Exceptions, including a duplicate key in the same panel, are
        /// logged rather than thrown.
        /// </summary>
        public static void RegisterControl(
            IHotkeyTarget target,
            string keyChar,
            string frameworkElementName = "Collection",
            bool overlapped = false)
        {
            try
            {
                // Formatting with a lone {0} gives the key text itself as the label, or an empty
                // string for null.
                var label = string.Format("{0}", keyChar);

                //Determines the window that will contain the hotkey list adorner
                var groupName = frameworkElementName;
                // A null result means no such panel exists; nothing is registered and nothing is
                // logged.
                var panel = target.PopupTarget.FindNamedVisualParent<FrameworkElement>(groupName);
                if (panel != null)
                {
                    // The panel serves as the window when it is one; otherwise the nearest Window
                    // above it is used.
                    var window = panel as Window ?? panel.FindVisualParent<Window>();
                    var windowManager = GetWindow(window);

                    var layer = AdornerLayer.GetAdornerLayer(panel);
                    // Groups are keyed by panel, so all controls under the same panel share one
                    // group and its active state.
                    var group = windowManager.GetGroup(panel);
                    // The key is added before the adorner, so when the layer turns out null the
                    // hotkey still works but shows no label.
                    group.AddHotkey(keyChar, target);

                    // Targets not built by CreateHotKeyTarget may carry no template, hence the
                    // second fallback.
                    var template = target.HotkeyTemplate != null ? target.HotkeyTemplate : _hotkeyTemplate;
                    AddAdorner(window, target.PopupTarget, label, group, layer, overlapped, template);
                }
            }
            catch (Exception e)
            {
                Log.Exception(LogLevel.Fatal, e, "Unable to register hotkey");
            }
        }

        /// <summary>
        /// Unlike RegisterControl, a missing owner window throws instead of being logged; the group
        /// gets the next free digit key of that window.
        /// </summary>
        public static void RegisterGroup(IHotkeyTarget group, Window ownerWindow, bool overlapped = false)
        {
            if (ownerWindow == null)
            {
                throw new ArgumentException("OwnerWindow cannot be null.");
            }
            GetWindow(ownerWindow).RegisterGroup(group, overlapped);
        }

        /// <summary>
        /// Only hooks events; the window's map entry is created on its first registration through
        /// GetWindow.
        /// </summary>
        public static void RegisterWindow(Window window)
        {
            try
            {
                window.KeyDown += OnKeyDown;
                window.KeyUp += OnKeyUp;
                window.Deactivated += OnWindowDeactivated;
                window.Closing += OnClosing;
            }
            catch (Exception e)
            {
                Log.Exception(LogLevel.Fatal, e, "Unable to register window");
            }
        }

        /// <summary>
        /// Each window's groups are cleared before the map is replaced; the event handlers attached
        /// to windows remain, so later registrations rebuild entries through GetWindow.
        /// </summary>
        public static void Reset()
        {
            foreach (var window in _windowMap.Values)
            {
                window.Reset();
            }

            _windowMap = new Dictionary<Window, HotKeyWindow>();
        }

        /// <summary>
        /// Synthesizes only a key-down event with timestamp 0 and feeds it through the input
        /// manager; without an active keyboard source nothing is sent.
        /// </summary>
        public static void SendKey(Key key)
        {
            if (Keyboard.PrimaryDevice != null && Keyboard.PrimaryDevice.ActiveSource != null)
            {
                var key_args = new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, key)
                {
                    RoutedEvent = Keyboard.KeyDownEvent
                };
                InputManager.Current.ProcessInput(key_args);
            }
        }

        //Creates a map of windows to objects to handle the hotkeys for that window.
        private static HotKeyWindow GetWindow(Window window)
        {
            // A null window makes the dictionary throw ArgumentNullException, which the callers'
            // catch blocks log.
            if (!_windowMap.ContainsKey(window))
            {
                _windowMap[window] = new HotKeyWindow(window);
            }

            return _windowMap[window];
        }

        private static void AddAdorner(
            Window ownerWindow,
            FrameworkElement placementTarget,
            string label,
            HotkeyGroup group,
            AdornerLayer layer,
            bool overlapped,
            DataTemplate template)
        {
            // A null layer means the element has no adorner decorator above it; the label is
            // skipped but registration stands.
            if (layer == null)
            {
                Log.Msg(LogLevel.Fatal, "Null adorner layer for hotkey: {0}", label);
                return;
            }
            var adorner = new TemplatedAdorner(placementTarget, overlapped);
            adorner.ContentTemplate = template;
            // The template is bound to the bare label string, for example "P" or "3".
            adorner.DataContext = label;
            // The converter combines four inputs: target visible, group active, window active and
            // the shared Alt-held flag.
            var visibilityBinding = new MultiBinding();
            visibilityBinding.Converter = new MultiVisibilityConverter();
            visibilityBinding.Bindings.Add(
                new Binding("IsVisible")
                {
                    Source = placementTarget
                });

            visibilityBinding.Bindings.Add(
                new Binding("IsActive")
                {
                    Source = group
                });

            visibilityBinding.Bindings.Add(
                new Binding("IsActive")
                {
                    Source = ownerWindow
                });
            visibilityBinding.Bindings.Add(
                new Binding("Value")
                {
                    Source = _hotkeyState
                });
            adorner.SetBinding(
                TemplatedAdorner.VisibilityProperty,
                visibilityBinding);

            // Opacity follows the target's enabled state through the converter, which is given
            // 0.35.
            var opacityBinding = new Binding("IsEnabled");
            opacityBinding.Converter = new DisabledHotkeyConverter(0.35);
            opacityBinding.Source = placementTarget;
            adorner.SetBinding(UIElement.OpacityProperty, opacityBinding);
            layer.Add(adorner);
        }

        #region Input Handling Logic

        /// <summary>
        /// Converts a WPF key to the character it types on the current layout: key to virtual key,
        /// to scan code, then ToUnicode with the live keyboard state into a two-character buffer.
        /// For example, Key.P without Shift gives 'p', and Key.D3 gives '3'.
        /// </summary>
        public static char GetCharFromKey(Key key)
        {
            char ch = ' ';

            int virtualKey = KeyInterop.VirtualKeyFromKey(key);
            byte[] keyboardState = new byte[256];
            NativeMethods.GetKeyboardState(keyboardState);

            uint scanCode = NativeMethods.MapVirtualKey((uint)virtualKey, NativeMethods.MapType.MAPVK_VK_TO_VSC);
            StringBuilder stringBuilder = new StringBuilder(2);

            int result = NativeMethods.ToUnicode((uint)virtualKey, scanCode, keyboardState, stringBuilder, stringBuilder.Capacity, 0);
            switch (result)
            {
                // Zero means the key produces no character, so the space default is kept.
                case 0:
                    break;
                case 1:
                    {
                        ch = stringBuilder[0];
                        break;
                    }
                // Minus one marks a dead key such as an accent; it also falls back to a space,
                // which matches no registered key.
                case -1:
                    break;
                default:
                    {
                        //multiple chars, use the first one
                        ch = stringBuilder[0];
                        break;
                    }
            }

            return ch;
        }

        private static void OnKeyDown(object sender, KeyEventArgs e)
        {
            // WPF reports Alt combinations as Key.System with the real key in SystemKey; requiring
            // Control to be absent lets Ctrl+Alt and AltGr chords pass through untouched.
            if (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Alt) &&
                !e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Control) &&
                e.Key == Key.System)
            {
                // show the hotkey labels while alt is held
                if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
                {
                    _hotkeyState.Value = true;
                    // Marking the bare Alt press handled stops it from routing any further.
                    e.Handled = true;
                    return;
                }

                // alt+space opens the system menu, hide the labels
                if (e.SystemKey == Key.Space)
                {
                    // The event is left unhandled so the system menu still opens.
                    _hotkeyState.Value = false;
                    return;
                }

                try
                {
                    HotKeyWindow windowManager;
                    // Upper-casing makes Alt+p and Alt+P both look up "P"; digit keys give "0" to
                    // "9" for header groups.
                    var key = GetCharFromKey(e.SystemKey).ToString().ToUpper();
                    // A window that never registered any hotkey has no entry, so the lookup fails
                    // and the warning sound plays.
                    var handled = _windowMap.TryGetValue(sender as Window, out windowManager) && windowManager.ProcessKey(key);
                    if (handled)
                    {
                        e.Handled = true;
                    }
                    else
                    {
                        // The sound also plays when a key matched but neither focus target
                        // accepted focus, because ProcessKey then returns false.
                        SystemSounds.Exclamation.Play();
                    }
                }
                catch (Exception ex)
                {
                    Log.Exception(LogLevel.Error, ex, "Unable to process hotkey");
                    SystemSounds.Exclamation.Play();
                }
            }
        }

        private static void OnKeyUp(object sender, KeyEventArgs e)
        {
            // Alt release can arrive either as a system key or as a plain key, so both forms clear
            // the flag.
            if (   (e.Key == Key.System && e.SystemKey == Key.LeftAlt)
                || (e.Key == Key.System && e.SystemKey == Key.RightAlt)
                || e.Key == Key.LeftAlt || e.Key == Key.RightAlt)
            {
                _hotkeyState.Value = false;
            }
        }

        private static void OnWindowDeactivated(Object sender, EventArgs e)
        {
            // A window losing activation may never see the Alt key-up, so the labels are hidden
            // here.
            _hotkeyState.Value = false;
        }

        private static void OnClosing(Object sender, CancelEventArgs e)
        {
            var window = sender as Window;
            // Only windows that received registrations have entries; the window's event handlers
            // stay attached.
            if (_windowMap.ContainsKey(window))
            {
                var windowManager = _windowMap[window];
                windowManager.Reset();
                _windowMap.Remove(window);
            }
        }

        #endregion

        #region Helper Classes

        /// <summary>
        /// Holds one window's hotkeys: a header group for digit keys with no element, so it is
        /// always active, plus one group per panel.
        /// </summary>
        private class HotKeyWindow
        {
            private Window _window;
            private HotkeyGroup _headerGroup = new HotkeyGroup();
            private Dictionary<FrameworkElement, HotkeyGroup> _groupMap = new Dictionary<FrameworkElement, HotkeyGroup>();
            /// <summary>
            /// Ten digit keys, handed out in registration order; an eleventh group is logged and
            /// left without a key.
            /// </summary>
            private readonly char[] _headerHotkeys = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

            public HotKeyWindow(Window window)
            {
                _window = window;
            }

            public void Reset()
            {
                _headerGroup = new HotkeyGroup();
                _groupMap = new Dictionary<FrameworkElement, HotkeyGroup>();
            }

            public Boolean ProcessKey(String key)
            {
                // The header group is asked first, so a digit used both as a header key and inside
                // a panel goes to the header target.
                var handled = _headerGroup.ProcessKey(key);
                if (!handled)
                {
                    // Panel groups are tried in dictionary order and the first that handles the
                    // key wins; since a panel group is active only while it holds keyboard focus,
                    // usually only one can match.
                    foreach (var group in _groupMap.Values)
                    {
                        handled = group.ProcessKey(key);
                        if (handled)
                        {
                            break;
                        }
                    }
                }

                return handled;
            }

            public HotkeyGroup GetGroup(FrameworkElement element)
            {
                if (!_groupMap.ContainsKey(element))
                {
                    _groupMap[element] = new HotkeyGroup(element);
                }

                return _groupMap[element];
            }

            /// <summary>
            /// The key is the digit at the current group count: the first group gets "0", the third
            /// gets "2".
            /// </summary>
            public void RegisterGroup(IHotkeyTarget group, Boolean overlapped)
            {
                try
                {
                    var count = _headerGroup.Keys.Count();
                    if (count < _headerHotkeys.Length)
                    {
                        var key = _headerHotkeys[count];
                        AdornerLayer layer = AdornerLayer.GetAdornerLayer(group.PopupTarget);

                        _headerGroup.AddHotkey(key.ToString(), group);
                        var template = group.HotkeyTemplate != null ? group.HotkeyTemplate : _hotkeyTemplate;
                        // The adorner binds to the header group, whose IsActive is always true, so
                        // the label depends only on visibility, window activity and Alt.
                        AddAdorner(_window, group.PopupTarget, key.ToString(), _headerGroup, layer, overlapped, template);
                    }
                    else
                    {
                        Log.Msg(LogLevel.Fatal, "Attempted to register more than {0} groups for hotkeys.", _headerHotkeys.Length);
                    }
                }
                catch (Exception e)
                {
                    Log.Exception(LogLevel.Fatal, e, "Unable to register hotkey.");
                }
            }
        }

        /// <summary>
        /// Raises IsActive changes when keyboard focus enters or leaves its element, so adorner
        /// bindings re-evaluate; the empty delegate lets PropertyChanged fire without subscribers.
        /// </summary>
        private class HotkeyGroup : INotifyPropertyChanged
        {
            private FrameworkElement _group;
            private readonly Dictionary<String, IHotkeyTarget> _itemKeyMap = new Dictionary<string, IHotkeyTarget>();
            
            public event PropertyChangedEventHandler PropertyChanged = delegate { };
            
            public HotkeyGroup(FrameworkElement group = null)
            {
                _group = group;
                if (_group != null)
                {
                    _group.IsKeyboardFocusWithinChanged += (o, e) => 
                    { 
                        PropertyChanged(this, new PropertyChangedEventArgs("IsActive"));
                    };
                }
            }

            public void AddHotkey(String key, IHotkeyTarget target)
            {
                // Dictionary.Add throws ArgumentException on a duplicate key within the same
                // group.
                _itemKeyMap.Add(key, target);
            }

            /// <summary>
            /// Returns true only when the group is active, knows the key and focus lands on the
            /// main or alternate target; VisibilityTarget is brought into view even when focus
            /// fails.
            /// </summary>
            public Boolean ProcessKey(String key)
            {
                Boolean handled = false;
                if (IsActive && _itemKeyMap.ContainsKey(key))
                {
                    var target = _itemKeyMap[key];
                    handled = target.FocusTarget.Focus();
                    if (!handled)
                    {
                        Log.Msg(LogLevel.Error, "Failed to set focus on {0}.", target.FocusTarget);

                        if (target.AlternateFocusTarget != null)
                        {
                            handled = target.AlternateFocusTarget.Focus();
                            if (!handled)
                            {
                                Log.Msg(LogLevel.Error, "Failed to set alternate focus on {0}.", target.AlternateFocusTarget);
                            }
                        }
                    }

                    target.VisibilityTarget.BringIntoView();
                }

                return handled;
            }

            public Boolean IsActive
            {
                get
                {
                    // A group with no element, such as the header group, is always active.
                    return _group == null ? true : _group.IsKeyboardFocusWithin;
                }
            }

            public IEnumerable<String> Keys
            {
                get
                {
                    return _itemKeyMap.Keys;
                }
            }
        }

        /// <summary>
        /// Plain holder for the elements and template that CreateHotKeyTarget assigns.
        /// </summary>
        private class SimpleHotkeyTarget : IHotkeyTarget
        {
            public FrameworkElement FocusTarget { get; set; }
            public FrameworkElement AlternateFocusTarget { get; set; }
            public FrameworkElement PopupTarget { get; set; }
            public FrameworkElement VisibilityTarget { get; set; }
            public DataTemplate HotkeyTemplate { get; set; }
        }
        #endregion
    }
}
