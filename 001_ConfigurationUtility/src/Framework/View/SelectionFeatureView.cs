using ConfigurationUtility.LoggingSystem;
using ConfigurationUtility.Resource;
using ConfigurationUtility.Utils;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace ConfigurationUtility.Framework.View
{
  public abstract class SelectionFeatureView : BaseFeatureView, INotifyPropertyChanged, ISelectionFeatureView
  {
    private string _featureDisplaName;
    private string _automationId;
    private bool _isFeatureChecked;
    private int _maxlength;

    protected ReadOnlyCollection<BaseData> _optionItems;
    protected ReadOnlyCollection<BaseData> _controlItems;

    protected BaseData _selectionOption;
    protected BaseData _selectionControl;

    public event System.EventHandler<FeatureEventArgs<BaseData>> SelectionOptionChanged = delegate { };
    public virtual event System.EventHandler<FeatureEventArgs<BaseData>> TextOptionChanged = delegate { };
    public event System.EventHandler<FeatureEventArgs<BaseData>> SelectionControlChanged = delegate { };
    public event System.EventHandler<FeatureEventArgs<bool>> CheckBoxChanged = delegate { };


    /// <summary>
    /// Constructor for SelectionFeatureView ConfigurationUtility view base user control class
    /// States its binding context with itself to enable notifying its property changed for visibility property
    /// </summary>
    public SelectionFeatureView()
    {
      Log.Enter();

      //You are actually binding the user control to its full type. The binding path provided in your 
      //XAML is the same as a regular property path specified in your code.
      DataContext = this;

      Log.Exit();
    }

    /// <summary>
    /// Display name for the feature  
    /// </summary>
    public string FeatureDisplayName
    {
      get
      {
        return _featureDisplaName;
      }
      set
      {
        _featureDisplaName = value;
        NotifyPropertyChanged();
      }
    }

    /// <summary>
    /// Boolean flag identify if a Feature check box is checked ot not in ConfigurationUtility View.
    /// This flag will be set by ConfigurationUtility View controller.
    /// </summary>
    public bool IsFeatureChecked
    {
      get
      {
        return _isFeatureChecked;
      }
      set
      {
        _isFeatureChecked = value;
        NotifyPropertyChanged();
        CheckBoxChanged(this, new FeatureEventArgs<bool>(value));
        if(_selectionOption != null && Utility.HasFeatureVisibility(_featureDisplaName, _selectionOption.Id))
        {
          Utility.ChangedGroupVisibility(_featureDisplaName, _isFeatureChecked);
        }
      }
    }   

    /// <summary>
    /// Automation Id is set by the print drivers. It is used
    /// to fetch and identify different controls of view by
    /// various testing applications.
    /// </summary>
    public string AutomationId
    {
      get
      {
        return _automationId;
      }

      set
      {
        _automationId = value;
        SetAutomationId();
      }

    }

    /// <summary>
    /// Options which will be displayed as a combobox against a ConfigurationUtility feature
    /// </summary>
    public ReadOnlyCollection<BaseData> OptionItems
    {
      get
      {
        return _optionItems;
      }

      set
      {
        _optionItems = value;
        NotifyPropertyChanged();
      }
    }
    /// <summary>
    /// Control which will be displayed as a combobox against a ConfigurationUtility feature
    /// </summary>
    public ReadOnlyCollection<BaseData> ControlItems
    {
      get
      {
        return _controlItems;
      }

      set
      {
        _controlItems = value;
        NotifyPropertyChanged();
      }
    }

    /// <summary>
    /// User Selected Option from ConfigurationUtility ComboBox
    /// </summary>
    public BaseData SelectionOption
    {
      get
      {
        return _selectionOption;
      }
      set
      {
        if(value != null && !value.Equals(_selectionOption))
        {
          _selectionOption = value;
          NotifyPropertyChanged();
        }
      }
    }


    /// <summary>
    /// User Selected Control from ConfigurationUtility ComboBox
    /// </summary>
    public BaseData SelectionControl
    {
      get
      {
        return _selectionControl;
      }
      set
      {
        if(value != null && !value.Equals(_selectionControl))
        {
          _selectionControl = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Maximum no. of character that can be entered in Textbox
    /// </summary>
    public int MaxCharLength {
      get { return _maxlength; }

      set { _maxlength = value; }
    }

    protected void RaiseSelectionOptionChanged(object sender, FeatureEventArgs<BaseData> changed)
    {
      SelectionOptionChanged(sender, changed);
    }

    protected void OnSelectionOptionChanged(object sender, SelectionChangedEventArgs e)
    {
      Log.Enter();

      var comboBox = sender as System.Windows.Controls.Primitives.Selector;
      if(comboBox != null && comboBox.SelectedItem != null)
      {
        var selectedValue = (BaseData)comboBox.SelectedItem;
        Log.Msg(LogLevel.Info, "Selected value='{0}'", new object[] { selectedValue.DisplayName });
        SelectionOptionChanged(this, new FeatureEventArgs<BaseData>(selectedValue));

        //Visibility Management of View based on selection of combobox value
        //Check for FeatureName(Group) and Combobox Selection Value(Feature)
        var groupFeatureTuple = new Tuple<string, string>(_featureDisplaName, selectedValue.Id);
        if(Utility.DicGroupVisibility.ContainsKey(groupFeatureTuple))
        {
          Utility.DicGroupVisibility[groupFeatureTuple].Visibility = System.Windows.Visibility.Visible;

          //Cross check left side key (which is feature name) with the driver
          //feature name to find respective Feature
          //Once found, Its the feature for selected combobox value and is a child of selected group. Show the feature
          //Hide other features
          foreach(var tupleKVP in Utility.DicFeatureVisibility.Keys)
          {
            if(Utility.DicFeatureVisibility[tupleKVP].Item1.Equals(_featureDisplaName))
            {
              if(tupleKVP.Item1.Equals(selectedValue.Id))
              {
                Utility.DicFeatureVisibility[tupleKVP].Item2.Visibility = System.Windows.Visibility.Visible;
              }
              else
              {
                Utility.DicFeatureVisibility[tupleKVP].Item2.Visibility = System.Windows.Visibility.Collapsed;
              }
            }
          }
        }
        else
        {
          Utility.ChangedGroupVisibility(_featureDisplaName, false);
        }
      }
      Log.Exit();
    }

    protected void OnSelectionControlChanged(object sender, SelectionChangedEventArgs e)
    {
      Log.Enter();

      var comboBox = sender as System.Windows.Controls.Primitives.Selector;
      if(comboBox != null && comboBox.SelectedItem != null)
      {
        var selectedValue = (BaseData)comboBox.SelectedItem;
        Log.Msg(LogLevel.Info, "Selected value='{0}'", new object[] { selectedValue.DisplayName });
        SelectionControlChanged(this, new FeatureEventArgs<BaseData>(selectedValue));
      }
      Log.Exit();
    }

    protected virtual void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
    {
      Log.Enter();
      var comboBox = sender as TextBox;
      var selectedValue = comboBox.Text;
      if(!string.IsNullOrEmpty(selectedValue))
      {
        BaseData _selectionOption = new BaseData(selectedValue, selectedValue);
        Log.Msg(LogLevel.Info, "Selected value='{0}'", new object[] { _selectionOption.DisplayName });
        TextOptionChanged(this, new FeatureEventArgs<BaseData>(_selectionOption));
      }
      Log.Exit();
    }

    protected abstract void SetAutomationId();

    #region INotifyPropertyChanged

    public event PropertyChangedEventHandler PropertyChanged;
    protected void NotifyPropertyChanged([CallerMemberName]string propertyName = "")
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion INotifyPropertyChanged

  }
}
