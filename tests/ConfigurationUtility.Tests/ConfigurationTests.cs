/*
 * Tests the configuration model layer. Feature schemas and models are built for each control type
 * in the option xml. The models edit SchemaCore's shared dictionary of current settings, which
 * maps a feature to its (option, control) pair. MenuHandler saves that dictionary to an .xdc file
 * and loads it back. Utility.ValidateDictionaryWithOptionXMLData filters its entries. The
 * fax-number models check their combined length. SchemaCore's state outlives a test, so every test
 * starts from an emptied dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ConfigurationUtility.Framework;
using ConfigurationUtility.Framework.Model;
using ConfigurationUtility.Framework.Schema;
using ConfigurationUtility.MenuHandlerSystem;
using ConfigurationUtility.SchemaCoreData;
using ConfigurationUtility.Utils;
using ConfigurationUtility.XmlData;
using Xunit;

namespace ConfigurationUtility.Tests
{
    public class ConfigurationTests : IDisposable
    {
        public ConfigurationTests()
        {
            // xUnit builds a new instance for every test, so this reset runs before each one and
            // keeps settings left by one test out of the next.
            SchemaCore.UpdateConfigurations(new Dictionary<string, Tuple<string, string>>());
        }

        public void Dispose()
        {
            // Runs after every test, including failed ones.
            TestHost.CloseEditors();
        }

        /// <summary>
        /// Item1 is the option and Item2 the control (Save, Locked or Default), as SchemaCore
        /// stores them.
        /// </summary>
        private static Tuple<string, string> T(string option, string control)
        {
            return new Tuple<string, string>(option, control);
        }

        // The main window builds one editor per feature of the option xml (LoadControls); this is the part
        // before the WPF view: the schema and model of each control type.
        [Fact]
        public void Every_feature_of_the_option_xml_gets_a_valid_model()
        {
            XmlNodeList features = OptionXMLData.GetXml().SelectNodes("/Collections/Collection/Features/Feature");
            // The list must be exactly these five types. A new control type added to the option
            // xml fails here instead of silently taking the switch's default branch.
            Assert.Equal(new[] { "ComboBox", "EditableComboBox", "Slider", "SpinEdit", "TextBox" },
                features.Cast<XmlNode>().Select(f => f["ControlType"].InnerText).Distinct().OrderBy(x => x));

            foreach (XmlNode feature in features)
            {
                var name = new BaseData(feature.Attributes["name"].Value, feature.Attributes["displayid"].Value);
                string defaultValue = feature["DefaultValue"] == null ? null : feature["DefaultValue"].InnerText;
                // The limit comes from the maxlength attribute of TextLength. It is 0 when the
                // feature has no TextLength element.
                int max = feature["TextLength"] == null ? 0 : Convert.ToInt32(feature["TextLength"].Attributes["maxlength"].Value);
                BaseModel model;
                switch (feature["ControlType"].InnerText)
                {
                    case "EditableComboBox":
                        var editable = new SelectionFeatureSchema(name);
                        editable.InitializeOptionSelection(defaultValue);
                        model = new EditableSelectionFeatureModel(editable);
                        break;
                    case "SpinEdit":
                        var spin = new SpinEditFeatureSchema(name);
                        spin.InitializeOptionSelection(defaultValue);
                        // Spin edits are given a range from 1 up to that limit. Text boxes below
                        // get a range from 0.
                        var spinModel = new SpinEditFeatureModel(spin, 1, max);
                        spinModel.SelectionOption = spin.GetSelection();
                        Assert.False(string.IsNullOrEmpty(spinModel.IncrementButtonHelpText));
                        model = spinModel;
                        break;
                    case "TextBox":
                        var text = new SelectionFeatureSchema(name);
                        text.InitializeOptionSelection(defaultValue);
                        var textModel = new EditableFeatureModel(text, 0, max);
                        textModel.IsFeatureChecked = true;
                        model = textModel;
                        break;
                    default:
                        // ComboBox and Slider features both end up here as plain selection models.
                        model = new SelectionFeatureModel(new SelectionFeatureSchema(name));
                        break;
                }
                Assert.True(model.IsValid, name.Id);
                Assert.True(feature["AutomationID"] != null && feature["OptionXPath"] != null, name.Id);
            }
        }

        [Fact]
        public void Editing_a_feature_updates_the_configuration_and_reset_restores_it()
        {
            var model = new SelectionFeatureModel(new SelectionFeatureSchema(new BaseData("psk:PageOrientation", "Orientation")));

            // Checking the feature writes its default option with the Save control into
            // SchemaCore, which here gives (psk:Portrait, Save).
            model.IsFeatureChecked = true;
            Assert.Equal(T("psk:Portrait", "Save"), SchemaCore.GetCurrentConfiguration("psk:PageOrientation"));

            model.SelectionOption = model.OptionItems.Single(o => o.Id == "psk:Landscape");
            model.SelectionControl = model.ControlItems.Single(c => c.Id == "Locked");
            Assert.Equal(T("psk:Landscape", "Locked"), SchemaCore.GetCurrentConfiguration("psk:PageOrientation"));
            Assert.False(SchemaCore.IsInitialDictionarySameAsCurrent());
            // The one key is the feature's print-ticket path with the feature name and
            // "/psf:Option/@name/" appended. Only the checked feature contributes a key.
            Assert.Equal("/psf:PrintTicket/psf:Feature/@name/psk:PageOrientation/psf:Option/@name/", SchemaCore.GetXpathAndCurrentOptionsDictionary().Keys.Single());

            // Reset drops the edited entry, so the current settings match the initial ones again.
            SchemaCore.Reset();
            Assert.Null(SchemaCore.GetCurrentConfiguration("psk:PageOrientation"));
            Assert.True(SchemaCore.IsInitialDictionarySameAsCurrent());
        }

        [Fact]
        public void A_saved_configuration_opens_again_with_the_same_settings()
        {
            // The user name holds '/', quotes and angle brackets to prove that escaping survives
            // the round trip. The Config: entry is written as a Properties element rather than as
            // part of a print ticket.
            var settings = new Dictionary<string, Tuple<string, string>>
            {
                ["psk:PageOrientation"] = T("psk:Landscape", "Locked"),
                ["psk:JobCopiesAllDocuments"] = T("3", "Save"),
                ["ns0000:JobAccountTrackingUserName"] = T("a/b \"c\" <d>", "Default"),
                ["Config:ColorPrinter"] = T("Installed", "Locked"),
            };
            // a save that cannot write the file leaves the changes unsaved
            SchemaCore.UpdateConfigurations(new Dictionary<string, Tuple<string, string>>());
            SchemaCore.UpdateConfiguration("psk:PageOrientation", T("psk:Landscape", "Locked"));
            // The random directory does not exist, so Save fails and returns false.
            Assert.False(MenuHandler.Save(Path.Combine(Path.GetTempPath(), "pdcu-" + Guid.NewGuid().ToString("N"), "missing.xdc")));
            Assert.False(SchemaCore.IsInitialDictionarySameAsCurrent());

            SchemaCore.UpdateConfigurations(settings);
            string file = Path.Combine(Path.GetTempPath(), "pdcu-" + Guid.NewGuid().ToString("N") + ".xdc");
            try
            {
                Assert.True(MenuHandler.Save(file));
                string text = File.ReadAllText(file);
                // The Locked section is written before the others.
                Assert.StartsWith("<Configure><Locked>", text);
                Assert.Contains("<Properties name=\"Config:ColorPrinter\" value=\"Installed\" />", text);

                SchemaCore.UpdateConfigurations(new Dictionary<string, Tuple<string, string>>());
                // Loading into an emptied dictionary proves the settings come from the file alone.
                MenuHandler.ApplySettingsToUI(file);

                // Both sides are sorted because dictionary enumeration order is not guaranteed.
                Assert.Equal(settings.OrderBy(x => x.Key), SchemaCore.GetCurrentConfigurations().OrderBy(x => x.Key));
                // Loaded settings become the new baseline, so nothing counts as changed right
                // after opening.
                Assert.True(SchemaCore.IsInitialDictionarySameAsCurrent());
            }
            finally
            {
                // File.Delete throws on a read-only file, so the attributes are cleared first in
                // case the save set any.
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }
        }

        [Theory]
        [InlineData("psk:JobCopiesAllDocuments", "5", "Save", true)]
        [InlineData("psk:JobCopiesAllDocuments", "0", "Save", false)]
        [InlineData("ns0000:HoldKey", "1234", "Save", true)]
        [InlineData("ns0000:HoldKey", "123", "Save", false)]
        [InlineData("ns0000:HoldKey", "12a4", "Save", false)]
        [InlineData("psk:PageOrientation", "psk:Landscape", "Default", true)]
        [InlineData("psk:PageOrientation", "psk:Upside", "Save", false)]
        [InlineData("psk:PageOrientation", "psk:Landscape", "Bogus", false)]
        [InlineData("ns0000:JobAccountTrackingUserName", "someone", "Save", true)]
        [InlineData("psk:NoSuchFeature", "psk:On", "Save", false)]
        public void Entries_are_kept_only_when_the_option_xml_allows_them(string feature, string option, string control, bool kept)
        {
            // The method may remove entries from the dictionary it is passed. The cases cover a
            // copy count of 0, PINs that are not exactly four digits, an option or control the xml
            // does not list, and an unknown feature.
            var entries = new Dictionary<string, Tuple<string, string>> { [feature] = T(option, control) };
            Utility.ValidateDictionaryWithOptionXMLData(ref entries);
            Assert.Equal(kept, entries.ContainsKey(feature));
        }

        [Fact]
        public void Fax_numbers_with_their_dialing_prefix_must_fit_the_fax_number_length()
        {
            // Ranges: copies 1 to 3, dialing prefix 0 to 10 characters, fax number 1 to 30
            // characters.
            var copies = new SpinEditFeatureModel(new SpinEditFeatureSchema(new BaseData("psk:JobCopiesAllDocuments", "Copies")), 1, 3);
            var prefix = new EditableFeatureModel(new SelectionFeatureSchema(new BaseData("ns0000:JobFaxDialingPrefixID", "Prefix")), 0, 10);
            var number = new EditableFeatureModel(new SelectionFeatureSchema(new BaseData("ns0000:JobFaxNumberID", "Number")), 1, 30);
            var errors = new List<string>();
            // Errors are reported by their resource key in e.Data, not by a formatted message.
            number.ShowError += (s, e) => errors.Add(e.Data);

            prefix.SelectionOption = new BaseData("999999", "999999");
            prefix.IsFeatureChecked = true;
            // Each value fits its own model's maximum (6 of 10 and 21 of 30 characters), so the
            // failures below come only from the combined prefix-and-number check.
            number.SelectionOption = new BaseData("1234567890;1234567890", "1234567890;1234567890");
            number.IsFeatureChecked = true;

            // both fax models check the combined length, whichever the window validates first
            Assert.False(prefix.Validate());
            Assert.False(number.Validate());
            Assert.Contains("FaxNumberTotalLengthError", errors);

            // corrected, every feature validates again, Copies (first tab) first
            prefix.SelectionOption = new BaseData("9", "9");
            Assert.True(copies.Validate());
            Assert.True(prefix.Validate());
            Assert.True(number.Validate());
        }
    }
}
