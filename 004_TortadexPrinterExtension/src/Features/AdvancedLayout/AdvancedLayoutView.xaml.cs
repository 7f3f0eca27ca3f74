using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.Common.Features.AdvancedLayout;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Diag = System.Diagnostics;

namespace Tortadex.PrinterExtension.Features.AdvancedLayout
{
    [FeatureStackIdAttribute(FeatureStackId.AdvancedLayout, FeatureStackLevel.Item)]
    public partial class AdvancedLayoutView : ConstrainableView
    {
        public AdvancedLayoutView()
        {
            InitializeComponent();
            
            this.DataContext = this;

            // create list of items
            Items = new List<IAdvancedLayoutItem>();
            Items.Add(new NormalLayoutOption());
            AddSubFeature(FeatureStackId.BookletEnabled);
            AddSubFeature(FeatureStackId.PosterEnabled);
            if (Items.Count == 1 ) // if only contains Normal layout option
            {
                // this shouldn't ever happen as this class doesn't show-up if doesn't contain subfeatures
                throw new NotSupportedException(); 
            }

            // in case there is more than one selected -> deselect the extra ones.
            List<IAdvancedLayoutItem> itemsSelected = Items.FindAll(delegate(IAdvancedLayoutItem value) { return value.IsSelected; });
            if (itemsSelected.Count > 1)
            {
                for (int i = 1; i < itemsSelected.Count; i++)
                {
                    itemsSelected[i].IsSelected = false;
                }
            }
            // with no booklet or poster chosen the normal layout is the chosen one
            SelectItem(Selection);
            UpdateHelpIds();
        }

        /// <summary>
        /// This will add a new sub feature of advanced layout given it's id.
        /// </summary>
        /// <param name="id"></param>
        private void AddSubFeature(FeatureStackId id)
        {
            try
            {
                //make the feature
                IAdvancedLayoutItem ialo = FeatureStackFactory.Make(id) as IAdvancedLayoutItem;

                //check if not null
                if (ialo != null)
                {
                    // Subscribe to the feature changes
                    ialo.PropertyChanged += new PropertyChangedEventHandler(ItemPropertyChanged);

                    // Add it to the items collection
                    Items.Add(ialo);
                }
                else
                {
                    Log.Msg(LogLevel.WARNING, "{0}'s view is not an IAdvancedLayoutItem", id);
                }
            }
            catch (Exception e)
            {
                Log.Exception(LogLevel.WARNING, e, "id={0}: ", id);
            }
        }

        /// <summary>
        /// Refreshs the boolean that enables/disables
        /// the UI controls.
        /// </summary>
        /// <param name="sender">The feature who fired the event</param>
        /// <param name="e">The event arguments</param>
        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsSelected":
                    IAdvancedLayoutItem ialo = (IAdvancedLayoutItem) sender;

                    // we assume that there is always a selected item
                    if (ialo.IsSelected)
                    {
                        Selection = ialo;
                    }
                    else 
                    {
                        Selection = Items[0];
                    }
                    break;
                case "WarningHelpIds":
                case "RestrictedHelpIds": // can be warning or restricted
                    UpdateHelpIds();
                    break;
            }
        }

        /// <summary>
        /// Updates the notification manager with
        /// the current constraints, this will show a constraint notification
        /// even when the item is already selected.
        /// </summary>
        private void UpdateHelpIds()
        {
            HelpIdsEventArgs h = new HelpIdsEventArgs();

            //Add Warning First
            foreach(long id in Selection.WarningHelpIds)
            {
                h.Increment(ConstraintHelpType.WARNING, id);
            }

            //Also add the restrictions
            foreach (IAdvancedLayoutItem ialo in Items)
            {
                //restrictions can exist even for the current one selected , because the warning is bigger priority!
                foreach (long id in ialo.RestrictedHelpIds)
                {
                    h.Increment(ConstraintHelpType.RESTRICTION, id);
                }
            }

            HelpIds = h;
        }

        protected override IEnumerable<long> GetWarningConstraint()
        {
            return Selection.WarningHelpIds;
        }

        protected void OnConstraintIconMouseEnter(object sender, MouseEventArgs e)
        {
            OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(true));
        }

        protected void OnConstraintIconMouseLeave(object sender, MouseEventArgs e)
        {
            OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(false));
        }

        protected void OnConstraintIconKeyDown(object sender, KeyEventArgs e)
        {
            if (e != null && e.Key == Key.Space)
            {
                OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(null));
            }
        }

        protected void OnConstraintIconLostFocus(object sender, RoutedEventArgs e)
        {
            OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(false));
        }

        /// <summary>
        /// Sets the property of the item to <code>IsSelected = true</code> also
        /// <code>p.IsSelected = false</code> for all others.
        /// </summary>
        /// <param name="itemToSelect"></param>
        private void SelectItem(IAdvancedLayoutItem itemToSelect)
        {
            foreach (IAdvancedLayoutItem p in Items)
            {
                if (p != itemToSelect && p.IsSelected)
                {
                    p.IsSelected = false;
                }
            }

            // always set a selected to true
            // even if it was already selected (or the other 
            // propertys would be false
            itemToSelect.IsSelected = true;
        }

#region properties

        /// <summary>
        /// Gets the selected item, in the case that there isn't anyone selected,
        /// returns the normal layout;
        /// Sets the selected item.
        /// </summary>
        public IAdvancedLayoutItem Selection
        {
            get
            {
                //by default sets normal layout
                IAdvancedLayoutItem selection = Items[0];

                foreach (IAdvancedLayoutItem p in Items)
                {
                     if (p.IsSelected)
                     {
                         selection = p;
                         break;
                     }
                }
                return selection;

            }
            set
            {
                SelectItem(value);

                UpdateHelpIds();

                NotifyPropertyChanged("Selection"); 
                                                        
            }
        }

        /// <summary>
        /// Gets the collection of items.
        /// </summary>
        public List<IAdvancedLayoutItem> Items { get; private set; }

        /// <summary>
        /// Gets the name of the feature
        /// </summary>
        public string FeatureDisplayName
        {
            get { return ResourceSystem.GetString("AdvancedLayoutLabel"); }
        }

#endregion
    }
}
