/*
 * Keeps the slider and the base class's option selection in step. A change to SelectionOption is
 * caught through this control's own PropertyChanged event. It is parsed to a number and pushed
 * into SliderValue. Setting SliderValue maps the number back to the option with that display name
 * and raises the selection-changed event. The equality checks in both setters end that round trip.
 */
using ConfigurationUtility.Hotkeys;
using ConfigurationUtility.LoggingSystem;
using ConfigurationUtility.Resource;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Automation;

namespace ConfigurationUtility.Framework.View
{
  /// <summary>
  /// Interaction logic for SliderUserControl.xaml
  /// </summary>
  public partial class SliderUserControl
  {
    private string _sliderLeftDisplayName;
    private string _sliderRightDisplayName;
    private double _sliderValue;

    /// <summary>
    /// Constructor for ConfigurationUtility slider view base user control class
    /// </summary>
    public SliderUserControl()
    {
      Log.Enter();

      InitializeComponent();
      SliderLeftDisplayName = ResourceSystem.GetString("TonerDarknessLightLabel");
      SliderRightDisplayName = ResourceSystem.GetString("TonerDarknessDarkLabel");

      // Subscribing to its own PropertyChanged lets a SelectionOption set through the base class
      // drive SliderValue.
      PropertyChanged += SliderFeatureView_PropertyChanged;
      Log.Exit();
    }

    /// <summary>
    /// Method to add Hostkeys
    /// </summary>
    /// <param name="hotKey"></param>
    public void RegisterHotKey(string hotKey, System.Windows.Controls.TabItem currentTab)
    {
      Log.Enter();
      //When the user control loads then register button as hotkeys target.
      PopupTarget.Loaded += delegate
      {
        // The registration runs inside the Loaded handler of PopupTarget, so the checkbox and its
        // text are wired up only once the view loads.
        HotkeyManager.RegisterControl(HotkeyManager.CreateHotKeyTarget(CheckBoxCtrl, CheckBoxText, CheckBoxCtrl, null, null), hotKey, currentTab, false, true);
      };
      Log.Exit();
    }
    

    void SliderFeatureView_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if(e.PropertyName.Equals("SelectionOption"))
      {
        Log.Msg(LogLevel.Verbose, "PropertyName = {0} value={1}", new object[] { "Selection", SelectionOption.Id });

        var value = Convert.ToDouble(SelectionOption.DisplayName , System.Globalization.CultureInfo.InvariantCulture);

        SliderValue = value;
      }
    }


    public double SliderValue
    {
      get
      {
        Log.Msg(LogLevel.Verbose, "Get {0} - {1}", new object[] { "SliderValue", _sliderValue });
        return _sliderValue;
      }
      set
      {
        // When UpdateSelection sets SelectionOption, the handler sets SliderValue again with the
        // parsed display name. That value is equal to this one, so this check stops the repeat.
        if(_sliderValue != value)
        {
          _sliderValue = value;
          UpdateSelection(this, _sliderValue);

          Log.Msg(LogLevel.Verbose, "{0} Property set to {1} ", new object[] { "SliderValue", _sliderValue });

          NotifyPropertyChanged();
        }
      }
    }

    public string SliderLeftDisplayName
    {
      get { return _sliderLeftDisplayName; }
      set
      {
        if(_sliderLeftDisplayName != value)
        {
          _sliderLeftDisplayName = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string SliderRightDisplayName
    {
      get { return _sliderRightDisplayName; }
      set
      {
        if(_sliderRightDisplayName != value)
        {
          _sliderRightDisplayName = value;
          NotifyPropertyChanged();
        }
      }
    }


    /// <summary>
    /// Map a slider value to the option item with the matching display name
    /// </summary>
    /// <param name="sliderValue"></param>
    protected BaseData MapSliderValueToItem(double sliderValue)
    {
      // The cast to short drops the fraction, so 2.7 becomes "2" and matches an option named "2".
      var currentValue = ((short)sliderValue).ToString();
      BaseData value = null;
      try
      {
        // First throws when OptionItems is null or has no matching name. The catch logs it and
        // returns null, so UpdateSelection leaves the selection unchanged.
        value = OptionItems.First(x => x.DisplayName.Equals(currentValue));
      }
      catch(Exception ex)
      {
        Log.Exception(LogLevel.Error, ex, "Error while trying to Map SliderValue = {0} to Item", new object[] { sliderValue });
      }
      return value;
    }

    public void UpdateSelection(object sender, double e)
    {
      Log.Enter();

      var sliderValue = MapSliderValueToItem(e);
      if(sliderValue != null)
      {
        // The setter notifies only when the item differs, and the event below is raised either
        // way.
        SelectionOption = sliderValue;
        Log.Msg(LogLevel.Verbose, "Selected value='{0}'", new object[] { sliderValue.DisplayName });
        RaiseSelectionOptionChanged(this, new FeatureEventArgs<BaseData>(sliderValue));
      }
      Log.Exit();

    }

    protected override void SetAutomationId()
    {
      Log.Enter("SpinEditUserControl SetAutomationId with AutomationId: {0}", new object[] { AutomationId });
      // Each id is a fixed prefix plus AutomationId, so an AutomationId of "X1" gives
      // "CheckBoxX1".
      AutomationProperties.SetAutomationId(CheckBoxCtrl, "CheckBox" + AutomationId);
      AutomationProperties.SetAutomationId(CheckBoxText, "CheckBoxText" + AutomationId);
      AutomationProperties.SetAutomationId(SliderControl, "OptionSliderCtrl" + AutomationId);
      AutomationProperties.SetAutomationId(SettingsComboBoxCtrl, "SettingsComboBoxCtrl" + AutomationId);
      Log.Exit();
    }
  }
}
