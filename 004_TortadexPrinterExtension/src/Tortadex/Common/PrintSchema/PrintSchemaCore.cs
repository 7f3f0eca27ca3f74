/*
 * Holds the print ticket and the print capabilities of the current job or queue, got from the
 * printer extension context, and is the only place that reads or writes them.
 * Names are written in token form: "%psf%" stands for the Print Schema framework namespace, "%psk%"
 * for the Print Schema keywords and "%lps%" for the driver's own namespace (the one namespace the
 * documents declare besides the schema and XML ones). A token XPath such as
 * "/%psf%PrintTicket/%psf%Feature[@name='%lps%JobTonerDarknessValue']/%psf%Option/@name" is
 * resolved against the prefixes the document itself uses, and option names read back are given in
 * token form again ("%lps%Level3").
 * On OK the ticket is written back to the context; when the preferences are opened from the shell
 * the Configuration Utility's settings (the queue property "Configuration.xml", written by part
 * 001) are applied to the ticket first.
 */
namespace Tortadex.Common.PrintSchema
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Text.RegularExpressions;
    using System.Xml;
    using Tortadex.Common.COMAdapter;
    using Tortadex.Common.Constraints;
    using Tortadex.Common.Diagnostics;
    using Tortadex.Common.Properties;

    /// <summary>
    /// One option of a feature as the capabilities describe it.
    /// </summary>
    public class SchemaOption
    {
        public SchemaOption()
        {
            HelpIds = new List<long>();
            ScoredValues = new Dictionary<string, string>();
        }

        /// <summary>Option name in token form, or for an unnamed option its scored values ("%psk%PagesPerSheet=2").</summary>
        public string Id { get; set; }

        public string DisplayName { get; set; }

        /// <summary>The constrained attribute in token form ("%psk%PrintTicketSettings", ...), or null.</summary>
        public string Constrained { get; set; }

        /// <summary>The constraint help ids the driver gives for this option (%lps%ConstraintHelpId).</summary>
        public List<long> HelpIds { get; private set; }

        /// <summary>Scored property values by token name.</summary>
        public Dictionary<string, string> ScoredValues { get; private set; }
    }

    /// <summary>
    /// A parameter (ParameterDef) of the capabilities.
    /// </summary>
    public class SchemaParameter
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        /// <summary>Local name of the XML schema data type: "integer", "decimal" or "string".</summary>
        public string DataType { get; set; }

        public string DefaultValue { get; set; }

        public int? MinValue { get; set; }

        public int? MaxValue { get; set; }

        public int? MinLength { get; set; }

        public int? MaxLength { get; set; }
    }

    public static class PrintSchemaCore
    {
        #region Constants
        public const string PsfNamespace = "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework";
        public const string PskNamespace = "http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords";
        public const string XsiNamespace = "http://www.w3.org/2001/XMLSchema-instance";
        public const string XsdNamespace = "http://www.w3.org/2001/XMLSchema";

        public const string PsfToken = "%psf%";
        public const string PskToken = "%psk%";
        public const string LpsToken = "%lps%";

        /// <summary>The queue property in which the Configuration Utility stores its settings.</summary>
        public const string ConfigurationPropertyName = "Configuration.xml";
        public const string ConfigTypeSave = "Save";
        public const string ConfigTypeLocked = "Locked";
        public const string ConfigTypeDefault = "Default";

        /// <summary>Option property that carries a constraint help id.</summary>
        public const string ConstraintHelpIdProperty = "%lps%ConstraintHelpId";
        /// <summary>Feature property that carries an information help id.</summary>
        public const string InfoHelpIdProperty = "%lps%InfoHelpId";

        private const string DisplayNameProperty = "%psk%DisplayName";
        #endregion

        #region Fields
        private static readonly object _lock = new object();
        private static XmlDocument _ticket;
        private static XmlDocument _capabilities;
        private static Dictionary<string, Tuple<string, string>> _dicConfigUtil;
        #endregion

        /// <summary>
        /// Raised after the capabilities were read again (the ticket changed, or LoadCapabilities).
        /// </summary>
        public static event EventHandler CapabilitiesChanged;

        #region Properties
        /// <summary>
        /// True when the preferences were opened from the shell (the printers folder) rather than
        /// from an application's print dialog.
        /// </summary>
        public static bool IsExplorer
        {
            get
            {
                string source = GetSourceApplication(Context);
                return !string.IsNullOrEmpty(source) &&
                       source.IndexOf("explorer", StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }

        /// <summary>
        /// Set once the Configuration Utility's settings have been applied to the shell's ticket.
        /// </summary>
        public static bool IsExplorerTicketChanged { get; set; }

        /// <summary>
        /// Set when the factory defaults were restored; features that keep a remembered value
        /// (toner darkness) take the driver's default instead.
        /// </summary>
        public static bool IsFactDefault { get; set; }

        /// <summary>
        /// True for the fax driver (its driver name names fax).
        /// </summary>
        public static bool IsFaxDriver
        {
            get
            {
                string driverName = PropertyBag.GetDriverName();
                return !string.IsNullOrEmpty(driverName) &&
                       driverName.IndexOf("fax", StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }

        /// <summary>
        /// The Configuration Utility's settings for this queue: feature, parameter or property name
        /// (as the utility writes it, e.g. "psk:PageOrientation") to (value, "Save"|"Locked"|"Default").
        /// </summary>
        public static Dictionary<string, Tuple<string, string>> DicConfigUtil
        {
            get
            {
                lock (_lock)
                {
                    if (_dicConfigUtil == null)
                    {
                        string text = null;
                        try
                        {
                            IPrinterExtensionContext context = Context;
                            if (context != null && context.Queue != null)
                            {
                                text = context.Queue.GetProperties().GetString(ConfigurationPropertyName);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Msg(LogLevel.Verbose, "No Configuration Utility settings: {0}", ex.Message);
                        }
                        _dicConfigUtil = ParseConfiguration(text);
                    }
                    return _dicConfigUtil;
                }
            }
        }

        private static IPrinterExtensionContext Context
        {
            get
            {
                try
                {
                    return AppSpecificFactory.Make<IPrinterExtensionContext>();
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        #endregion

        #region Load and save
        /// <summary>
        /// Reads the capabilities for the current ticket (reading the ticket first if it was not
        /// read yet) and drops the constraint state built from the old capabilities.
        /// </summary>
        public static void LoadCapabilities()
        {
            Log.Enter();
            lock (_lock)
            {
                IPrinterExtensionContext context = Context;
                if (context != null && context.Ticket != null)
                {
                    if (_ticket == null)
                    {
                        _ticket = LoadXml(context.Ticket.Xml);
                    }
                    _capabilities = LoadXml(context.Ticket.GetCapabilitiesXml());
                }
            }
            ConstraintFactory.Clear();
            RaiseCapabilitiesChanged();
            Log.Exit();
        }

        /// <summary>
        /// Writes the in-memory ticket to the context. The print system keeps it when the request
        /// completes.
        /// </summary>
        public static void SavePrintTicket()
        {
            Log.Enter();
            lock (_lock)
            {
                IPrinterExtensionContext context = Context;
                if (_ticket != null && context != null && context.Ticket != null)
                {
                    context.Ticket.Xml = _ticket.OuterXml;
                }
            }
            Log.Exit();
        }

        /// <summary>
        /// Applies the Configuration Utility's settings and writes the ticket to the context. With
        /// applyConfigUtility (preferences opened from the shell) the locked and the default settings
        /// are applied; on OK (false) only the locked ones, so that they hold whatever was chosen.
        /// </summary>
        public static void ChangePreferenceProcess(bool applyConfigUtility)
        {
            Log.Enter("applyConfigUtility={0}", applyConfigUtility);
            lock (_lock)
            {
                EnsureLoaded();
                if (_ticket != null)
                {
                    // Default first, so that a locked value of the same feature wins.
                    if (applyConfigUtility)
                    {
                        ApplyConfigUtility(ConfigTypeDefault);
                    }
                    ApplyConfigUtility(ConfigTypeLocked);
                }
            }
            SavePrintTicket();
            Log.Exit();
        }

        /// <summary>
        /// The whole current ticket (for presets).
        /// </summary>
        public static string GetPrintTicketXml()
        {
            lock (_lock)
            {
                EnsureLoaded();
                return _ticket != null ? _ticket.OuterXml : string.Empty;
            }
        }

        /// <summary>
        /// Replaces the current ticket (a preset), writes it to the context and reads the
        /// capabilities for it; the feature models then show its values. False when the text is
        /// not a print ticket.
        /// </summary>
        public static bool SetPrintTicketXml(string xml)
        {
            Log.Enter();
            XmlDocument doc;
            try
            {
                doc = LoadXml(xml);
            }
            catch (XmlException ex)
            {
                Log.Exception(LogLevel.Warning, ex, "Not a print ticket");
                return false;
            }
            if (doc == null || doc.DocumentElement == null ||
                doc.DocumentElement.LocalName != "PrintTicket" || doc.DocumentElement.NamespaceURI != PsfNamespace)
            {
                return false;
            }
            lock (_lock)
            {
                _ticket = doc;
            }
            SavePrintTicket();
            LoadCapabilities();
            Log.Exit();
            return true;
        }

        /// <summary>
        /// The ticket changed in memory: writes it to the context and reads the capabilities for it,
        /// so that the constraints follow the new settings.
        /// </summary>
        public static void UpdateCapabilities()
        {
            SavePrintTicket();
            LoadCapabilities();
        }

        /// <summary>
        /// Forgets the ticket, capabilities and settings read so far (a new context).
        /// </summary>
        public static void Reset()
        {
            lock (_lock)
            {
                _ticket = null;
                _capabilities = null;
                _dicConfigUtil = null;
                IsExplorerTicketChanged = false;
                IsFactDefault = false;
            }
            ConstraintFactory.Clear();
        }

        private static void EnsureLoaded()
        {
            if (_ticket == null || _capabilities == null)
            {
                IPrinterExtensionContext context = Context;
                if (context != null && context.Ticket != null)
                {
                    if (_ticket == null)
                    {
                        _ticket = LoadXml(context.Ticket.Xml);
                    }
                    if (_capabilities == null)
                    {
                        _capabilities = LoadXml(context.Ticket.GetCapabilitiesXml());
                    }
                }
            }
        }

        private static XmlDocument LoadXml(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }
            var doc = new XmlDocument();
            doc.PreserveWhitespace = false;
            doc.LoadXml(xml);
            return doc;
        }

        private static void RaiseCapabilitiesChanged()
        {
            EventHandler handler = CapabilitiesChanged;
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }

        private static string GetSourceApplication(IPrinterExtensionContext context)
        {
            var args = context as IPrinterExtensionEventArgs;
            try
            {
                return args == null ? null : args.SourceApplication;
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Warning, ex, "No source application");
                return null;
            }
        }
        #endregion

        #region XPath access
        /// <summary>
        /// The value the token XPath selects in the ticket: an option name in token form, or a text.
        /// Empty when nothing is selected.
        /// </summary>
        public static string GetTicketData(string xpathKey)
        {
            lock (_lock)
            {
                EnsureLoaded();
                return SelectValue(_ticket, xpathKey);
            }
        }

        /// <summary>
        /// The value the token XPath selects in the capabilities. Empty when nothing is selected.
        /// </summary>
        public static string GetSingleCapability(string capabilityOptionPath)
        {
            lock (_lock)
            {
                EnsureLoaded();
                return SelectValue(_capabilities, capabilityOptionPath);
            }
        }

        private static string SelectValue(XmlDocument doc, string xpath)
        {
            if (doc == null || string.IsNullOrEmpty(xpath))
            {
                return string.Empty;
            }
            XmlNode node;
            try
            {
                node = doc.SelectSingleNode(ResolveXPath(xpath, doc), CreateNamespaceManager(doc));
            }
            catch (System.Xml.XPath.XPathException ex)
            {
                Log.Exception(LogLevel.Warning, ex, "Bad XPath {0}", xpath);
                return string.Empty;
            }
            if (node == null)
            {
                return string.Empty;
            }
            var attribute = node as XmlAttribute;
            if (attribute != null)
            {
                return Tokenize(attribute.Value, attribute.OwnerElement);
            }
            var element = node as XmlElement;
            if (element != null && IsQNameValue(element))
            {
                return Tokenize(element.InnerText.Trim(), element);
            }
            return node.InnerText.Trim();
        }

        /// <summary>
        /// Puts the document's own prefixes in place of the tokens: outside quotes the fixed
        /// prefixes of the namespace manager, inside quotes (attribute values) the prefix the
        /// document declares.
        /// </summary>
        private static string ResolveXPath(string xpath, XmlDocument doc)
        {
            var result = new System.Text.StringBuilder();
            char quote = '\0';
            int i = 0;
            while (i < xpath.Length)
            {
                char c = xpath[i];
                if (quote == '\0' && (c == '\'' || c == '"'))
                {
                    quote = c;
                }
                else if (c == quote)
                {
                    quote = '\0';
                }

                string token = StartsWithToken(xpath, i);
                if (token != null)
                {
                    if (quote == '\0')
                    {
                        result.Append(token == PsfToken ? "psf:" : token == PskToken ? "psk:" : "lps:");
                    }
                    else
                    {
                        string prefix = doc.DocumentElement.GetPrefixOfNamespace(NamespaceOfToken(token, doc));
                        result.Append(string.IsNullOrEmpty(prefix) ? token : prefix + ":");
                    }
                    i += token.Length;
                    continue;
                }
                result.Append(c);
                i++;
            }
            return result.ToString();
        }

        private static string StartsWithToken(string text, int index)
        {
            foreach (string token in new[] { PsfToken, PskToken, LpsToken })
            {
                if (string.CompareOrdinal(text, index, token, 0, token.Length) == 0)
                {
                    return token;
                }
            }
            return null;
        }

        private static XmlNamespaceManager CreateNamespaceManager(XmlDocument doc)
        {
            var nsm = new XmlNamespaceManager(doc.NameTable);
            nsm.AddNamespace("psf", PsfNamespace);
            nsm.AddNamespace("psk", PskNamespace);
            nsm.AddNamespace("xsi", XsiNamespace);
            nsm.AddNamespace("xsd", XsdNamespace);
            nsm.AddNamespace("lps", VendorNamespace(doc) ?? "urn:no-vendor-namespace");
            return nsm;
        }
        #endregion

        #region Names
        /// <summary>
        /// The driver's own namespace: the one the document declares besides the schema and XML
        /// namespaces (taken from the other document when this one declares none).
        /// </summary>
        private static string VendorNamespace(XmlDocument doc)
        {
            string ns = DeclaredVendorNamespace(doc);
            if (ns == null)
            {
                ns = DeclaredVendorNamespace(doc == _ticket ? _capabilities : _ticket);
            }
            return ns;
        }

        private static string DeclaredVendorNamespace(XmlDocument doc)
        {
            if (doc == null || doc.DocumentElement == null)
            {
                return null;
            }
            foreach (XmlAttribute attribute in doc.DocumentElement.Attributes)
            {
                if (attribute.Prefix == "xmlns" &&
                    !attribute.Value.StartsWith("http://schemas.microsoft.com/windows/", StringComparison.Ordinal) &&
                    !attribute.Value.StartsWith("http://www.w3.org/", StringComparison.Ordinal))
                {
                    return attribute.Value;
                }
            }
            return null;
        }

        private static string NamespaceOfToken(string token, XmlDocument doc)
        {
            if (token == PsfToken)
            {
                return PsfNamespace;
            }
            if (token == PskToken)
            {
                return PskNamespace;
            }
            return VendorNamespace(doc) ?? "urn:no-vendor-namespace";
        }

        /// <summary>
        /// "psk:Portrait" as found under scope becomes "%psk%Portrait"; names of other namespaces
        /// stay as they are.
        /// </summary>
        public static string Tokenize(string qname, XmlNode scope)
        {
            if (string.IsNullOrEmpty(qname) || scope == null)
            {
                return qname;
            }
            int colon = qname.IndexOf(':');
            if (colon <= 0)
            {
                return qname;
            }
            string ns = scope.GetNamespaceOfPrefix(qname.Substring(0, colon));
            string local = qname.Substring(colon + 1);
            if (ns == PsfNamespace)
            {
                return PsfToken + local;
            }
            if (ns == PskNamespace)
            {
                return PskToken + local;
            }
            if (!string.IsNullOrEmpty(ns) && ns == VendorNamespace(scope.OwnerDocument ?? (XmlDocument)scope))
            {
                return LpsToken + local;
            }
            return qname;
        }

        /// <summary>
        /// A name as the Configuration Utility writes it ("psk:PageOrientation", "ns0000:HoldKey")
        /// in token form: the psf and psk prefixes keep their meaning, any other prefix is the driver's.
        /// </summary>
        public static string TokenizeConfigName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            name = Regex.Replace(name.Trim(), "^(Color|Mono)Quality_", string.Empty);
            int colon = name.IndexOf(':');
            if (colon <= 0)
            {
                return name;
            }
            string prefix = name.Substring(0, colon);
            string local = name.Substring(colon + 1);
            if (prefix == "psf")
            {
                return PsfToken + local;
            }
            if (prefix == "psk")
            {
                return PskToken + local;
            }
            return LpsToken + local;
        }

        /// <summary>
        /// A token name as a qualified name of the document, declaring the namespace on the root
        /// element when the document has no prefix for it yet.
        /// </summary>
        private static string ToQName(string token, XmlDocument doc)
        {
            string tokenKind = StartsWithToken(token, 0);
            if (tokenKind == null)
            {
                return token;
            }
            string ns = NamespaceOfToken(tokenKind, doc);
            string preferred = tokenKind == PsfToken ? "psf" : tokenKind == PskToken ? "psk" : "ns0000";
            return EnsurePrefix(doc, ns, preferred) + ":" + token.Substring(tokenKind.Length);
        }

        private static string EnsurePrefix(XmlDocument doc, string ns, string preferred)
        {
            XmlElement root = doc.DocumentElement;
            string prefix = root.GetPrefixOfNamespace(ns);
            if (!string.IsNullOrEmpty(prefix))
            {
                return prefix;
            }
            prefix = preferred;
            int n = 0;
            while (!string.IsNullOrEmpty(root.GetNamespaceOfPrefix(prefix)))
            {
                prefix = preferred + (++n).ToString(CultureInfo.InvariantCulture);
            }
            root.SetAttribute("xmlns:" + prefix, ns);
            return prefix;
        }

        /// <summary>
        /// A qualified name read under scope (in another document) as a qualified name of doc.
        /// </summary>
        private static string MapQName(string qname, XmlNode scope, XmlDocument doc)
        {
            int colon = qname.IndexOf(':');
            if (colon <= 0)
            {
                return qname;
            }
            string prefix = qname.Substring(0, colon);
            string ns = scope.GetNamespaceOfPrefix(prefix);
            if (string.IsNullOrEmpty(ns))
            {
                return qname;
            }
            return EnsurePrefix(doc, ns, prefix) + ":" + qname.Substring(colon + 1);
        }

        private static bool IsQNameValue(XmlElement valueElement)
        {
            string type = valueElement.GetAttribute("type", XsiNamespace);
            if (string.IsNullOrEmpty(type))
            {
                return false;
            }
            int colon = type.IndexOf(':');
            return colon > 0 &&
                   type.Substring(colon + 1) == "QName" &&
                   valueElement.GetNamespaceOfPrefix(type.Substring(0, colon)) == XsdNamespace;
        }
        #endregion

        #region Features and options
        /// <summary>
        /// Whether the capabilities have the feature (a path of token names, nested features
        /// separated by '/').
        /// </summary>
        public static bool HasFeature(string featurePath)
        {
            lock (_lock)
            {
                EnsureLoaded();
                return FindFeature(_capabilities, featurePath) != null;
            }
        }

        /// <summary>
        /// Whether the capabilities define the parameter.
        /// </summary>
        public static bool HasParameter(string name)
        {
            lock (_lock)
            {
                EnsureLoaded();
                return FindNamedChild(_capabilities == null ? null : _capabilities.DocumentElement, "ParameterDef", name) != null;
            }
        }

        /// <summary>
        /// The feature's or parameter's display name in the capabilities, or null.
        /// </summary>
        public static string GetDisplayName(string name)
        {
            lock (_lock)
            {
                EnsureLoaded();
                XmlElement element = FindFeature(_capabilities, name) ??
                    FindNamedChild(_capabilities == null ? null : _capabilities.DocumentElement, "ParameterDef", name);
                return element == null ? null : GetPropertyValue(element, DisplayNameProperty);
            }
        }

        /// <summary>
        /// The information help ids the driver gives for the feature.
        /// </summary>
        public static IList<long> GetInfoHelpIds(string featurePath)
        {
            lock (_lock)
            {
                EnsureLoaded();
                XmlElement feature = FindFeature(_capabilities, featurePath);
                return feature == null ? new List<long>() : GetHelpIds(feature, InfoHelpIdProperty);
            }
        }

        /// <summary>
        /// The options of a feature as the capabilities list them.
        /// </summary>
        public static IList<SchemaOption> GetOptions(string featurePath)
        {
            lock (_lock)
            {
                EnsureLoaded();
                var options = new List<SchemaOption>();
                XmlElement feature = FindFeature(_capabilities, featurePath);
                if (feature == null)
                {
                    return options;
                }
                foreach (XmlElement option in ChildElements(feature, "Option"))
                {
                    var schemaOption = new SchemaOption();
                    schemaOption.Id = OptionId(option);
                    foreach (XmlElement scored in ChildElements(option, "ScoredProperty"))
                    {
                        XmlElement value = ChildElements(scored, "Value").FirstOrDefault();
                        if (value != null)
                        {
                            schemaOption.ScoredValues[Tokenize(scored.GetAttribute("name"), scored)] =
                                IsQNameValue(value) ? Tokenize(value.InnerText.Trim(), value) : value.InnerText.Trim();
                        }
                    }
                    schemaOption.DisplayName = GetPropertyValue(option, DisplayNameProperty) ?? LocalName(schemaOption.Id);
                    string constrained = option.GetAttribute("constrained");
                    schemaOption.Constrained = string.IsNullOrEmpty(constrained) ? null : Tokenize(constrained, option);
                    schemaOption.HelpIds.AddRange(GetHelpIds(option, ConstraintHelpIdProperty));
                    options.Add(schemaOption);
                }
                return options;
            }
        }

        /// <summary>
        /// The id of the option the ticket holds for the feature, or null.
        /// </summary>
        public static string GetSelectedOption(string featurePath)
        {
            lock (_lock)
            {
                EnsureLoaded();
                XmlElement feature = FindFeature(_ticket, featurePath);
                XmlElement option = feature == null ? null : ChildElements(feature, "Option").FirstOrDefault();
                return option == null ? null : OptionId(option);
            }
        }

        /// <summary>
        /// Puts the capabilities' option into the ticket (scored properties included, display
        /// properties left out). True when the ticket changed.
        /// </summary>
        public static bool SetOption(string featurePath, string optionId)
        {
            Log.Enter("feature={0} option={1}", featurePath, optionId);
            lock (_lock)
            {
                EnsureLoaded();
                XmlElement capsFeature = FindFeature(_capabilities, featurePath);
                XmlElement capsOption = capsFeature == null ? null :
                    ChildElements(capsFeature, "Option").FirstOrDefault(o => OptionId(o) == optionId);
                if (capsOption == null || _ticket == null)
                {
                    Log.Msg(LogLevel.Warning, "No option {0} of {1} in the capabilities", optionId, featurePath);
                    return false;
                }

                XmlElement ticketFeature = EnsureTicketFeature(featurePath);
                XmlElement current = ChildElements(ticketFeature, "Option").FirstOrDefault();
                if (current != null && OptionId(current) == optionId)
                {
                    return false;
                }

                XmlElement newOption = CreatePsfElement("Option");
                if (capsOption.HasAttribute("name"))
                {
                    newOption.SetAttribute("name", MapQName(capsOption.GetAttribute("name"), capsOption, _ticket));
                }
                foreach (XmlElement scored in ChildElements(capsOption, "ScoredProperty"))
                {
                    newOption.AppendChild(CopyScoredProperty(scored));
                }

                if (current != null)
                {
                    ticketFeature.ReplaceChild(newOption, current);
                }
                else
                {
                    ticketFeature.PrependChild(newOption);
                }
            }
            Log.Exit();
            return true;
        }

        private static XmlElement EnsureTicketFeature(string featurePath)
        {
            XmlElement parent = _ticket.DocumentElement;
            foreach (string name in featurePath.Split('/'))
            {
                XmlElement feature = FindNamedChild(parent, "Feature", name);
                if (feature == null)
                {
                    feature = CreatePsfElement("Feature");
                    feature.SetAttribute("name", ToQName(name, _ticket));
                    parent.AppendChild(feature);
                }
                parent = feature;
            }
            return parent;
        }

        private static XmlElement CopyScoredProperty(XmlElement scored)
        {
            XmlElement copy = CreatePsfElement("ScoredProperty");
            copy.SetAttribute("name", MapQName(scored.GetAttribute("name"), scored, _ticket));
            foreach (XmlElement child in scored.ChildNodes.OfType<XmlElement>().Where(e => e.NamespaceURI == PsfNamespace))
            {
                if (child.LocalName == "Value")
                {
                    XmlElement value = CreatePsfElement("Value");
                    string type = child.GetAttribute("type", XsiNamespace);
                    if (!string.IsNullOrEmpty(type))
                    {
                        XmlAttribute typeAttribute = _ticket.CreateAttribute(EnsurePrefix(_ticket, XsiNamespace, "xsi"), "type", XsiNamespace);
                        typeAttribute.Value = MapQName(type, child, _ticket);
                        value.Attributes.Append(typeAttribute);
                    }
                    value.InnerText = IsQNameValue(child) ? MapQName(child.InnerText.Trim(), child, _ticket) : child.InnerText;
                    copy.AppendChild(value);
                }
                else if (child.LocalName == "ParameterRef")
                {
                    XmlElement reference = CreatePsfElement("ParameterRef");
                    string name = Tokenize(child.GetAttribute("name"), child);
                    reference.SetAttribute("name", MapQName(child.GetAttribute("name"), child, _ticket));
                    copy.AppendChild(reference);
                    if (GetParameterValue(name) == null)
                    {
                        SchemaParameter definition = ReadParameterDef(name);
                        if (definition != null && definition.DefaultValue != null)
                        {
                            WriteParameter(name, definition.DefaultValue, definition.DataType);
                        }
                    }
                }
                else if (child.LocalName == "ScoredProperty")
                {
                    copy.AppendChild(CopyScoredProperty(child));
                }
            }
            return copy;
        }

        private static XmlElement CreatePsfElement(string localName)
        {
            return _ticket.CreateElement(EnsurePrefix(_ticket, PsfNamespace, "psf"), localName, PsfNamespace);
        }

        private static XmlElement FindFeature(XmlDocument doc, string featurePath)
        {
            if (doc == null || doc.DocumentElement == null || string.IsNullOrEmpty(featurePath))
            {
                return null;
            }
            XmlElement parent = doc.DocumentElement;
            foreach (string name in featurePath.Split('/'))
            {
                parent = FindNamedChild(parent, "Feature", name);
                if (parent == null)
                {
                    return null;
                }
            }
            return parent;
        }

        private static XmlElement FindNamedChild(XmlElement parent, string localName, string tokenName)
        {
            if (parent == null)
            {
                return null;
            }
            return ChildElements(parent, localName).FirstOrDefault(e => Tokenize(e.GetAttribute("name"), e) == tokenName);
        }

        private static IEnumerable<XmlElement> ChildElements(XmlElement parent, string localName)
        {
            return parent.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == localName && e.NamespaceURI == PsfNamespace);
        }

        /// <summary>
        /// The option's name in token form; an unnamed option is known by its scored values.
        /// </summary>
        private static string OptionId(XmlElement option)
        {
            if (option.HasAttribute("name"))
            {
                return Tokenize(option.GetAttribute("name"), option);
            }
            var parts = new List<string>();
            foreach (XmlElement scored in ChildElements(option, "ScoredProperty"))
            {
                XmlElement value = ChildElements(scored, "Value").FirstOrDefault();
                if (value != null)
                {
                    parts.Add(Tokenize(scored.GetAttribute("name"), scored) + "=" +
                              (IsQNameValue(value) ? Tokenize(value.InnerText.Trim(), value) : value.InnerText.Trim()));
                }
            }
            return string.Join("&", parts);
        }

        private static string LocalName(string tokenName)
        {
            if (tokenName == null)
            {
                return string.Empty;
            }
            string token = StartsWithToken(tokenName, 0);
            return token == null ? tokenName : tokenName.Substring(token.Length);
        }

        private static string GetPropertyValue(XmlElement element, string propertyToken)
        {
            XmlElement property = FindNamedChild(element, "Property", propertyToken);
            XmlElement value = property == null ? null : ChildElements(property, "Value").FirstOrDefault();
            return value == null ? null : value.InnerText.Trim();
        }

        private static List<long> GetHelpIds(XmlElement element, string propertyToken)
        {
            var ids = new List<long>();
            foreach (XmlElement property in ChildElements(element, "Property").Where(p => Tokenize(p.GetAttribute("name"), p) == propertyToken))
            {
                foreach (XmlElement value in ChildElements(property, "Value"))
                {
                    long id;
                    if (long.TryParse(value.InnerText.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                    {
                        ids.Add(id);
                    }
                }
            }
            return ids;
        }
        #endregion

        #region Parameters
        /// <summary>
        /// The capabilities' definition of a parameter, or null.
        /// </summary>
        public static SchemaParameter GetParameterDef(string name)
        {
            lock (_lock)
            {
                EnsureLoaded();
                return ReadParameterDef(name);
            }
        }

        /// <summary>
        /// The parameter's value in the ticket, or null when the ticket does not set it.
        /// </summary>
        public static string GetParameter(string name)
        {
            lock (_lock)
            {
                EnsureLoaded();
                return GetParameterValue(name);
            }
        }

        /// <summary>
        /// Sets the parameter's value in the ticket. True when the ticket changed.
        /// </summary>
        public static bool SetParameter(string name, string value)
        {
            Log.Enter("parameter={0}", name);
            lock (_lock)
            {
                EnsureLoaded();
                if (_ticket == null)
                {
                    return false;
                }
                SchemaParameter definition = ReadParameterDef(name);
                return WriteParameter(name, value ?? string.Empty, definition != null ? definition.DataType : null);
            }
        }

        /// <summary>
        /// Whether the ticket uses the parameter: a parameter that options of the capabilities
        /// refer to (e.g. a PIN that only a hold option asks for) is used while a chosen option of
        /// the ticket refers to it; a parameter no option refers to (copies) is always used.
        /// </summary>
        public static bool IsParameterInUse(string name)
        {
            lock (_lock)
            {
                EnsureLoaded();
                if (_capabilities == null || !HasParameterRef(_capabilities, name))
                {
                    return true;
                }
                return _ticket != null && HasParameterRef(_ticket, name);
            }
        }

        private static bool HasParameterRef(XmlDocument doc, string name)
        {
            return doc.GetElementsByTagName("ParameterRef", PsfNamespace).OfType<XmlElement>()
                      .Any(r => Tokenize(r.GetAttribute("name"), r) == name);
        }

        private static SchemaParameter ReadParameterDef(string name)
        {
            XmlElement definition = FindNamedChild(_capabilities == null ? null : _capabilities.DocumentElement, "ParameterDef", name);
            if (definition == null)
            {
                return null;
            }
            string dataType = GetPropertyValue(definition, "%psf%DataType");
            return new SchemaParameter
            {
                Name = name,
                DisplayName = GetPropertyValue(definition, DisplayNameProperty),
                DataType = dataType == null ? "string" : dataType.Substring(dataType.IndexOf(':') + 1),
                DefaultValue = GetPropertyValue(definition, "%psf%DefaultValue"),
                MinValue = ParseInt(GetPropertyValue(definition, "%psf%MinValue")),
                MaxValue = ParseInt(GetPropertyValue(definition, "%psf%MaxValue")),
                MinLength = ParseInt(GetPropertyValue(definition, "%psf%MinLength")),
                MaxLength = ParseInt(GetPropertyValue(definition, "%psf%MaxLength")),
            };
        }

        private static int? ParseInt(string text)
        {
            int value;
            if (text != null && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return null;
        }

        private static string GetParameterValue(string name)
        {
            XmlElement init = FindNamedChild(_ticket == null ? null : _ticket.DocumentElement, "ParameterInit", name);
            XmlElement value = init == null ? null : ChildElements(init, "Value").FirstOrDefault();
            return value == null ? null : value.InnerText;
        }

        private static bool WriteParameter(string name, string value, string dataType)
        {
            XmlElement root = _ticket.DocumentElement;
            XmlElement init = FindNamedChild(root, "ParameterInit", name);
            if (init == null)
            {
                init = CreatePsfElement("ParameterInit");
                init.SetAttribute("name", ToQName(name, _ticket));
                root.AppendChild(init);
            }
            XmlElement valueElement = ChildElements(init, "Value").FirstOrDefault();
            if (valueElement == null)
            {
                valueElement = CreatePsfElement("Value");
                XmlAttribute typeAttribute = _ticket.CreateAttribute(EnsurePrefix(_ticket, XsiNamespace, "xsi"), "type", XsiNamespace);
                typeAttribute.Value = EnsurePrefix(_ticket, XsdNamespace, "xsd") + ":" + (dataType ?? "string");
                valueElement.Attributes.Append(typeAttribute);
                init.AppendChild(valueElement);
            }
            else if (valueElement.InnerText == value)
            {
                return false;
            }
            valueElement.InnerText = value;
            return true;
        }
        #endregion

        #region Configuration Utility
        /// <summary>
        /// Reads the Configuration Utility's "Configuration.xml" text: the sections Save, Locked and
        /// Default, each a print ticket fragment without quotes around attribute values
        /// (&lt;psf:Feature name=psk:PageOrientation&gt;&lt;psf:Option name=psk:Landscape /&gt;...),
        /// plus &lt;Properties name=Config:... value=... /&gt; entries. A name set in several
        /// sections keeps the Locked value, then the Default one.
        /// </summary>
        public static Dictionary<string, Tuple<string, string>> ParseConfiguration(string text)
        {
            var settings = new Dictionary<string, Tuple<string, string>>();
            if (string.IsNullOrWhiteSpace(text))
            {
                return settings;
            }
            text = text.Replace("\"", string.Empty);
            foreach (string type in new[] { ConfigTypeSave, ConfigTypeDefault, ConfigTypeLocked })
            {
                Match section = Regex.Match(text, "<" + type + ">(.*?)</" + type + ">", RegexOptions.Singleline);
                if (section.Success)
                {
                    ParseSection(section.Groups[1].Value, type, settings);
                }
            }
            return settings;
        }

        private static void ParseSection(string section, string type, Dictionary<string, Tuple<string, string>> settings)
        {
            var features = new Stack<string>();
            var featureHasOption = new Stack<bool>();
            string valueOwner = null;
            foreach (Match tag in Regex.Matches(section, @"<(/?)([A-Za-z0-9_]+:)?([A-Za-z]+)([^>]*?)(/?)>([^<]*)"))
            {
                bool closing = tag.Groups[1].Value == "/";
                bool selfClosing = tag.Groups[5].Value == "/";
                string element = tag.Groups[3].Value;
                string attributes = tag.Groups[4].Value;
                string following = tag.Groups[6].Value;
                string name = ReadConfigAttribute(attributes, "name");

                switch (element)
                {
                    case "Feature":
                        if (closing)
                        {
                            if (features.Count > 0)
                            {
                                features.Pop();
                                featureHasOption.Pop();
                            }
                        }
                        else if (!selfClosing && name != null)
                        {
                            features.Push(name);
                            featureHasOption.Push(false);
                        }
                        break;
                    case "Option":
                        if (!closing && name != null && features.Count > 0 && !featureHasOption.Peek())
                        {
                            settings[features.Peek()] = Tuple.Create(name, type);
                            featureHasOption.Pop();
                            featureHasOption.Push(true);
                        }
                        break;
                    case "ParameterInit":
                        valueOwner = closing ? null : name;
                        break;
                    case "Value":
                        if (!closing && valueOwner != null)
                        {
                            settings[valueOwner] = Tuple.Create(WebUtility.HtmlDecode(following.Trim()), type);
                        }
                        break;
                    case "Properties":
                        if (!closing && name != null)
                        {
                            settings[name] = Tuple.Create(ReadConfigAttribute(attributes, "value") ?? string.Empty, type);
                        }
                        break;
                }
            }
        }

        private static string ReadConfigAttribute(string attributes, string attributeName)
        {
            // The last attribute (value=) runs to the end of the tag and may hold blanks.
            Match match = Regex.Match(attributes, @"(?:^|\s)" + attributeName + @"=(" + (attributeName == "value" ? @".*?)\s*$" : @"\S+)"));
            return match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value) : null;
        }

        /// <summary>
        /// Whether the Configuration Utility locked the feature or parameter (token name).
        /// </summary>
        public static bool IsLockedByConfigUtil(string tokenName)
        {
            return DicConfigUtil.Any(entry => entry.Value.Item2 == ConfigTypeLocked && TokenizeConfigName(entry.Key) == tokenName);
        }

        private static void ApplyConfigUtility(string type)
        {
            foreach (KeyValuePair<string, Tuple<string, string>> entry in DicConfigUtil.Where(e => e.Value.Item2 == type).ToList())
            {
                if (entry.Key.StartsWith("Config:", StringComparison.Ordinal))
                {
                    // driver properties: the utility writes them to the queue itself
                    continue;
                }
                string name = TokenizeConfigName(entry.Key);
                string value = entry.Value.Item1;
                bool applied;
                SchemaParameter definition = ReadParameterDef(name);
                if (definition != null || GetParameterValue(name) != null)
                {
                    applied = WriteParameter(name, value, definition != null ? definition.DataType : null);
                }
                else
                {
                    applied = ApplyConfigOption(name, TokenizeConfigName(value));
                }
                Log.Msg(LogLevel.Debug, "Configuration Utility {0}: {1} = {2} applied={3}", type, entry.Key, value, applied);
            }
        }

        private static bool ApplyConfigOption(string name, string value)
        {
            if (_capabilities == null)
            {
                return false;
            }
            string featurePath = FindFeaturePath(_capabilities.DocumentElement, name, null);
            if (featurePath != null)
            {
                return SetOptionUnlocked(featurePath, value);
            }

            // A scored property (e.g. N-up's pages per sheet): the option that scores this value.
            foreach (XmlElement scored in _capabilities.DocumentElement.GetElementsByTagName("ScoredProperty", PsfNamespace).OfType<XmlElement>().ToList())
            {
                if (Tokenize(scored.GetAttribute("name"), scored) != name)
                {
                    continue;
                }
                XmlElement valueElement = ChildElements(scored, "Value").FirstOrDefault();
                var option = scored.ParentNode as XmlElement;
                if (valueElement != null && option != null && option.LocalName == "Option" &&
                    (valueElement.InnerText.Trim() == value || Tokenize(valueElement.InnerText.Trim(), valueElement) == value))
                {
                    string path = FeaturePathOf(option.ParentNode as XmlElement);
                    return path != null && SetOptionUnlocked(path, OptionId(option));
                }
            }
            return false;
        }

        private static bool SetOptionUnlocked(string featurePath, string optionId)
        {
            // _lock is held by the caller; Monitor locks are re-entrant.
            return SetOption(featurePath, optionId);
        }

        private static string FindFeaturePath(XmlElement parent, string name, string prefix)
        {
            foreach (XmlElement feature in ChildElements(parent, "Feature"))
            {
                string token = Tokenize(feature.GetAttribute("name"), feature);
                string path = prefix == null ? token : prefix + "/" + token;
                if (token == name)
                {
                    return path;
                }
                string nested = FindFeaturePath(feature, name, path);
                if (nested != null)
                {
                    return nested;
                }
            }
            return null;
        }

        private static string FeaturePathOf(XmlElement feature)
        {
            var names = new List<string>();
            while (feature != null && feature.LocalName == "Feature")
            {
                names.Insert(0, Tokenize(feature.GetAttribute("name"), feature));
                feature = feature.ParentNode as XmlElement;
            }
            return names.Count == 0 ? null : string.Join("/", names);
        }
        #endregion
    }
}
