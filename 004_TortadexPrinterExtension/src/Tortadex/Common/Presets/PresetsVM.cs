using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;

using Tortadex.Common.Diagnostics;
using Tortadex.Common.Help;
using Tortadex.Common.Resources;
using Tortadex.Common.Utils;

namespace Tortadex.Common.Presets
{
    /// <summary>
    /// Preset View model
    /// </summary>
    public class PresetsVM : DependencyObject
    {
        private ReadOnlyCollection<PresetData> _presets;
    
        public PresetsVM()
        {
            // Init text label
            PresetsLoad  = ResourceSystem.GetString("PresetLoad");
            PresetsSave = ResourceSystem.GetString("PresetSave");
            PresetsManage = ResourceSystem.GetString("PresetManage");
            PresetsText = ResourceSystem.GetString("PresetsLabel");

            Items = RefreshPresetList();

            WeakStaticEvent.Subscribe(this, h => PresetManager.PresetsChanged += h, h => PresetManager.PresetsChanged -= h, (vm, s, e) => vm.PresetManager_PresetsChanged(s, e));
        }

        private void PresetManager_PresetsChanged(object sender, EventArgs e)
        {
            Items = RefreshPresetList();
        }

        #region Dependencies

        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register("Items", typeof(IReadOnlyCollection<PresetData>),
            typeof(PresetsVM), new PropertyMetadata());

        public static readonly DependencyProperty PresetsLoadProperty =
            DependencyProperty.Register("PresetsLoad", typeof(string), typeof(PresetsVM), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty PresetsSaveProperty =
            DependencyProperty.Register("PresetsSave", typeof(string), typeof(PresetsVM), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty PresetsManageProperty =
            DependencyProperty.Register("PresetsManage", typeof(string), typeof(PresetsVM), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty PresetsTextProperty =
                    DependencyProperty.Register("PresetsText", typeof(string), typeof(PresetsVM), new PropertyMetadata(string.Empty));
        #endregion

        public IReadOnlyCollection<PresetData> Items
        {
            get{ return (IReadOnlyCollection<PresetData>)GetValue(ItemsProperty); }
            set{ SetValue(ItemsProperty, value); }
        }

        public string PresetsLoad
        {
            get { return (string)GetValue(PresetsLoadProperty); }
            set{ SetValue(PresetsLoadProperty, value);}
        }

        public string PresetsSave
        {
            get { return (string)GetValue(PresetsSaveProperty); }
            set { SetValue(PresetsSaveProperty, value); }
        }

        public string PresetsManage
        {
            get { return (string)GetValue(PresetsManageProperty); }
            set { SetValue(PresetsManageProperty, value); }
        }

        public string PresetsText
        {
            get { return (string)GetValue(PresetsTextProperty); }
            set { SetValue(PresetsTextProperty, value); }
        }

        /// <summary>
        /// retrieve preset list for view
        /// </summary>
        /// <remarks>
        /// retrieve data model base on type and make it ready for view
        /// </remarks>
        /// <returns></returns>
        private ReadOnlyCollection<PresetData> RefreshPresetList()
        {
            _presets = PresetManager.GetPresets(true);
            if (_presets.Count == 0)
            {
                return _presets;
            }

            // empty tag
            PresetData dummy = null; 
            List<PresetData> list = new List<PresetData>();

            // retrieve factory preset list and add to list as-is
            list.AddRange(_presets.Where(x => x.Source.Equals(PresetType.PRESET_FACTORY)));

            // retrieve preset list from igDesign and add to list as-is
            list.AddRange(_presets.Where(x => x.Source.Equals(PresetType.PRESET_IGDESIGN)));

            // retrieve preset list from macro agent and then add to the main list, ...
            IEnumerable<PresetData> macro = _presets.Where(x => x.Source.Equals(PresetType.PRESET_MACRO));
            if (macro.Count() > 0)
            {
                list.Add(dummy); // ..., but need to add empty item to split off from other types ...
            }
            list.AddRange(macro);

            // retrieve user's preset list and then add to the main list, ...
            IEnumerable<PresetData> user = _presets.Where(x => x.Source.Equals(PresetType.PRESET_USER));
            if (user.Count() > 0)
            {
                list.Add(dummy); // ..., but need to add empty item to split off from other types ...
            }
            list.AddRange(user);

            // Finally, made these selection to readonly list for item source.
            return new ReadOnlyCollection<PresetData>(list);
        }
    }
}
