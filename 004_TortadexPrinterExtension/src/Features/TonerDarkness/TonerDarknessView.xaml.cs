/*
 * Shows the toner darkness feature as two linked views: a combo box holding a "use printer
 * setting" item and a manual item, and a slider for manual values. The outer view owns Items and
 * Selection. Both nested views subscribe to its PropertyChanged and copy Items, Selection and
 * restriction state from it. Combo box changes go to the slider's ComboBoxChanged, which chooses
 * the printer-setting item or an item mapped from a numeric value. Slider changes arrive through
 * SliderView_SelectionChanged. Both paths end in UpdateSelection, which stores the item and raises
 * this view's selection event.
 */
namespace Tortadex.PrinterExtension.Features.TonerDarkness
{
   using System;
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.ComponentModel;
   using System.Linq;
   using System.Windows;
   using System.Windows.Controls;
   using System.Windows.Media;
   using Tortadex.Common.Diagnostics;
   using Tortadex.Common.Features;
   using Tortadex.Common.PrintSchema;
   using Tortadex.Common.Resources;
   using PrinterExtension.Common;
   using PrinterExtension.Extensions;
   using PrinterExtension.Hotkeys;

   using static System.Convert;

   /// <summary>
   /// Interaction logic for TonerDarknessView.xaml
   /// </summary>
   [FeatureStackId(FeatureStackId.TonerDarkness)]
   public partial class TonerDarknessView : SelectionFeatureView<BaseData>
   {
      #region Data

      /// <summary>
      /// Id of the item that means "use the printer's own setting". Both nested views compare item
      /// Ids against it, and selecting it hides the slider.
      /// </summary>
      internal const string UsePrinterId = "%lps%USEPRINTER";
      /// <summary>
      /// Id of the manual item, which the combo box view creates itself rather than taking it from
      /// this view's Items.
      /// </summary>
      internal const string ManualId = "MANUAL";

      TonerDarknessSlider _sliderView;
      TonerDarknessCombobox _usePrinterSettingView;

      /// <summary>
      /// Stays empty until set. The setter also passes the value to the slider, which has its own
      /// default.
      /// </summary>
      string _defaultValue = string.Empty;

      #endregion Data

      #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="TonerDarknessView"/> class.
      /// </summary>
      public TonerDarknessView()
      {
         Log.Enter();

         InitializeComponent();

         // Each nested view subscribes to this view's PropertyChanged in its constructor. Creating
         // them here, before any property is set, lets them see every later notification.
         _sliderView = new TonerDarknessSlider(this);
         _usePrinterSettingView = new TonerDarknessCombobox(this);

         // Slider changes flow back through UpdateSelection, so this view's Selection and its
         // selection event follow the slider.
         _sliderView.SelectionChanged +=
            new EventHandler<FeatureEventArgs<BaseData>>(SliderView_SelectionChanged);

         TDSlider.DataContext = _sliderView;
         TDComboBox.DataContext = _usePrinterSettingView;

         // Associate this with the main part
         DataContext = this;

         // Non-restricted features have their own constraint icon for accessibility
         // Restrictable features have one static contraint icon per row, here we 
         // delete the unused icon associated with the ComboBox view
         try
         {
            // The icon's visual parent is cast to WrapPanel. If it is another type, the cast
            // throws and is only logged, leaving the icon in place.
            WrapPanel parent = (WrapPanel)VisualTreeHelper.GetParent(TDComboBox.constraintIcon);
            parent.Children.Remove(TDComboBox.constraintIcon);
         }
         catch (Exception ex)
         {
            Log.Exception(LogLevel.Warning, ex, "Failed to remove unused toner darkness ComboBox constraint icon.");
         }

         // Non-restricted features have their own labels for the ComboBox and slider views.
         // Restrictable features have one static label per row, here we delete the unused
         // ComboBox and slider labels.
         try
         {
            // Both removals share one try block, so if the slider label removal throws, the combo
            // box label is not removed either.
            TDSlider.SliderControl.Children.Remove(TDSlider.Label);

            WrapPanel parent = TDComboBox.ComboBoxLabel.FindLogicalParent<WrapPanel>();
            parent.Children.Remove(TDComboBox.ComboBoxLabel);
         }
         catch (Exception ex)
         {
            Log.Exception(LogLevel.Warning, ex, "Failed to remove unused slider and ComboBox labels.");
         }

         // Hotkey registration waits for Loaded rather than running in the constructor.
         Loaded += TonerDarknessView_Loaded;

         Log.Exit();
      }

      #endregion Constructors

      #region FeatureView Overrides/Properties

      /// <summary>
      /// Only the setter is overridden; reads use the base getter. The combo box follows this flag
      /// while the slider follows IsFeatureConfigUtilEnabled, so the two can be enabled
      /// independently.
      /// </summary>
      public override bool IsFeatureEnabled
      {
         set
         {
            base.IsFeatureEnabled = value;

            // Toner darkness features don't have views, so set
            // enable state here instead of in FeatureView.
            TDComboBox.IsEnabled = value;
         }
      }

      public override string DefaultValue
      {
         get
         {
            return _defaultValue;
         }
         set
         {
            _defaultValue = value;
            // The slider ignores null or empty values. Setting "" here therefore leaves the
            // slider's previous default, such as its initial "1", while this property returns "".
            _sliderView.DefaultValue = value;
         }
      }

      public override bool IsFeatureConfigUtilEnabled
      {
         set
         {
            base.IsFeatureConfigUtilEnabled = value;

            // Toner darkness features don't have views, so set
            // enable state here instead of in FeatureView.
            TDSlider.IsEnabled = value;
         }
      }

      #endregion FeatureView Overrides/Properties

      #region UIElement Events

      void TonerDarknessView_Loaded(object sender, RoutedEventArgs e)
      {
         HotkeyManager.RegisterControl(this, HotkeyDefs.TonerDarkness, "Collection");
      }

      #endregion UIElement Events

      #region Feature Events

      private void SliderView_SelectionChanged(object sender, FeatureEventArgs<BaseData> e)
      {
         Log.Enter("Selection Changed in SliderView {0}", new object[] { e.Data.DisplayName });

         // Hands the slider's item to the same path that combo box changes end in.
         UpdateSelection(e.Data);

         Log.Exit();
      }

      private void UpdateSelection(BaseData item)
      {
         // Selection is assigned before the event is raised, so handlers read the new value.
         Selection = item;
         RaiseSelectionChangedEvent(this, new FeatureEventArgs<BaseData>(item));
      }
      #endregion Feature Events

      #region ComboBox Events

      protected override void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         Log.Enter();

         // Combo box changes are passed entirely to the slider view, which decides the resulting
         // item and calls back into UpdateSelection.
         _sliderView.ComboBoxChanged(sender, e);
   
         Log.Exit();
      }
      #endregion ComboBox Events

      #region Public Properties

      public override BaseData QPBSelection
      {
         set
         {
            // A null value is ignored, keeping the current selection and slider position.
            if (value != null)
            {
               // The Id must be numeric text. For example, Id "3" puts the slider at 3.0 before
               // that item becomes the selection.
               double sliderValue = ToDouble(value.Id);

               _sliderView.SliderValue = sliderValue;

               UpdateSelection(value);
            }
         }
      }

      // FocusTarget
      public override FrameworkElement FocusTarget
      {
         get { return TDComboBox.ComboBoxCtrl; }
      }

      // AlternateTarget
      public override FrameworkElement AlternateFocusTarget
      {
         get { return constraintIcon; }
      }

      // PopupTarget
      public override FrameworkElement PopupTarget
      {
         get { return TonerDarknessLabel; }
      }

      // VisibilityTarget
      public override FrameworkElement VisibilityTarget
      {
         get { return TDComboBox.ComboBoxCtrl; }
      }
      #endregion Public Properties

      #region Slider View Mouse Enter/Leave Events

      protected void OnConstraintIconMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
      {
         // The popup side is worked out on each event: it goes left when PopupHelper reports that
         // a right-side popup cannot be shown.
         bool popupOnLeft = !PopupHelper.CanShowRightPopup(sender as UIElement);
         OnConstraintIconEnterLeave(sender,
            new ConstraintIconEventArgs(true /* show */, popupOnLeft));
      }

      protected void OnConstraintIconMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
      {
         bool popupOnLeft = !PopupHelper.CanShowRightPopup(sender as UIElement);
         OnConstraintIconEnterLeave(sender,
            new ConstraintIconEventArgs(false /* show */, popupOnLeft));
      }

      protected void OnConstraintIconKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
      {
         UIElement element = sender as UIElement;
         if (element != null && e != null &&
            e.Key == System.Windows.Input.Key.Space)
         {
            // Space is the only key handled. It passes null for show, unlike mouse enter (true)
            // and mouse leave or lost focus (false), and sets the cursor on the element first.
            bool popupOnLeft = !PopupHelper.CanShowRightPopup(element);
            PopupHelper.SetCursor(element);
            
            OnConstraintIconEnterLeave(sender,
               new ConstraintIconEventArgs(null /* show */, popupOnLeft));
         }
      }

      protected void OnConstraintIconLostFocus(object sender, System.Windows.RoutedEventArgs e)
      {
         bool popupOnLeft = !PopupHelper.CanShowRightPopup(sender as UIElement);
         OnConstraintIconEnterLeave(sender,
            new ConstraintIconEventArgs(false /* show */, popupOnLeft));
      }

      #endregion Slider View Mouse Enter/Leave Events

      /// <summary>
      /// Slider feature that allows a continuous value to be set
      /// </summary>
      internal class TonerDarknessSlider : SliderFeatureView<BaseData>
      {
         /// <summary>
         /// The outer view, whose Items, Selection and restriction state this slider copies and
         /// which receives the final selection.
         /// </summary>
         private TonerDarknessView _parent;

         private string _defaultValue = "1";

         // Schema that are unique to toner darkness
         public struct Ticket
         {
            /// <summary>
            /// CapOptionDisplayName is a format template: {0} takes an option name read from the
            /// ticket, giving the DisplayName query for that option.
            /// </summary>
            public const string SavedManualValue =
               "/%psf%PrintTicket/%psf%Feature[@name='%lps%JobTonerDarknessSavedManualValue']/%psf%Option/@name";
            public const string MonoDefaultValue =
               "/%psf%PrintTicket/%psf%Feature[@name='%lps%JobMonoTonerDarknessDefault']/%psf%Option/@name";
            public const string ColorDefaultValue =
               "/%psf%PrintTicket/%psf%Feature[@name='%lps%JobColorTonerDarknessDefault']/%psf%Option/@name";
            public const string CapOptionDisplayName =
               "/%psf%PrintCapabilities/%psf%Feature[@name='%lps%JobTonerDarknessValue']/%psf%Option[@name='{0}']/%psf%Property[@name='%psk%DisplayName']/%psf%Value";
         }

         /// <summary>
         /// Keeps a reference to the outer view and subscribes to its notifications; the end labels
         /// come from localized strings.
         /// </summary>
         internal TonerDarknessSlider(TonerDarknessView parent)
         {
            _parent = parent;

            _parent.PropertyChanged += new PropertyChangedEventHandler(TonerDarknessSlider_PropertyChanged);

            SliderLeftDisplayName = ResourceSystem.GetString("TonerDarknessLightLabel");
            SliderRightDisplayName = ResourceSystem.GetString("TonerDarknessDarkLabel");
         }

         public override string DefaultValue
         {
            get
            {
               return _defaultValue;
            }
            set
            {
               if (!string.IsNullOrEmpty(value))
               {
                  _defaultValue = value;
               }
            }
         }

         protected override FrameworkElement GetVisibilityTarget()
         {
            return _parent.TDSlider;
         }

         #region Event Methods

         void TonerDarknessSlider_PropertyChanged(object sender, PropertyChangedEventArgs e)
         {
            Log.Enter("PropertyName={0}", new object[] { e.PropertyName });

            // Only these three property names are handled; any other notification is ignored.
            switch (e.PropertyName)
            {
               case "Items":
                  {
                     // The slider uses the same Items collection as the outer view.
                     Items = _parent.Items;
                     break;
                  }

               case "Selection":
                  {
                     // When the printer-setting item is chosen, the slider is hidden and keeps its
                     // previous selection. Any other item shows the slider and becomes its
                     // selection.
                     if (!_parent.Selection.Id.Equals(UsePrinterId))
                     {
                        IsFeatureVisible = true;
                        Selection = _parent.Selection;

                        Log.Msg(LogLevel.Optional, "Updated Current Slider Selection to {0}", new object[] { Selection.Id });
                     }
                     else
                     {
                        IsFeatureVisible = false;
                     }
                     break;
                  }

               case "IsFeatureRestricted":
                  {
                     IsFeatureRestricted = _parent.IsFeatureRestricted;
                     break;
                  }
            }

            Log.Exit();
         }

         internal void ComboBoxChanged(object sender, RoutedEventArgs e)
         {
            Log.Enter();
            // If the sender is not a ComboBox, nothing changes and UpdateSelection is not called.
            ComboBox comboBox = sender as ComboBox;

            if (comboBox != null)
            {
               // Gives null when there is no printer-setting item, and throws if more than one
               // item has that Id.
               BaseData userDefaultItem =
                  Items.SingleOrDefault(x => x.Id.Equals(UsePrinterId));

               // Anything other than the printer-setting item counts as manual mode.
               if (!comboBox.SelectedValue.Equals(userDefaultItem))
               {
                  // When the fact-default flag is set, the default is reloaded from the ticket's
                  // colour or mono default option name.
                  if (PrintSchemaCore.IsFactDefault)
                  {
                     // Get default value from ticket or cap
                     string ticketXPath = string.Empty;

                     // When IsColor returns null, neither branch runs, so the template below gets
                     // an empty option name.
                     bool? isColor = Tortadex.Common.Properties.PropertyBag.IsColor();

                     if (isColor == true)
                     {
                        ticketXPath = PrintSchemaCore.GetTicketData(Ticket.ColorDefaultValue);
                     }
                     else if (isColor == false)
                     {
                        ticketXPath = PrintSchemaCore.GetTicketData(Ticket.MonoDefaultValue);
                     }

                     // With an option name of 5, this asks for the DisplayName of
                     // Option[@name='5'].
                     string capOptionPath = string.Format(Ticket.CapOptionDisplayName, ticketXPath);

                     // Get default value from the default option's DisplayName value
                     DefaultValue = PrintSchemaCore.GetSingleCapability(capOptionPath);
                  }

                  // Falls back to the default when there is no selection, the slider is 0 or
                  // below, or the fact-default flag is set. For example, slider 0 with default "1"
                  // maps 1.0 to an item. The flag is then cleared so later changes use the slider
                  // value.
                  if (Selection == null || SliderValue <= 0 || PrintSchemaCore.IsFactDefault)
                  {
                     Log.Msg(LogLevel.Optional, "TonerDarknessSlider : Null selection or invalid slider value");

                     // Map ticket value to corresponding item and set as selection
                     Selection = MapSliderValueToItem(Convert.ToDouble(DefaultValue));
                     PrintSchemaCore.IsFactDefault = false;
                  }
                  else
                  {
                     // Map slider value to corresponding ticket item and set as selection
                     Selection = MapSliderValueToItem(SliderValue);
                  }
               }
               else
               {
                  // In printer-setting mode, the slider's selection becomes that item, even though
                  // the slider stays hidden.
                  Selection = userDefaultItem;
               }

               // Pushes the chosen item to the outer view, which stores it and raises its
               // selection event.
               _parent.UpdateSelection(Selection);
            }

            Log.Exit();
         }
      }
      #endregion Event Methods

      /// <summary>
      /// The combo box half. It builds its own list of at most two items rather than showing the
      /// outer view's Items.
      /// </summary>
      internal class TonerDarknessCombobox : SelectionFeatureView<BaseData>
      {
         private TonerDarknessView _parent;

         internal TonerDarknessCombobox(TonerDarknessView parent)
         {
            _parent = parent;

            _parent.PropertyChanged += new PropertyChangedEventHandler(TonerDarknessCombobox_PropertyChanged);
         }

         private void TonerDarknessCombobox_PropertyChanged(object sender, PropertyChangedEventArgs e)
         {
            switch (e.PropertyName)
            {
               case "Selection":
                  {
                     Log.Msg(LogLevel.Optional, "PropertyName={0}", new object[] { e.PropertyName });

                     BaseData usePrinterSettingItem = null;

                     // Always set up "Printer Setting" item as the first item in collection,
                     // regardless the initial selection in slider or combobox view.
                     usePrinterSettingItem =
                       _parent.Items.SingleOrDefault(x => x.Id.Equals(UsePrinterId));

                     // The list is built only once, on the first Selection notification, so later
                     // changes to the outer Items do not change it. With a printer-setting item
                     // the list is [printer setting, Manual]; without one it is [Manual].
                     if (Items == null)
                     {
                        string manualDisplayName = ResourceSystem.GetString("ManualLabel");
                        BaseData manualItem = new BaseData(ManualId, manualDisplayName);
                        if (usePrinterSettingItem != null)
                        {
                           Items = new ReadOnlyCollection<BaseData>(new List<BaseData> { usePrinterSettingItem, manualItem });
                        }
                        else
                        {
                           Items = new ReadOnlyCollection<BaseData>(new List<BaseData> { manualItem });
                        }
                     }

                     // Manual mode - Update selection from base class view, else,
                     // update selection from derived class view
                     if (_parent.Selection.Id.Equals(UsePrinterId))
                     {
                        // Any other outer selection, including numeric slider items, maps to the
                        // manual item below. Single finds it because exactly one Manual item was
                        // added.
                        Selection = usePrinterSettingItem;
                     }
                     else
                     {
                        // Update selection from derived class view
                        Selection = Items.Single(x => x.Id.Equals(ManualId));
                     }

                     break;
                  }

               case "IsFeatureRestricted":
                  {
                     IsFeatureRestricted = _parent.IsFeatureRestricted;
                     break;
                  }

               case "FeatureDisplayName":
                  {
                     // The combo box caption follows the outer view's display name.
                     FeatureDisplayName = _parent.FeatureDisplayName;
                     break;
                  }
            }
         }
      }
   }
}
