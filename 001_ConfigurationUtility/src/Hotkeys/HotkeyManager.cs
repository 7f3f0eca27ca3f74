namespace ConfigurationUtility.Hotkeys
{
    #region Using Directives

    using ConfigurationUtility.DataConverter;
    using ConfigurationUtility.Extensions;
    using ConfigurationUtility.Framework;
    using ConfigurationUtility.LoggingSystem;
    using ConfigurationUtility.XmlData;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Media;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Input;
    #endregion

    #region HotkeyManager class to deal with hotkeys

    /// <summary>
    /// HotkeyManager 
    /// </summary>
    internal static class HotkeyManager
    {
        #region Fields

        /// <summary>
        /// _hotkeyState field
        /// </summary>
        private static readonly Bindable<bool> _hotkeyState = new Bindable<bool>();

        /// <summary>
        /// _windowMap holds HotKeyWindow instances
        /// </summary>
        private static Dictionary<Window, HotKeyWindow> _windowMap = new Dictionary<Window, HotKeyWindow>();

        /// <summary>
        /// KeyConverter
        /// </summary>
        private static KeyConverter _converter = new KeyConverter();

        /// <summary>
        /// DataTemplate for HotkeyManager
        /// </summary>
        private static DataTemplate _hotkeyTemplate = (DataTemplate)Application.Current.Resources["hotkeyTemplate"];

        #region PRIVATE CLASS HotKeyWindow
        /// <summary>
        /// HotKeyWindow
        /// </summary>
        private class HotKeyWindow
        {
            #region Fields

            /// <summary>
            /// _window field holds reference to window.
            /// </summary>
            private Window _window;

            #region Create hotkeys for the tab control menu buttons

            /// <summary>
            /// _tabControlMenuButtonHotkeys field holds List of keys.
            /// </summary>
            private static readonly Key[] _tabControlMenuButtonHotkeys = AssignTabControl_Menu_Buttons_Hotkeys();

            /// <summary>
            /// "AssignTabControl_Menu_Buttons_Hotkeys"
            /// </summary> 
            /// <returns></returns>
            private static Key[] AssignTabControl_Menu_Buttons_Hotkeys()
            {
                Key[] keys = new Key[15];

                int index = 0;
                foreach (System.Xml.XmlNode node in OptionXMLData.GetXml().SelectNodes("/Collections/Collection/@hotkey"))
                {
                    keys[index++] = (Key)_converter.ConvertFromString(node.InnerText);
                }

                keys[index++] = Key.F;
                keys[index++] = Key.P;
                keys[index++] = Key.S;
                keys[index++] = Key.A;
                keys[index++] = Key.X;

                return keys;
            }

            #endregion

            /// <summary>
            /// _headerGroup field holds hotkey value
            /// </summary>
            private HotkeyGroup _headerGroup = new HotkeyGroup();

            /// <summary>
            /// _groupMap field holds FrameworkElement and HotkeyGroup pair
            /// </summary>
            private Dictionary<FrameworkElement, HotkeyGroup> _groupMap = new Dictionary<FrameworkElement, HotkeyGroup>();
            #endregion

            /// <summary>
            /// Initializes a new instance of the <see cref="HotKeyWindow"/> class.
            /// </summary>
            /// <param name="window">window parameter</param>
            public HotKeyWindow(Window window)
            {
                _window = window;
            }

            #region Public Methods

            /// <summary>
            /// "Reset" method reset the HotkeyGroup and _groupMap
            /// </summary>
            public void Reset()
            {
                _headerGroup = new HotkeyGroup();
                _groupMap = new Dictionary<FrameworkElement, HotkeyGroup>();
            }

            /// <summary>
            /// "ProcessKey" method to process the Key
            /// </summary>
            /// <param name="key">Key to Process</param>
            /// <returns>return true if Key is handled else false</returns>
            public bool ProcessKey(Key key)
            {
                if (_headerGroup.ProcessKey(key))
                {
                    return true;
                }
                else
                {
                    foreach (var group in _groupMap.Values)
                    {
                        if (group.ProcessKey(key))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// "GetGroup" method to get HotkeyGroup for an element
            /// </summary>
            /// <param name="element">element</param>
            /// <returns>return HotkeyGroup for an element</returns>
            public HotkeyGroup GetGroup(FrameworkElement element)
            {
                if (!_groupMap.ContainsKey(element))
                {
                    _groupMap[element] = new HotkeyGroup(element);
                }

                return _groupMap[element];
            }

            /// <summary>
            /// "RegisterGroup" 
            /// </summary>
            /// <param name="group">group</param>
            /// <param name="overlapped">overlapped</param>
            /// <param name="isClipEnabled">isClipEnabled</param>
            public void RegisterGroup(IHotkeyTarget group, bool overlapped, bool isClipEnabled)
            {
                try
                {
                    int hotkeyIndex = _headerGroup.Keys.Count();

                    if (hotkeyIndex < _tabControlMenuButtonHotkeys.Length)
                    {
                        Key key = _tabControlMenuButtonHotkeys[hotkeyIndex];
                        string keyChar = _converter.ConvertToString(key);

                        AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(group.PopupTarget);

                        _headerGroup.AddHotkey(key, group);

                        DataTemplate template = group.HotkeyTemplate != null ? group.HotkeyTemplate : _hotkeyTemplate;

                        HotkeyManager.AddAdorner(_window, group.PopupTarget, keyChar, _headerGroup, adornerLayer, overlapped, template, isClipEnabled);
                    }
                    else
                    {
                        Log.Msg(LogLevel.Error, "Attempted to register more than {0} groups for hotkeys.", new object[] { _tabControlMenuButtonHotkeys.Length });
                    }
                }
                catch (Exception ex)
                {
                    Log.Exception(LogLevel.Error, ex, "Unable to register hotkey.");
                }
            }
            #endregion
        }
        #endregion

        #region PRIVATE CLASS HotkeyGroup

        /// <summary>
        /// HotkeyGroup 
        /// </summary>
        private class HotkeyGroup : INotifyPropertyChanged
        {
            #region Fields

            /// <summary>
            ///  _itemKeyMap field holds Key and IHotkeyTarget pair
            /// </summary>
            private readonly Dictionary<Key, IHotkeyTarget> _itemKeyMap = new Dictionary<Key, IHotkeyTarget>();

            /// <summary>
            /// _group field holds instance of FrameworkElement
            /// </summary>
            private FrameworkElement _group;
            #endregion

            /// <summary>
            /// Initializes a new instance of the <see cref="HotkeyGroup"/> class.
            /// </summary>
            /// <param name="group">group param</param>
            public HotkeyGroup(FrameworkElement group = null)
            {
                _group = group;

                if (_group != null)
                {
                    _group.IsKeyboardFocusWithinChanged += (o, e) => this.PropertyChanged(this, new PropertyChangedEventArgs("IsActive"));
                }
            }

            /// <summary>
            /// "PropertyChanged" EventHandler
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged = (e, h) => { return; };

            #region Properties

            #region IsActive
            /// <summary>
            /// "IsActive"
            /// </summary>
            public bool IsActive
            {
                get
                {
                    return _group == null || _group.IsKeyboardFocusWithin;
                }
            }
            #endregion

            #region Keys
            /// <summary>
            /// "Keys"
            /// </summary>
            public IEnumerable<Key> Keys
            {
                get { return _itemKeyMap.Keys; }
            }
            #endregion

            #endregion

            #region Public Methods

            /// <summary>
            /// "AddHotkey" to add new Hotkey with its new IHotkeyTarget
            /// </summary>
            /// <param name="key">Key to add</param>
            /// <param name="target">target IHotKeyTarget to add</param>
            public void AddHotkey(Key key, IHotkeyTarget target)
            {
                if (!_itemKeyMap.ContainsKey(key))
                {
                    _itemKeyMap.Add(key, target);
                }
            }

            /// <summary>
            /// "ProcessKey" to process key event
            /// </summary>
            /// <param name="key">key param</param>
            /// <returns>return true or false</returns>
            public bool ProcessKey(Key key)
            {
                bool hasFocus = false;

                if (IsActive)
                {
                    if (_itemKeyMap.ContainsKey(key))
                    {
                        IHotkeyTarget target = _itemKeyMap[key];

                        hasFocus = target.FocusTarget.Focus();

                        if (!hasFocus)
                        {
                            Log.Msg(LogLevel.Info, "Failed to set focus on {0}.", new object[] { target.FocusTarget });

                            if (target.AlternateFocusTarget != null)
                            {
                                hasFocus = target.AlternateFocusTarget.Focus();

                                if (!hasFocus)
                                {
                                    Log.Msg(LogLevel.Info, "Failed to set alternate focus on {0}.", new object[] { target.AlternateFocusTarget });
                                }
                            }
                        }

                        target.VisibilityTarget.BringIntoView();
                    }
                }

                return hasFocus;
            }
            #endregion
        }
        #endregion

        #region PRIVATE CLASS SimpleHotkeyTarget For Hotkey targets

        /// <summary>
        /// "SimpleHotkeyTarget"
        /// </summary>
        private class SimpleHotkeyTarget : IHotkeyTarget
        {
            #region Properties

            #region FocusTarget
            
            /// <summary>
            /// "FocusTarget"
            /// </summary>
            public FrameworkElement FocusTarget { get; set; }
            #endregion

            #region AlternateFocusTarget

            /// <summary>
            /// "AlternateFocusTarget"
            /// </summary>            
            public FrameworkElement AlternateFocusTarget { get; set; }
            #endregion

            #region PopupTarget
            /// <summary>
            /// "PopupTarget"
            /// </summary>
            public FrameworkElement PopupTarget { get; set; }
            #endregion

            #region VisibilityTarget
            /// <summary>
            /// "VisibilityTarget"
            /// </summary>
            public FrameworkElement VisibilityTarget { get; set; }
            #endregion

            #region HotkeyTemplate
            /// <summary>
            /// "HotkeyTemplate"
            /// </summary>
            public DataTemplate HotkeyTemplate { get; set; }
            #endregion

            #endregion
        }
        #endregion

        #endregion

        #region Hotkey Manager Methods

        /// <summary>
        /// "CreateHotKeyTarget" method to create IHotkeyTarget instance from FrameworkElement
        /// </summary>
        /// <param name="visibilityTarget">visibilityTarget param</param>
        /// <param name="popupTarget">popupTarget param</param>
        /// <param name="focusTarget">focusTarget param</param>
        /// <param name="altFocusTarget">altFocusTarget param</param>
        /// <returns>return instance of IHotkeyTarget</returns>
        public static IHotkeyTarget CreateHotKeyTarget(FrameworkElement visibilityTarget, FrameworkElement popupTarget, FrameworkElement focusTarget, FrameworkElement altFocusTarget = null, DataTemplate template = null)
        {
            Log.Enter();

            SimpleHotkeyTarget target = new SimpleHotkeyTarget();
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
            Log.Exit();

            return target;
        }

        /// <summary>
        /// "RegisterControl" method to Register overlay for hotkeys.
        /// </summary>
        /// <param name="target">target IHotkeyTarget</param>
        /// <param name="keyChar">keyChar</param>
        /// <param name="frameworkElementName">frameworkElementName</param>
        /// <param name="overlapped">overlapped bool value</param>
        /// <param name="isClipEnabled">isClipEnabled bool value</param>
        public static void RegisterControl(IHotkeyTarget target, string keyChar, string frameworkElementName = "tabControl", bool overlapped = false, bool isClipEnabled = true)
        {
            Log.Enter();

            try
            {
                Key key = (Key)_converter.ConvertFromString(keyChar);
                string label = keyChar;

                FrameworkElement contextElement = target.PopupTarget.FindNamedVisualParent<FrameworkElement>(frameworkElementName);

                if (contextElement != null)
                {
                    Window window = contextElement as Window;

                    if (window == null)
                    {
                        Log.Msg(LogLevel.Verbose, "Did not Found parent window by frameworkElementName =" + frameworkElementName + "while registering Hotkey => " + keyChar);
                        window = contextElement.FindVisualParent<Window>();
                    }

                    HotKeyWindow hotkeyWindow = GetWindow(window);

                    AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(contextElement);

                    HotkeyGroup group = hotkeyWindow.GetGroup(contextElement);

                    group.AddHotkey(key, target);

                    DataTemplate template = target.HotkeyTemplate != null ? target.HotkeyTemplate : _hotkeyTemplate;

                    AddAdorner(window, target.PopupTarget, label, group, adornerLayer, overlapped, template, isClipEnabled);
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Error, ex, "Unable to register hotkey");
            }

            Log.Exit();
        }

        /// <summary>
        /// "RegisterControl" method to RegisterControl overlay for hotkeys
        /// </summary>
        /// <param name="target">target IHotkeyTarget</param>
        /// <param name="keyChar">keyChar</param>
        /// <param name="frameworkElement">frameworkElement</param>
        /// <param name="overlapped">overlapped bool value</param>
        /// <param name="isClipEnabled">isClipEnabled bool value</param>
        public static void RegisterControl(IHotkeyTarget target, string keyChar, FrameworkElement frameworkElement, bool overlapped = false, bool isClipEnabled = true)
        {
            Log.Enter();

            try
            {
                Key key = (Key)_converter.ConvertFromString(keyChar);
                string label = keyChar;

                if (frameworkElement != null)
                {
                    Window window = frameworkElement as Window;

                    if (window == null)
                    {
                        window = frameworkElement.FindVisualParent<Window>();
                    }

                    HotKeyWindow hotkeyWindow = GetWindow(window);

                    AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(frameworkElement);

                    HotkeyGroup group = hotkeyWindow.GetGroup(frameworkElement);

                    group.AddHotkey(key, target);

                    DataTemplate template = target.HotkeyTemplate != null ? target.HotkeyTemplate : _hotkeyTemplate;

                    AddAdorner(window, target.PopupTarget, label, group, adornerLayer, overlapped, template, isClipEnabled);
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Error, ex, "Unable to register hotkey");
            }

            Log.Exit();
        }

        /// <summary>
        /// "RegisterGroup" method to register the group to assign different keys
        /// </summary>
        /// <param name="group">IHotkeyTarget group </param>
        /// <param name="ownerWindow">Window param</param>
        /// <param name="overlapped">overlapped bool value</param>
        /// <param name="isClipEnabled">isClipEnabled bool value</param>
        public static void RegisterGroup(IHotkeyTarget group, Window ownerWindow, bool overlapped = false, bool isClipEnabled = true)
        {
            if (ownerWindow == null)
            {
                throw new ArgumentException("OwnerWindow cannot be null.");
            }

            HotKeyWindow window = GetWindow(ownerWindow);

            window.RegisterGroup(group, overlapped, isClipEnabled);
        }

        /// <summary>
        /// "RegisterWindow" method to Register EventHandler for Window
        /// </summary>
        /// <param name="window">window param</param>
        public static void RegisterWindow(Window window)
        {
            Log.Enter();

            try
            {
                window.KeyDown += new KeyEventHandler(OnKeyDown);
                window.KeyUp += new KeyEventHandler(OnKeyUp);
                window.Deactivated += new EventHandler(OnWindowDeactivated);
                window.Closing += new CancelEventHandler(OnClosing);
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Error, ex, "Unable to register window");
            }

            Log.Exit();
        }

        /// <summary>
        /// "Reset" method to set up the _windowMap to create new instance
        /// </summary>
        public static void Reset()
        {
            foreach (var window in _windowMap.Values)
            {
                window.Reset();
            }

            _windowMap = new Dictionary<Window, HotKeyWindow>();
        }

        #region PRIVATE METHODS 

        /// <summary>
        /// "GetWindow" private method to GetWindow object
        /// </summary>
        /// <param name="window">window</param>
        /// <returns>return GetWindow object</returns>
        private static HotKeyWindow GetWindow(Window window)
        {
            if (!_windowMap.ContainsKey(window))
            {
                _windowMap[window] = new HotKeyWindow(window);
            }

            return _windowMap[window];
        }

        /// <summary>
        /// "AddAdorner" private method to add Adorner to the window 
        /// </summary>
        /// <param name="ownerWindow">ownerWindow</param>
        /// <param name="placementTarget">placementTarget</param>
        /// <param name="label">label</param>
        /// <param name="group">gruop</param>
        /// <param name="layer">layer</param>
        /// <param name="overlapped">overlapped bool</param>
        /// <param name="template">template</param>
        /// <param name="isClipEnabled">isClipEnabled bool</param>
        private static void AddAdorner(Window ownerWindow, FrameworkElement placementTarget, string label, HotkeyGroup group, AdornerLayer layer, bool overlapped, DataTemplate template, bool isClipEnabled)
        {
            Log.Enter();

            if (layer == null)
            {
                Log.Msg(LogLevel.Error, "Null adorner layer for hotkey: {0}", new object[] { label });
                return;
            }

            TemplatedAdorner adorner = new TemplatedAdorner(placementTarget, overlapped, isClipEnabled);
            adorner.ContentTemplate = template;
            adorner.DataContext = label;

            // Set the visibility of this element to a multibinding.
            MultiBinding binding = new MultiBinding();
            binding.Converter = new MultiVisibilityConverter();

            Binding binding1 = new Binding("IsVisible");
            binding1.Source = placementTarget;
            binding.Bindings.Add(binding1);

            Binding binding2 = new Binding("IsActive");
            binding2.Source = group;
            binding.Bindings.Add(binding2);

            Binding binding3 = new Binding("IsActive");
            binding3.Source = ownerWindow;
            binding.Bindings.Add(binding3);

            Binding binding4 = new Binding("Value");
            binding4.Source = _hotkeyState;
            binding.Bindings.Add(binding4);

            adorner.SetBinding(UIElement.VisibilityProperty, binding);

            // Sets the opacity of this element based on if the placement target is enabled or not
            Binding binding5 = new Binding("IsEnabled") { Converter = new DisabledHotkeyConverter(0.35) };
            binding5.Source = placementTarget;
            adorner.SetBinding(UIElement.OpacityProperty, binding5);

            // Add the adorner to the adorner layer.
            layer.Add(adorner);
            Log.Exit();
        }

        /// <summary>
        /// "OnKeyDown" EventHandler to handle KeyDown Event
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">The instance containing the event data</param>
        private static void OnKeyDown(object sender, KeyEventArgs e)
        {
            Log.Enter();

            if (_hotkeyState.Value)
            {
                HotKeyWindow window = _windowMap.SingleOrDefault(w => w.Key == sender as Window).Value;

                if (window != null && window.ProcessKey(e.Key))
                {
                    e.Handled = true;
                    Log.Msg(LogLevel.Verbose, e.Key + " Key pressed handled");
                }
                else
                {
                    SystemSounds.Exclamation.Play();
                    Log.Msg(LogLevel.Verbose, e.Key + " Key pressed not handled");
                }
            }

            /* Toggle the state of the hot key elements. This just changes the value of the hotkey element's
             * bindable value to make it hide the adorners so as not get in the way. */
            if (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Alt) && !e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Control) && e.Key == Key.System)
            {
                if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
                {
                    Log.Msg(LogLevel.Verbose, "Alt key was pressed");

                    if (_hotkeyState.Value == false)
                    {
                        _hotkeyState.Value = true;
                    }
                    else
                    {
                        _hotkeyState.Value = false;
                    }

                    e.Handled = true;
                }
                else if (e.SystemKey == Key.Space)
                {
                    _hotkeyState.Value = false;
                    return;
                }
            }

            Log.Exit();
        }

        /// <summary>
        /// "OnKeyUp" EventHandler to handle KeyUp Event
        /// </summary>
        /// <param name="sender">sender param</param>
        /// <param name="e">e param</param>
        private static void OnKeyUp(object sender, KeyEventArgs e)
        {
            Log.Enter();

            Log.Exit();
        }

        /// <summary>
        /// "OnWindowDeactivated" EventHandler to handle WindowDeactivated Event
        /// </summary>
        /// <param name="sender">sender param</param>
        /// <param name="e">e param</param>
        private static void OnWindowDeactivated(object sender, EventArgs e)
        {
            Log.Enter();

            _hotkeyState.Value = false;

            Log.Exit();
        }

        /// <summary>
        /// "OnClosing" EventHandler to handle Closing Event
        /// </summary>
        /// <param name="sender">sender param</param>
        /// <param name="e">e param</param>
        private static void OnClosing(object sender, CancelEventArgs e)
        {
            Log.Enter();

            Window window = sender as Window;

            if (_windowMap.ContainsKey(window))
            {
                _windowMap[window].Reset();
                _windowMap.Remove(window);
            }

            Log.Exit();
        }
        #endregion

        #endregion

    }
    #endregion
}
