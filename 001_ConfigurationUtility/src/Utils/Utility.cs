/*
 * Moves printer settings between three forms: a dictionary from feature name to (option value,
 * config type), Windows print-ticket XML, and a text layout with Save, Locked and Default
 * sections. NewConvertPTToDictionary reads a print ticket into the dictionary, and the Merge
 * methods combine it with stored configurations. ValidateDictionaryWithOptionXMLData filters
 * entries against the option XML from OptionXMLData. ConvertXpathToPrintTicket builds the text
 * form through the recursive GenerateNodeFromXPath, sharing the static _doc, _mngr and _xml
 * fields, so one conversion must finish before the next one starts. ConvertPrintTicketToDictionary
 * and GetConfigurations read that text back by string search, and the visibility maps link WPF
 * elements to features and groups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Xml;
using ConfigurationUtility.LoggingSystem;
using ConfigurationUtility.PrinterHandlerSystem;
using ConfigurationUtility.Resource;
using ConfigurationUtility.SchemaCoreData;
using ConfigurationUtility.XmlData;

namespace ConfigurationUtility.Utils
{
  /// <summary>
  /// Stateless helpers apart from the static fields below; every public member is static and is
  /// called directly on the class.
  /// </summary>
  public class Utility
  {
    /* XML Parsing Strings for PrintTicket */

    static string _xml = "";

    /// <summary>
    /// Working document that ConvertXpathToPrintTicket replaces at the start of each call; every
    /// GenerateNodeFromXPath call in that run adds to the same tree, so nodes from earlier
    /// dictionary entries stay in it.
    /// </summary>
    private static XmlDocument _doc;
    /// <summary>
    /// Prefix resolver for _doc, rebuilt together with it; GenerateNodeFromXPath needs it to
    /// resolve psf: steps when looking for nodes that already exist.
    /// </summary>
    private static XmlNamespaceManager _mngr;

    /*
     * Current Configurations can be Locked, Saved if Changed and Default
     */

    // Strings
    private static Dictionary<string, string> _xmlSpecialCharMap =
    new Dictionary<string, string>()
    {
      {"\"", "&#34;"},
      {"/", "&#47;"},
      {@"\", "&#92;"}
    };

    /// <summary>
    /// Applied before the &amp;amp; step in DecodeSpecialXMLChar, so text escaped twice is
    /// unescaped only one level for &lt; and &gt;.
    /// </summary>
    private static Dictionary<string, string> _xmlSpecialCharDecodeMap =
      new Dictionary<string, string>()
      {
        { "&lt;" , "<" },
        { "&gt;" , ">" }
      };


    /// <summary>
    /// Inverse of _xmlSpecialCharMap, so a new encoding entry gets its decoding automatically; the
    /// entity strings must stay unique or ToDictionary throws when the type initializes.
    /// </summary>
    private static Dictionary<string, string> _xmlSpecialCharReverseMap =
      _xmlSpecialCharMap.ToDictionary(kp => kp.Value, kp => kp.Key);

    // Constants
    private const string _psfNS = "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework";
    /// <summary>
    /// Qualified names used two ways: as XPath steps resolved through a namespace manager, and as
    /// the name argument of XmlNode indexers such as nNode[OPTION], which match the element's
    /// prefixed Name.
    /// </summary>
    private const string FEATURE = "psf:Feature";
    private const string OPTION = "psf:Option";
    private const string SCOREDPROPERTY = "psf:ScoredProperty";
    private const string PARAMETERINIT = "psf:ParameterInit";
    private const string VALUE = "psf:Value";
    private const string ATTRIBUTE_NAME = "name";

    /// <summary>
    /// Values stored in Item2 of every configuration tuple; ConvertXpathToPrintTicket writes only
    /// entries with one of these three types, and the element names in its output reuse the same
    /// words.
    /// </summary>
    public const string CONFIGTYPE_SAVE = "Save";
    public const string CONFIGTYPE_LOCKED = "Locked";
    public const string CONFIGTYPE_DEFAULT = "Default";



    // Dictionaries to store feature's discription and its visibility true/false
    // and FeatureName along with its Child Control with Visibiltiy
    // (both are created on first use, so the print ticket part of this class runs without the WPF assemblies)
    public static Dictionary<Tuple<string, string>, Tuple<string, FrameworkElement>> DicFeatureVisibility
    {
      // Key is a (first, second) string pair; UpdateDictionary matches its Item1 against a group
      // key's Item2 and passes its Item2 to SchemaCore for deletion.
      get { return _dicFeatureVisibility ?? (_dicFeatureVisibility = new Dictionary<Tuple<string, string>, Tuple<string, FrameworkElement>>()); }
    }
    private static Dictionary<Tuple<string, string>, Tuple<string, FrameworkElement>> _dicFeatureVisibility;

    // Dictionaries to store Group's discription and its visibility true/false
    public static Dictionary<Tuple<string, string>, FrameworkElement> DicGroupVisibility
    {
      // ChangedGroupVisibility matches Item1 of these keys against a feature name, and
      // HasFeatureVisibility looks up full (feature, option) pairs here.
      get { return _dicGroupVisibility ?? (_dicGroupVisibility = new Dictionary<Tuple<string, string>, FrameworkElement>()); }
    }
    private static Dictionary<Tuple<string, string>, FrameworkElement> _dicGroupVisibility;
    
    /// <summary>
    /// Creates a new XmlNamespaceManager instance that can be used for various XML
    /// queries on provided XmlDocument instance, and very important, with
    /// the namespaces defined suited for print schema xml file
    /// </summary>
    /// 
    /// <param name="doc">
    /// The XmlDocument instance to be queried with the created XmlNamespaceManager
    /// Null is returned if provided parameter is null
    /// </param>
    /// 
    /// <returns>
    /// A newly created XmlNamespaceManager instance with several namespaces added,
    /// or null if doc is null
    /// </returns>
    public static XmlNamespaceManager GetXMLManager(XmlDocument doc)
    {
      Log.Enter("", "GetXMLManager", Log.CurrentFile(), Log.CurrentLine());
      XmlNamespaceManager mngr = null;

      if (doc != null)
      {
        // The manager shares the document's NameTable, and its prefixes are fixed, so XPath passed
        // with it must use exactly these prefixes (psf, psk, pskv11, ns0000, xsd, xsi).
        mngr = new XmlNamespaceManager(doc.NameTable);

        // Add several namespaces into the manager which are commonly used
        // into print ticket xml file
        mngr.AddNamespace("psf", _psfNS);
        mngr.AddNamespace("psk", "http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords");
        mngr.AddNamespace("pskv11", "http://schemas.microsoft.com/windows/2013/05/printing/printschemakeywordsv11");
        mngr.AddNamespace("ns0000", "http://schemas.brivotix.com/windows/2007/01/printing/printschemakeywords");
        mngr.AddNamespace("xsd", "http://www.w3.org/2001/XMLSchema");
        mngr.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");
      }
      Log.Exit("", "GetXMLManager", Log.CurrentFile(), Log.CurrentLine());
      return mngr;
    }

    /// <summary>
    /// Remove inverted comma from XML node
    /// </summary>
    public static string RemoveInvertedCommaFromXML(string xml)
    {
      // Drops every double quote, including the quotes around attribute values, so `<psf:Feature
      // name="psk:X">` becomes `<psf:Feature name=psk:X>`; GetConfigurations depends on this,
      // because it takes a name as all text up to the next '>'.
      if (xml.Contains(@""""))
      {
        xml = xml.Replace(@"""", "");
      }
      return xml;
    }

    /// <summary>
    /// Validation data in dictionary with xml
    /// here <string> part if the first part of dictionary which represnets Feature
    /// and tuple <string, string> first part represnet the Option and second part represens the Control
    /// </summary>
    public static Dictionary<string, Tuple<string, string>> ValidateDictionaryWithOptionXMLData(
      ref Dictionary<string, Tuple<string, string>> dic)
    {
      // Returns a copy of dic holding only entries whose option and control both pass the checks
      // against OptionXMLData, and also assigns that copy back through the ref parameter. The loop
      // reads the original and removes entries from the copy, so it never changes the dictionary
      // it is enumerating.
      Log.Enter("", "ValidateDictionaryWithOptionXMLData", Log.CurrentFile(), Log.CurrentLine());

      bool isOptionPossible = false;     // flag to enable if the specific field has option available
      bool isControlPossible = false;    // flag to enable if the specific field has control available

      // Creating an instance of dictionary to hold the incoming dictionary and copying the same so to update later
      var dicToReplaceWith = new Dictionary<string, Tuple<string, string>>(dic);
      // This document answers the option and control queries; the feature node lookup below calls
      // GetXml again.
      XmlDocument doc = OptionXMLData.GetXml();

      // Iterating one by one record from dictionary
      foreach (KeyValuePair<string, Tuple<string, string>> kvPair in dic)
      {
        Log.Msg(LogLevel.Verbose, "Feature:" + kvPair.Key, "ValidateDictionaryWithOptionXMLData", Log.CurrentFile(), Log.CurrentLine());
        string queryString = string.Empty;
        // Both flags restart as false for each entry, so an entry is kept only when this entry's
        // own checks set both of them.
        isOptionPossible = isControlPossible = false;

        try
        {
          XmlNodeList optionNodelist;
          string xpathQuery = string.Format("/Collections/Collection/Features/Feature[@name=\"{0}\"]", kvPair.Key);

          // Get feature node from the xml for desired feature on the fly
          XmlNode dNode = OptionXMLData.GetXml().SelectSingleNode(xpathQuery);

          // Get incoming option name's length from dictionary
          int iLength = kvPair.Value.Item1.Length;

          // Copies must parse as an unsigned number from 1 to 999: "1" and "999" pass, "0" and
          // "1000" leave the flag false, and "-1" or "abc" make uint.Parse throw, so the catch
          // removes the entry.
          if (kvPair.Key.Equals("psk:JobCopiesAllDocuments"))
          {
            uint iCount = uint.Parse(kvPair.Value.Item1);
            if (iCount > 0 && iCount <= 999)
            {
              Log.Msg(LogLevel.Info, "Valid Copies Option:" + iCount, "ValidateDictionaryWithOptionXMLData", Log.CurrentFile(), Log.CurrentLine());
              isOptionPossible = true;
            }
          }
          else if (dNode["TextLength"] != null)
          {
            // Text features are checked by length against maxlength; without that attribute the
            // option flag stays false and the entry is dropped below.
            if (dNode["TextLength"].Attributes["maxlength"] != null)
            {
              uint iMax = uint.Parse(dNode["TextLength"].Attributes["maxlength"].InnerText);

              // Check for holdkey length
              if (kvPair.Key.Equals("ns0000:HoldKey") && iLength == iMax)
              {
                uint iCount = uint.Parse(kvPair.Value.Item1);
                Log.Msg(LogLevel.Info, "Valid HoldKey Option:" + iLength, "ValidateDictionaryWithOptionXMLData", Log.CurrentFile(), Log.CurrentLine());
                isOptionPossible = true;
              }
              else if
                (
                  (kvPair.Key.Equals("ns0000:JobPrintAndHoldUserName") ||
                  kvPair.Key.Equals("ns0000:JobAccountTrackingUserName") ||
                  kvPair.Key.Equals("ns0000:JobAccountTrackingAccountID") ||
                  kvPair.Key.Equals("ns0000:JobFaxNumberID") ||
                  kvPair.Key.Equals("ns0000:JobFaxDialingPrefixID") ||
                  kvPair.Key.Equals("ns0000:JobFaxNameID") ||
                  kvPair.Key.Equals("ns0000:JobFaxCoverPageNameID") ||
                  kvPair.Key.Equals("ns0000:JobFaxCoverPageCommentID") ||
                  kvPair.Key.Equals("ns0000:JobFaxSenderNameID") ||
                  kvPair.Key.Equals("ns0000:JobFaxSenderCompanyID") ||
                  kvPair.Key.Equals("ns0000:JobFaxSenderAddress1ID") ||
                  kvPair.Key.Equals("ns0000:JobFaxSenderAddress2ID") ||
                  kvPair.Key.Equals("ns0000:JobFaxSenderFaxID") ||
                  kvPair.Key.Equals("ns0000:JobFaxSenderVoiceID") ||
                  kvPair.Key.Equals("ns0000:JobFaxSenderEmailID") ||
                  kvPair.Key.Equals("ns0000:JobFaxSenderImageID") ||
                  kvPair.Key.Equals("ns0000:JobAccountTrackingDepartmentID"))
                  && iLength <= iMax)
              {
                // Listed text fields only need length up to maxlength, so an empty string (length
                // 0) passes as well.
                Log.Msg(LogLevel.Info, "Valid HoldKey Option:" + iLength, "ValidateDictionaryWithOptionXMLData", Log.CurrentFile(), Log.CurrentLine());
                isOptionPossible = true;
              }
              else
              {
                // Text features not named above always land here and are removed, whatever their
                // length.
                Log.Msg(LogLevel.Verbose, "OutOfRange Option:" + iLength, "ValidateDictionaryWithOptionXMLData", Log.CurrentFile(), Log.CurrentLine());
              }
            }
          }
          else
          {
            // Get options from the xml for desired feature on the fly
            queryString = string.Format("/Collections/Collection/Features/Feature[@name=\"{0}\"]/Options/Option", kvPair.Key);
            // Options for list features come from the feature's Options/Option entries in the
            // option XML.
            optionNodelist = doc.SelectNodes(queryString);
            string queryXPath = string.Format("/Collections/Collection/Features/Feature[@name=\"{0}\"]/ValidateOption", kvPair.Key);
            XmlNode validateOption = doc.SelectSingleNode(queryXPath);
            // Validation is on when the ValidateOption node is missing or holds exactly "true"; in
            // that case the value must equal an Option text exactly, case included.
            if (validateOption == null || validateOption.InnerText == "true")
            {
              Log.Msg(LogLevel.Verbose, "Feature will be validated", "ValidateDictionaryWithOptionXMLData", Log.CurrentFile(), Log.CurrentLine());

              // Iterate Xml nodeslist to validate and match from dictionary values
              foreach (XmlNode node in optionNodelist)
              {
                if (kvPair.Value.Item1.Equals(node.InnerText))
                {
                  Log.Msg(LogLevel.Verbose, "Valid Option:" + kvPair.Value.Item1, "ValidateDictionaryWithOptionXMLData", Log.CurrentFile(), Log.CurrentLine());
                  isOptionPossible = true;
                  break;
                }
              }
            }
            else
            {
              Log.Msg(LogLevel.Verbose, "Feature will not be validated", "ValidateDictionaryWithOptionXMLData", Log.CurrentFile(), Log.CurrentLine());
              // With validation off, any option text is accepted, but the control must still match
              // below.
              isOptionPossible = true;
            }
          }

          // Get current control for desired feature from the xml on the fly
          queryString = string.Format("/Collections/Collection/Features/Feature[@name=\"{0}\"]/Controls/Control", kvPair.Key);
          // Every feature, copies included, needs a Controls/Control entry equal to Item2; with no
          // such entry isControlPossible stays false and the entry is removed.
          optionNodelist = doc.SelectNodes(queryString);

          // If control is found in xml for the current feature then proceed with xml vs dictionary validation
          foreach (XmlNode node in optionNodelist)
          {
            if (kvPair.Value.Item2.Equals(node.InnerText))
            {
              Log.Msg(LogLevel.Verbose, "Valid Control:" + kvPair.Value.Item2, "ValidateDictionaryWithOptionXMLData", Log.CurrentFile(), Log.CurrentLine());

              // Update the flag to valid control is found
              isControlPossible = true;
              break;
            }
          }

          if (!isControlPossible || !isOptionPossible)
          {
            Log.Msg(LogLevel.Info, "Option or Control invalid, removing Feature", "ValidateDictionaryWithOptionXMLData", Log.CurrentFile(), Log.CurrentLine());

            // Remove the unversed dictionary which doesn't have both a valid control and a valid option
            dicToReplaceWith.Remove(kvPair.Key);
          }
        }
        catch (Exception ex)
        {
          // Any failure drops the entry, for example a feature missing from the option XML (dNode
          // is null) or a number that will not parse.
          dicToReplaceWith.Remove(kvPair.Key);
          Log.Exception(LogLevel.Error, ex, "For feature" + kvPair.Key, "ValidateDictionaryWithOptionXMLData", Log.CurrentFile(), Log.CurrentLine());
        }
      }
      // The caller's reference is switched to the filtered copy; the dictionary passed in is left
      // unchanged.
      dic = dicToReplaceWith;

      Log.Exit("", "ValidateDictionaryWithOptionXMLData", Log.CurrentFile(), Log.CurrentLine());
      return dicToReplaceWith;
    }

    /// <summary>
    /// This function is merging the features present in the current
    /// printer PT with the already provided PT
    /// </summary>
    /// <param name="configdic"></param>
    /// <param name="pqName"></param>
    /// <returns></returns>
    public static Dictionary<string, Tuple<string, string>> MergeCurrentPTandConfig(ref Dictionary<string, Tuple<string, string>> configdic, string pqName)
    {
      // Starts from the printer's current print ticket and overlays configdic on it. Entries that
      // are not Save replace the printer value, while Save entries fill in only features the
      // ticket lacks. For example, if the printer has psk:Portrait and the config holds
      // (psk:Landscape, Save), Portrait stays; with (psk:Landscape, Locked), Landscape wins.
      Log.Enter("", "MergeCurrentPTandConfig", Log.CurrentFile(), Log.CurrentLine());

      // If opening the queue or reading its ticket throws, this copy is what the caller gets, so
      // the configuration comes back unchanged.
      Dictionary<string, Tuple<string, string>> mergedConfigs = new Dictionary<string, Tuple<string, string>>(configdic);

      try
      {
        bool bColor = false;
        string currentPT;
        // The ticket is read into a string inside the using blocks, so it stays usable after the
        // queue and server are disposed.
        using (LocalPrintServer printServer = new LocalPrintServer())
        using (PrintQueue currentPrintQueue = new PrintQueue(printServer, pqName))
        {
          // Check Color/MONO Printer
          bColor = PrinterHandler.IsColor(pqName);

          // Getting current print ticket
          using (StreamReader ptReader = new StreamReader(currentPrintQueue.CurrentJobSettings.CurrentPrintTicket.GetXmlStream()))
          {
            currentPT = ptReader.ReadToEnd();
          }
        }
        // The raw ticket goes through PrinterHandler.HandleColorMono before conversion, and the
        // dictionary is built from its result.
        var newPT = PrinterHandler.HandleColorMono(currentPT, pqName);
        mergedConfigs = NewConvertPTToDictionary(newPT, bColor);

        // merging the incoming configs with the current printer pt
        foreach (var configValue in configdic.Keys)
        {
          if (mergedConfigs.ContainsKey(configValue))
          {
            if (configdic[configValue].Item2 != CONFIGTYPE_SAVE)
            {
              mergedConfigs[configValue] = configdic[configValue];
            }
          }
          else
          {
            // Features the printer ticket does not have are added with the same option and type,
            // whatever that type is.
            mergedConfigs.Add(configValue, new Tuple<string, string>(configdic[configValue].Item1, configdic[configValue].Item2));
          }
        }
      }
      catch (Exception ex)
      {
        Log.Exception(LogLevel.Error, ex, ex.Message, "MergeCurrentPTandConfig", Log.CurrentFile(), Log.CurrentLine());
      }

      // The merged dictionary replaces the caller's reference, as in the other Merge method.
      configdic = mergedConfigs;

      Log.Exit("", "MergeCurrentPTandConfig", Log.CurrentFile(), Log.CurrentLine());

      return mergedConfigs;
    }

    public static Dictionary<string, Tuple<string, string>> MergeCurrentPropertiesConfig(ref Dictionary<string, Tuple<string, string>> configdic, Dictionary<string, string> DicPrinterPropeConfigs)
    {
      // Adds printer property values as Save entries. Existing Save entries are overwritten, while
      // Locked and Default entries keep their values. For example, an incoming value 5 replaces
      // ("3", Save) but leaves ("3", Locked) as it is.
      Log.Enter(string.Empty, "MergeCurrentPropertiesConfig", Log.CurrentFile(), Log.CurrentLine());

      // Copy of the input, so the caller's original dictionary is never changed even if the loop
      // throws part way.
      Dictionary<string, Tuple<string, string>> mergedConfigs = new Dictionary<string, Tuple<string, string>>(configdic);

      try
      {
        foreach (KeyValuePair<string, string> keyValuePair in DicPrinterPropeConfigs)
        {
          if (!mergedConfigs.ContainsKey(keyValuePair.Key))
          {
            mergedConfigs.Add(keyValuePair.Key, new Tuple<string, string>(keyValuePair.Value, CONFIGTYPE_SAVE));
          }
          else if (mergedConfigs[keyValuePair.Key].Item2.Equals(CONFIGTYPE_SAVE))
          {
            mergedConfigs[keyValuePair.Key] = new Tuple<string, string>(keyValuePair.Value, CONFIGTYPE_SAVE);
          }
        }
      }
      catch (Exception ex)
      {
        Log.Exception(LogLevel.Error, ex, ex.Message, "MergeCurrentPropertiesConfig", Log.CurrentFile(), Log.CurrentLine());
      }

      configdic = mergedConfigs;

      Log.Exit(string.Empty, "MergeCurrentPropertiesConfig", Log.CurrentFile(), Log.CurrentLine());

      return mergedConfigs;
    }

    /// <summary>
    /// Function to convert from Mapped Xpath result to printticket in Xml format.
    /// Order of parsing is
    /// 1. Locked Nodes
    /// 2. Save Nodes
    /// 
    /// </summary>
    /// <param name="dicXpath"></param>
    /// <param name="bXmlFormat">should I return xml format</param>
    /// <returns></returns>
    public static string ConvertXpathToPrintTicket(Dictionary<string, Tuple<string, string>> dicXpath,
                                                   bool bXmlFormat = true,
                                                   XmlDocument capsDoc = null)
    {
      // Builds one Configure element with Locked, Save and Default sections, one node chain per
      // dictionary entry. Each chain is the section path plus the key, with the value after '&'.
      // Entries of any other type are skipped. The result is the outer XML of the whole
      // accumulated tree, or plain text when bXmlFormat is false.
      Log.Enter("", "ConvertXpathToPrintTicket", Log.CurrentFile(), Log.CurrentLine());

      string queryString = string.Empty;

      if (dicXpath != null && dicXpath.Count > 0)
      {
        // A fresh document and manager for each call, so output from an earlier conversion never
        // leaks into this one.
        _doc = new XmlDocument();
        _mngr = GetXMLManager(_doc);

        foreach (KeyValuePair<string, Tuple<string, string>> kvPair in dicXpath)
        {
          if (kvPair.Value.Item2 == CONFIGTYPE_LOCKED)
          {
            Log.Msg(LogLevel.Verbose, "Processing Locked for xpath:" + kvPair.Value.Item1, "ConvertXpathToPrintTicket", Log.CurrentFile(), Log.CurrentLine());

            // Config: keys do not start with '/', so a separator is added. "Config:Foo" with value
            // "Bar" gives "/Configure/Locked/Config:Foo&Bar", which becomes `<Properties
            // name="Config:Foo" value="Bar" />` under Locked.
            if (kvPair.Key.StartsWith("Config:"))
            {
              queryString = @"/Configure/Locked/" +
                            kvPair.Key +
                            "&" +
                            kvPair.Value.Item1;
            }
            else
            {
              // Other keys supply their own leading '/'. GenerateNodeFromXPath turns a segment
              // starting with '&' into element text and a segment after an '@' segment into that
              // attribute's value.
              queryString = @"/Configure/Locked" +
                            kvPair.Key +
                            "&" +
                            kvPair.Value.Item1;
            }
            if (capsDoc != null)
            {
              // The option node has to exist before AppendScoredProperties adds its
              // scored-property nodes to the same tree; when none are found, _xml is left as this
              // call produced it.
              _xml = GenerateNodeFromXPath(queryString);
              _xml = AppendScoredProperties(kvPair.Key, capsDoc, kvPair.Value.Item1, "/Configure/Locked");
            }
            else
            {
              _xml = GenerateNodeFromXPath(queryString);
            }
            // After each entry, _xml holds the whole Configure element built so far, so the value
            // left after the last entry is the complete output.
            Log.Dump(LogLevel.Verbose, LogDumpFileTag.Configuration, _xml, "xml", "ConvertXpathToPrintTicket", Log.CurrentFile(), Log.CurrentLine());


          }
          else if (kvPair.Value.Item2 == CONFIGTYPE_SAVE)
          {
            Log.Msg(LogLevel.Verbose, "Processing Initial for xpath:" + kvPair.Value.Item1, "ConvertXpathToPrintTicket", Log.CurrentFile(), Log.CurrentLine());

            if (kvPair.Key.StartsWith("Config:"))
            {
              // Same path rules as the Locked branch, under the Save section.
              queryString = @"/Configure/Save/" +
                            kvPair.Key +
                            "&" +
                            kvPair.Value.Item1;
            }
            else
            {
              queryString = @"/Configure/Save" +
                            kvPair.Key +
                            "&" +
                            kvPair.Value.Item1;
            }
            if (capsDoc != null)
            {
              _xml = GenerateNodeFromXPath(queryString);
              _xml = AppendScoredProperties(kvPair.Key, capsDoc, kvPair.Value.Item1, "/Configure/Save");
            }
            else
            {
              _xml = GenerateNodeFromXPath(queryString);
            }

            Log.Dump(LogLevel.Verbose, LogDumpFileTag.Configuration, _xml, "xml", "ConvertXpathToPrintTicket", Log.CurrentFile(), Log.CurrentLine());
          }
          else if (kvPair.Value.Item2 == CONFIGTYPE_DEFAULT)
          {
            Log.Msg(LogLevel.Verbose, "Processing Default for xpath:" + kvPair.Value.Item1, "ConvertXpathToPrintTicket", Log.CurrentFile(), Log.CurrentLine());

            if (kvPair.Key.StartsWith("Config:"))
            {
              // Same path rules as the Locked branch, under the Default section.
              queryString = @"/Configure/Default/" +
                            kvPair.Key +
                            "&" +
                            kvPair.Value.Item1;
            }
            else
            {
              queryString = @"/Configure/Default" +
                            kvPair.Key +
                            "&" +
                            kvPair.Value.Item1;
            }
            if (capsDoc != null)
            {
              _xml = GenerateNodeFromXPath(queryString);
              _xml = AppendScoredProperties(kvPair.Key, capsDoc, kvPair.Value.Item1, "/Configure/Default");
            }
            else
            {
              _xml = GenerateNodeFromXPath(queryString);
            }
            Log.Dump(LogLevel.Verbose, LogDumpFileTag.Configuration, _xml, "xml", "ConvertXpathToPrintTicket", Log.CurrentFile(), Log.CurrentLine());
          }
        }

        if (!bXmlFormat)
        {
          Log.Msg(LogLevel.Info, "Not Xml Format", "ConvertXpathToPrintTicket", Log.CurrentFile(), Log.CurrentLine());

          // Declaration strings are matched literally, quotes included, so this step has to run
          // before the quote removal below.
          string psfNS = "xmlns:psf=\"http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework\"";

          // Each pass removes one psf namespace declaration together with the character before it
          // (the separating space), so `<psf:X xmlns:psf="...">` becomes `<psf:X>`; the loop
          // repeats until none are left.
          while (_xml.IndexOf(psfNS) > 0)
          {
            string sXml1 = _xml.Substring(0, _xml.IndexOf(psfNS) - 1);
            string sXml2 = _xml.Substring(_xml.IndexOf(psfNS) + psfNS.Length);

            _xml = sXml1 + sXml2;
          }
          // Without quotes the output matches the quote-free text form that
          // ConvertPrintTicketToDictionary and GetConfigurations parse.
          _xml = RemoveInvertedCommaFromXML(_xml);
        }
        Log.Dump(LogLevel.Verbose, LogDumpFileTag.Configuration, _xml, "xml", "ConvertXpathToPrintTicket", Log.CurrentFile(), Log.CurrentLine());
        Log.Exit("", "ConvertXpathToPrintTicket", Log.CurrentFile(), Log.CurrentLine());

        return _xml;
      }
      else
      {
        Log.Msg(LogLevel.Error, "Invalid Dictionary", "ConvertXpathToPrintTicket", Log.CurrentFile(), Log.CurrentLine());

        Log.Exit("", "ConvertXpathToPrintTicket", Log.CurrentFile(), Log.CurrentLine());
      }
      // A null or empty dictionary yields an empty string, and _doc and _xml are left as they
      // were.
      return string.Empty;
    }

    /// <summary>
    /// Converts a current printticket of the printer to a dictionary
    /// <param name="pt">Current printticket</param>
    /// <param name="isColorPrinter">Whether color printing is enabled or not</param>
    /// <returns></returns>
    public static Dictionary<string, Tuple<string, string>> NewConvertPTToDictionary(string pt, bool isColorPrinter)
    {
      // Parses a print ticket with XmlDocument and records each top-level Feature's option name
      // and each ParameterInit value as Save entries. A few features with a different structure
      // get special handling. Any exception, such as a duplicate key in Add or a missing
      // attribute, ends parsing, and the entries added so far are returned.
      Log.Enter("", "NewConvertPTToDictionary", Log.CurrentFile(), Log.CurrentLine());

      string tempQuality = "MonoQuality_";

      if (isColorPrinter)
      {
        // Quality feature names in the ticket carry this prefix, for example
        // "ColorQuality_ns0000:JobTonerDarkness" on a color printer, so the comparisons below only
        // match the variant for the current color mode.
        tempQuality = "ColorQuality_";
      }

      string JobEnhancedResolution = tempQuality + "ns0000:JobEnhancedResolution";
      string TonerDarknessValue = tempQuality + "ns0000:JobTonerDarknessValue";
      string TonerDarkness = tempQuality + "ns0000:JobTonerDarkness";

      // Current printer dictionary
      Dictionary<string, Tuple<string, string>> dicTemp = new Dictionary<string, Tuple<string, string>>();
      try
      {
        Log.Dump(LogLevel.Verbose, LogDumpFileTag.Configuration, pt, "xml", "NewConvertPTToDictionary", Log.CurrentFile(), Log.CurrentLine());

        string queryString = string.Empty;
        string name = string.Empty;
        string unit = string.Empty;
        string value = string.Empty;
        string val = string.Empty;

        // Reading xml
        XmlNode nodeNew = null;
        XmlDocument doc = new XmlDocument();
        // Whitespace-only text nodes are not loaded, so the child-node checks and indexers below
        // see only elements.
        doc.PreserveWhitespace = false;
        doc.LoadXml(pt);

        XmlNamespaceManager mngr = GetXMLManager(doc);
        // Reading Features
        queryString = "/psf:PrintTicket/" + FEATURE;
        // Only direct children of the root are visited; nested features are handled by the special
        // cases below.
        foreach (XmlNode nNode in doc.SelectNodes(queryString, mngr))
        {
          name = nNode.Attributes[ATTRIBUTE_NAME].Value;

          if (nNode.HasChildNodes)
          {
            // For these features the entry's value is the Option's name attribute or, when that is
            // missing, the text of its first ScoredProperty's Value. A nested Feature's own option
            // name is then recorded under the nested feature's name.
            if (name == "psk:JobNUpAllDocumentsContiguously" || name == "psk:PagePoster" || name == "ns0000:JobAccountTracking") //checking for structure of the feature changed
            {
              // for this features there is no option or it has structure difference
              string scoredValue = string.Empty;
              val = string.Empty;
              nodeNew = nNode.SelectSingleNode(OPTION, mngr);
              if (nodeNew != null)
              {
                if (nNode[OPTION].HasAttribute(ATTRIBUTE_NAME))
                {
                  value = nNode[OPTION].GetAttribute(ATTRIBUTE_NAME);

                  dicTemp.Add(name, new Tuple<string, string>(value, CONFIGTYPE_SAVE));
                }
                else
                {
                  string nextSCName = string.Empty;
                  if (nodeNew[SCOREDPROPERTY].HasAttribute(ATTRIBUTE_NAME))
                  {
                    nextSCName = nodeNew[SCOREDPROPERTY].GetAttribute(ATTRIBUTE_NAME);
                  }

                  XmlNode nodeNew1 = nodeNew.SelectSingleNode(SCOREDPROPERTY, mngr);
                  if (nodeNew1 != null)
                  {
                    if (nodeNew1[VALUE] != null)
                    {
                      scoredValue = nodeNew1[VALUE].InnerText;
                    }
                  }

                  dicTemp.Add(name, new Tuple<string, string>(scoredValue, CONFIGTYPE_SAVE));
                }

              }

              {
                // This block runs whether or not an Option was found, so a nested feature is
                // recorded even when the outer one has none.
                nodeNew = nNode.SelectSingleNode(FEATURE, mngr);
                if (nodeNew != null)
                {
                  string featureName = nNode[FEATURE].GetAttribute(ATTRIBUTE_NAME);
                  scoredValue = nodeNew[OPTION].GetAttribute(ATTRIBUTE_NAME);

                  dicTemp.Add(featureName, new Tuple<string, string>(scoredValue, CONFIGTYPE_SAVE));
                }
              }
            }
            else if (name == "ns0000:JobPrintAndHold" || name == "ns0000:JobTextWatermarksSystemTime")
            {
              XmlNodeList NodeLst1 = null;

              value = nNode[OPTION].GetAttribute(ATTRIBUTE_NAME);
              dicTemp.Add(name, new Tuple<string, string>(value, CONFIGTYPE_SAVE));

              nodeNew = nNode.SelectSingleNode(OPTION, mngr);
              if (nodeNew != null)
              {
                NodeLst1 = nodeNew.SelectNodes(SCOREDPROPERTY, mngr);
              }

              if (NodeLst1.Count > 0)
              {
                foreach (XmlNode node in NodeLst1)
                {
                  string scoredValue = string.Empty;

                  string ParaName = node.Attributes[ATTRIBUTE_NAME].Value;

                  if (name == "ns0000:JobTextWatermarksSystemTime")
                  {
                    // For the watermark time feature, the value comes from a nested ScoredProperty
                    // named ns0000:Name rather than from the property's own Value.
                    XmlNode nameNode = node.SelectSingleNode("psf:ScoredProperty[@name=\"ns0000:Name\"]", mngr);
                    if (nameNode != null)
                    {
                      scoredValue = nameNode[VALUE].InnerText;
                    }
                  }
                  else if (ParaName == "ns0000:JobPrintAndHoldUserName")
                  {
                    // The user name is taken from the top-level ns0000:JobUserName parameter. When
                    // that parameter is not empty, an extra entry records that the logged-in user
                    // name is not used.
                    queryString = "/psf:PrintTicket/" + PARAMETERINIT + "[@name=\"ns0000:JobUserName\"]";
                    nodeNew = doc.SelectSingleNode(queryString, mngr);
                    if (nodeNew != null && nodeNew[VALUE] != null)
                    {
                      scoredValue = nodeNew[VALUE].InnerText;
                      if (scoredValue != string.Empty)
                      {
                        dicTemp.Add("ns0000:JobPrintAndHoldUseLoggedInUserName", new Tuple<string, string>("psk:No", CONFIGTYPE_SAVE));
                      }
                    }
                  }
                  else
                  {
                    if (node[VALUE] != null)
                    {
                      scoredValue = node[VALUE].InnerText;
                    }
                  }

                  dicTemp.Add(ParaName, new Tuple<string, string>(scoredValue, CONFIGTYPE_SAVE));
                }
              }
            }
            else
            {
              if (nNode[OPTION].HasAttribute(ATTRIBUTE_NAME))
              {
                value = nNode[OPTION].GetAttribute(ATTRIBUTE_NAME);

                // When enhanced resolution is psk:Off, the entry holds the psk:PageResolution
                // option's name instead of psk:Off; if that feature has no named option, psk:Off
                // stays.
                if (name == JobEnhancedResolution && value == "psk:Off")
                {
                  queryString = "/psf:PrintTicket/" + FEATURE + "[@name=\"" + @"psk:PageResolution" + "\"]";
                  nodeNew = doc.SelectSingleNode(queryString, mngr);
                  if (nodeNew != null && nodeNew[OPTION].HasAttribute(ATTRIBUTE_NAME))
                  {
                    value = nodeNew[OPTION].GetAttribute(ATTRIBUTE_NAME);
                  }
                }

                // Also derives the matching darkness mode: a value of ns0000:USEPRINTER gives the
                // same value for TonerDarkness, and any other value gives ns0000:Manual.
                if (name == TonerDarknessValue)
                {
                  string temp = value;
                  if (value != "ns0000:USEPRINTER")
                  {
                    temp = "ns0000:Manual";
                  }
                  dicTemp.Add(TonerDarkness, new Tuple<string, string>(temp, CONFIGTYPE_SAVE));
                }

                dicTemp.Add(name, new Tuple<string, string>(value, CONFIGTYPE_SAVE));
              }
            }
          }
        }

        // Every top-level parameter with a Value is recorded, except ns0000:PageDevmodeSnapshot.
        queryString = "/psf:PrintTicket/" + PARAMETERINIT;
        foreach (XmlNode pNode in doc.SelectNodes(queryString, mngr))
        {
          name = pNode.Attributes[ATTRIBUTE_NAME].Value;

          if (name != "ns0000:PageDevmodeSnapshot" && pNode[VALUE] != null)
          {
            value = pNode[VALUE].InnerText;
            dicTemp.Add(name, new Tuple<string, string>(value, CONFIGTYPE_SAVE));
          }
        }
      }
      catch (Exception ex)
      {
        Log.Msg(LogLevel.Error, ex.Message, "NewConvertPTToDictionary", Log.CurrentFile(), Log.CurrentLine());
      }
      Log.Exit("", "NewConvertPTToDictionary", Log.CurrentFile(), Log.CurrentLine());

      return dicTemp;
    }

    /// <summary>
    /// Converts a print ticket to a dictionary of Xpath to Value
    /// </summary>
    /// <param name="printTicket"> Print ticket in xml format</param>
    /// <returns></returns>
    public static Dictionary<string, Tuple<string, string>> ConvertPrintTicketToDictionary(string printTicket)
    {

      // Reads the text form produced by ConvertXpathToPrintTicket. Quotes are stripped, each
      // section between its tags is sliced out by string search, and GetConfigurations fills one
      // dictionary from the Save, Locked and Default sections in turn. The same name in two
      // sections makes Dictionary.Add throw, and that exception is not caught here.
      Log.Enter("", "ConvertPrintTicketToDictionary", Log.CurrentFile(), Log.CurrentLine());
      Log.Dump(LogLevel.Verbose, LogDumpFileTag.Configuration, printTicket, "xml", "ConvertPrintTicketToDictionary", Log.CurrentFile(), Log.CurrentLine());
      Dictionary<string, Tuple<string, string>> ConfigsMap = new Dictionary<string, Tuple<string, string>>();

      printTicket = RemoveInvertedCommaFromXML(printTicket);
      int startInitial = printTicket.IndexOf(@"<" + CONFIGTYPE_SAVE + @">");
      // A position of 0 counts as missing; in the generated text the section tags always follow
      // `<Configure>`, so they never start the string.
      if (startInitial > 0)
      {
        Log.Msg(LogLevel.Verbose, "Configuration Type Initial present", "ConvertPrintTicketToDictionary", Log.CurrentFile(), Log.CurrentLine());

        // The slice runs from just after the opening tag to the first closing tag after it, so the
        // section's contents are parsed without the tags themselves.
        string sTempTicket = printTicket.Substring(startInitial + (@"<" + CONFIGTYPE_SAVE + (@">")).Length);
        int endInitial = sTempTicket.IndexOf(@"</" + CONFIGTYPE_SAVE + (@">"));
        sTempTicket = sTempTicket.Substring(0, endInitial);

        Log.Dump(LogLevel.Verbose, LogDumpFileTag.Configuration, sTempTicket, "xml", "ConvertPrintTicketToDictionary", Log.CurrentFile(), Log.CurrentLine());
        GetConfigurations(sTempTicket, CONFIGTYPE_SAVE, ConfigsMap);
      }

      int startLocked = printTicket.IndexOf(@"<" + CONFIGTYPE_LOCKED + @">");
      if (startLocked > 0)
      {
        Log.Msg(LogLevel.Verbose, "Configuration Type Locked present", "ConvertPrintTicketToDictionary", Log.CurrentFile(), Log.CurrentLine());
        string sTempTicket = printTicket.Substring(startLocked + (@"<" + CONFIGTYPE_LOCKED + (@">")).Length);
        int endLocked = sTempTicket.IndexOf(@"</" + CONFIGTYPE_LOCKED + (@">"));
        sTempTicket = sTempTicket.Substring(0, endLocked);

        Log.Dump(LogLevel.Verbose, LogDumpFileTag.Configuration, sTempTicket, "xml", "ConvertPrintTicketToDictionary", Log.CurrentFile(), Log.CurrentLine());
        GetConfigurations(sTempTicket, CONFIGTYPE_LOCKED, ConfigsMap);
      }

      int startDefault = printTicket.IndexOf(@"<" + CONFIGTYPE_DEFAULT + @">");
      if (startDefault > 0)
      {
        Log.Msg(LogLevel.Verbose, "Configuration Type Default present", "ConvertPrintTicketToDictionary", Log.CurrentFile(), Log.CurrentLine());
        string sTempTicket = printTicket.Substring(startDefault + (@"<" + CONFIGTYPE_DEFAULT + (@">")).Length);
        int endDefault = sTempTicket.IndexOf(@"</" + CONFIGTYPE_DEFAULT + (@">"));
        sTempTicket = sTempTicket.Substring(0, endDefault);

        Log.Dump(LogLevel.Verbose, LogDumpFileTag.Configuration, sTempTicket, "xml", "ConvertPrintTicketToDictionary", Log.CurrentFile(), Log.CurrentLine());
        GetConfigurations(sTempTicket, CONFIGTYPE_DEFAULT, ConfigsMap);
      }

      Log.Exit("", "ConvertPrintTicketToDictionary", Log.CurrentFile(), Log.CurrentLine());
      return ConfigsMap;
    }

    public static string FormatXPath(string xpath)
    {

      // Removes a color or mono prefix from a path by cutting the text before "Quality_" back to
      // its last '/'. For example, "/a/b/ColorQuality_ns0000:X" becomes "/a/b/ns0000:X", and
      // "ColorQuality_ns0000:X" (no '/') becomes "ns0000:X". A path without "Quality_" is returned
      // unchanged.
      Log.Enter("xpath:" + xpath, "FormatXPath", Log.CurrentFile(), Log.CurrentLine());

      string newXPath = xpath;
      if (xpath.Contains("Quality_"))
      {
        newXPath = string.Empty;
        string[] newXpathStrings = xpath.Split(new string[] { "Quality_" }, StringSplitOptions.None);
        string xpathTemp = newXpathStrings[0];
        newXpathStrings[0] = xpathTemp.Substring(0, xpathTemp.LastIndexOf('/') + 1);

        foreach (string str in newXpathStrings)
        {
          newXPath += str;
        }
      }
      Log.Exit("newxPath:" + newXPath, "FormatXPath", Log.CurrentFile(), Log.CurrentLine());

      return newXPath;
    }

    /// <summary>
    /// common function to check if we have to add empty option for option types
    /// </summary>
    /// <param name="featureName"></param>
    /// <returns></returns>
    public static bool IsEmptyFeatureOptionAllowed(string featureName)
    {
      // Returns true only when the feature exists in the option XML, has a TextLength element, and
      // that element's minlength attribute is empty; every other case returns false.
      OptionXMLData.GetXml();

      string xpathQuery = string.Format("/Collections/Collection/Features/Feature[@name=\"{0}\"]", featureName);

      // Get feature node from the xml for desired feature on the fly
      XmlNode dNode = OptionXMLData.GetXml().SelectSingleNode(xpathQuery);

      if (dNode != null)
      {
        if (dNode["TextLength"] != null)
        {
          if (dNode["TextLength"].Attributes["minlength"].InnerText.Equals(string.Empty))
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Function to check whether to show the warning that current changes are not saved yet
    /// </summary>
    /// <param name="filename">Name of the file stored</param>
    /// <param name="isChangeSaved">true if this any previous write to the file is not pending</param>
    /// <returns></returns>
    public static MessageBoxResult ShowWarningMessage(bool isChangeSaved, string filename = "")
    {
      Log.Enter("Filename:" + filename, "ShowWarningMessage", Log.CurrentFile(), Log.CurrentLine());

      // When changes are saved, No is returned without showing any dialog; otherwise the user's
      // Yes, No or Cancel choice is returned.
      MessageBoxResult response = MessageBoxResult.No;
      if (!isChangeSaved)
      {
        Log.Msg(LogLevel.Verbose, "Change not saved, showing warning", "ShowWarningMessage", Log.CurrentFile(), Log.CurrentLine());

        string msg = string.Empty;
        // A non-empty file name is inserted into the message through string.Format; an empty one
        // selects the wording for a file that has not been saved yet.
        if (filename.Length > 0)
        {
          msg = string.Format(ResourceSystem.GetString("STR_ConfigNotSaveWarning"), filename);
        }
        else
        {
          msg = ResourceSystem.GetString("STR_ConfigNotSaveNewFile_Warning");
        }
        response = MessageBox.Show(msg,
          ResourceSystem.GetString("STR_WarningMessageTitle"),
          MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation);
      }
      Log.Exit("", "ShowWarningMessage", Log.CurrentFile(), Log.CurrentLine());

      // return the user response
      return response;

    }

    /// <summary>
    /// Function to parse current printticket and retrieves the <filename,xpath,value> triangulated values.
    /// This function assume that the incoming printticket is curated/merged. 
    /// Meaning, there shouldn't be anywhere where the config being lockedNode && initial node at the same time. 
    /// </summary>
    /// <param name="printTicket">string printticket with structure of features, options, xpath and values as described above</param>
    private static void GetConfigurations(string printTicket, string type, Dictionary<string, Tuple<string, string>> configurations)
    {

      // Scans quote-free ticket text and adds one entry per feature option, scored property,
      // parameter or Properties node, each with the given type. Each pass handles whichever
      // Feature or ParameterInit comes first. Properties nodes are read only after none of those
      // remain, and the loop stops when nothing matches.
      Log.Enter("", "GetConfigurations", Log.CurrentFile(), Log.CurrentLine());
      Log.Dump(LogLevel.Verbose, LogDumpFileTag.Configuration, printTicket, "xml", "GetConfigurations", Log.CurrentFile(), Log.CurrentLine());

      // The page media size's scored properties are cut out first, so their values are not added
      // as separate entries.
      printTicket = RemoveScoredPropertyForFeature(printTicket, "psk:PageMediaSize");

      while (printTicket != string.Empty)
      {
        int featStart = printTicket.IndexOf(@"<psf:Feature name=");
        int paraStart = printTicket.IndexOf(@"<psf:ParameterInit name=");
        int propStart = printTicket.IndexOf(@"<Properties name=");

        // A feature is taken when it comes before the next parameter or when no parameter is left;
        // otherwise the parameter goes first, which keeps the entries in document order.
        if (featStart >= 0 && ((paraStart < 0) || ((paraStart >= 0) && featStart < paraStart)))
        {
          Log.Msg(LogLevel.Verbose, "Next is feature node.", "GetConfigurations", Log.CurrentFile(), Log.CurrentLine());

          // Cutting past the feature tag moves the scan forward. With quotes gone, "<psf:Feature
          // name=psk:X>" gives featureName "psk:X".
          printTicket = printTicket.Substring(featStart + (@"<psf:Feature name=").Length);
          int featGT = printTicket.IndexOf(@">");
          string featureName = printTicket.Substring(0, featGT);
          Log.Msg(LogLevel.Verbose, "Feature found:" + featureName, "GetConfigurations", Log.CurrentFile(), Log.CurrentLine());
          int optionStart = printTicket.IndexOf(@"<psf:Option>");
          int optionStart2 = printTicket.IndexOf(@"<psf:Option name=");
          int fls_featStart = printTicket.IndexOf(@"<psf:Feature name=");
          int filterEnd = printTicket.IndexOf(@"</psf:Feature>");
          string option;

          // A nested Feature starting before this feature's closing tag means a feature sits
          // inside a feature.
          if (fls_featStart != -1 && filterEnd > fls_featStart) //// Scenario - Feature under Feature
          {
            Log.Msg(LogLevel.Verbose, "Feature under Feature found", "GetConfigurations", Log.CurrentFile(), Log.CurrentLine());
            int end = printTicket.IndexOf(@"</psf:Option>");
            if (optionStart > 0 && optionStart < fls_featStart)
            {
              string option_tempPT = printTicket.Substring(0, end);
              int valueStart = option_tempPT.IndexOf(@"<psf:Value");
              int valueEnd = option_tempPT.IndexOf(@"</psf:Value>");
              // Takes the text after the first '>' in the Value element. For example, "<psf:Value
              // type=xsd:string>abc" splits into "<psf:Value type=xsd:string" and "abc", giving
              // "abc".
              option = (option_tempPT.Substring(valueStart, valueEnd - valueStart)).Split('>')[1];
              Log.Msg(LogLevel.Verbose, "Option found:" + option, "GetConfigurations", Log.CurrentFile(), Log.CurrentLine());

              featureName = featureName.Trim();
              option = option.Trim();
              Log.Msg(LogLevel.Verbose, string.Format("Adding Configuration, feature:{0}, option:{1}, type:{2}",
                     featureName, option, type), "GetConfigurations", Log.CurrentFile(), Log.CurrentLine());

              configurations.Add(featureName,
                new Tuple<string, string>(option, type));

              // The scan jumps to the inner feature so the next pass records it. When the outer
              // option is not found first, the scan is already past the outer tag, and the next
              // pass still finds the inner feature.
              printTicket = printTicket.Substring(fls_featStart); /* to handle options under features*/
              continue;
            }
            continue;
          }
          // A named option before the feature's end is read up to whichever comes first of "/>"
          // and ">". For example, "psk:Portrait />" ends at the "/>" and trims to "psk:Portrait".
          // The scan is not advanced here, because the next search for a feature tag already
          // starts past this one.
          if (optionStart2 != -1 && optionStart2 < filterEnd) // Scenario - Option Name, no PSF:Value. Handled options with name property.
          {
            Log.Msg(LogLevel.Verbose, "Option name found", "GetConfigurations", Log.CurrentFile(), Log.CurrentLine());
            string option_tempPT = printTicket.Substring(optionStart2 + (@"<psf:Option name=").Length);
            int singleTagEnd = option_tempPT.IndexOf(@"/>");
            int firstTagEnd = option_tempPT.IndexOf(@">");

            int actualEnd = singleTagEnd;

            if (singleTagEnd == -1 || firstTagEnd < singleTagEnd)
            {
              actualEnd = firstTagEnd;
            }

            option = option_tempPT.Substring(0, actualEnd);
            Log.Msg(LogLevel.Verbose, "Option found:" + option, "GetConfigurations", Log.CurrentFile(), Log.CurrentLine());
            featureName = featureName.Trim();
            option = option.Trim();
            Log.Msg(LogLevel.Verbose, string.Format("Adding Configuration, feature:{0}, option:{1}, type:{2}",
                   featureName, option, type), "GetConfigurations", Log.CurrentFile(), Log.CurrentLine());
            configurations.Add(featureName,
              new Tuple<string, string>(option, type));
          }

          // Each named ScoredProperty inside the feature is recorded under the property's own
          // name, with the value text between the Value tag's '>' and the next '<'.
          while (printTicket.IndexOf(@"<psf:ScoredProperty name=") != -1 &&
                 printTicket.IndexOf(@"<psf:ScoredProperty name=") < filterEnd)
          {
            Log.Msg(LogLevel.Verbose, "Scoredproperty name Value found", "GetConfigurations", Log.CurrentFile(), Log.CurrentLine());
            printTicket = printTicket.Substring(printTicket.IndexOf(@"<psf:ScoredProperty name=") + (@"<psf:ScoredProperty name=").Length);
            featureName = printTicket.Substring(0, printTicket.IndexOf(@">"));
            Log.Msg(LogLevel.Verbose, "ScoredProperty name found:" + featureName, "GetConfigurations", Log.CurrentFile(), Log.CurrentLine());
            int valueStart = printTicket.IndexOf(@"<psf:Value type=");
            printTicket = printTicket.Substring(valueStart + (@"<psf:Value type=").Length);
            int next = printTicket.IndexOf(@">");
            printTicket = printTicket.Substring(next + (@">").Length);
            int valueEnd2 = printTicket.IndexOf(@"<");
            option = printTicket.Substring(0, valueEnd2);

            Log.Msg(LogLevel.Verbose, "Option found:" + option, "GetConfigurations", Log.CurrentFile(), Log.CurrentLine());
            featureName = featureName.Trim();
            option = option.Trim();
            Log.Msg(LogLevel.Verbose, string.Format("Adding Configuration, feature:{0}, option:{1}, type:{2}",
                   featureName, option, type), "GetConfigurations", Log.CurrentFile(), Log.CurrentLine());
            configurations.Add(featureName,
              new Tuple<string, string>(option, type));

            // The closing position is searched again because the text was cut, which moves every
            // earlier index.
            filterEnd = printTicket.IndexOf(@"</psf:Feature>"); // This is to prevent in case there are more scoredproperites than 2 in a single node
          }

          // An unnamed ScoredProperty records its Value under the current featureName, which is
          // the last named ScoredProperty's name if the loop above ran, or the feature's own name
          // otherwise.
          int optionScoredProperty = printTicket.IndexOf(@"<psf:ScoredProperty>");
          if (optionScoredProperty != -1 &&
              optionScoredProperty < filterEnd)
          {
            Log.Msg(LogLevel.Verbose, "Scoredproperty Value found", "GetConfigurations", Log.CurrentFile(), Log.CurrentLine());

            printTicket = printTicket.Substring(optionScoredProperty + (@"<psf:Option>").Length);

            int valueStart2 = printTicket.IndexOf(@"<psf:Value type=");
            printTicket = printTicket.Substring(valueStart2 + (@"<psf:Value type=").Length);
            int next = printTicket.IndexOf(@">");
            printTicket = printTicket.Substring(next + (@">").Length);
            int valueEnd2 = printTicket.IndexOf(@"<");
            option = printTicket.Substring(0, valueEnd2);

            Log.Msg(LogLevel.Verbose, "Option found:" + option, "GetConfigurations", Log.CurrentFile(), Log.CurrentLine());

            featureName = featureName.Trim();
            option = option.Trim();
            Log.Msg(LogLevel.Verbose, string.Format("Adding Configuration, feature:{0}, option:{1}, type:{2}",
                   featureName, option, type), "GetConfigurations", Log.CurrentFile(), Log.CurrentLine());

            configurations.Add(featureName, new Tuple<string, string>(option, type));
          }
        }

        else if (paraStart >= 0)
        {
          Log.Msg(LogLevel.Verbose, "Next is parameter node.", "GetConfigurations", Log.CurrentFile(), Log.CurrentLine());
          // Parameters give the name up to '>' and the value between the Value tag's '>' and the
          // next '<', following the same pattern as scored properties.
          printTicket = printTicket.Substring(paraStart + (@"<psf:ParameterInit name=").Length);

          int next = printTicket.IndexOf(@">");

          string featureName = printTicket.Substring(0, next);
          int valueStart = printTicket.IndexOf(@"<psf:Value type=");
          printTicket = printTicket.Substring(valueStart + (@"<psf:Value type=").Length);
          next = printTicket.IndexOf(@">");
          printTicket = printTicket.Substring(next + (@">").Length);
          int valueEnd = printTicket.IndexOf(@"<");
          string option = printTicket.Substring(0, valueEnd);
          Log.Msg(LogLevel.Verbose, "Option found:" + option, "GetConfigurations", Log.CurrentFile(), Log.CurrentLine());

          featureName = featureName.Trim();
          option = option.Trim();
          Log.Msg(LogLevel.Verbose, string.Format("Adding Configuration, feature:{0}, option:{1}, type:{2}",
                   featureName, option, type), "GetConfigurations", Log.CurrentFile(), Log.CurrentLine());

          configurations.Add(featureName, new Tuple<string, string>(option, type));
        }

        else if (propStart >= 0)
        {
          Log.Msg(LogLevel.Verbose, "Next is parameter node.", "GetConfigurations", Log.CurrentFile(), Log.CurrentLine());
          // For example, after the tag prefix the text "Config:Foo value=Bar />" gives a name of
          // "Config:Foo", since the name is everything before "value", trimmed.
          printTicket = printTicket.Substring(propStart + (@"<Properties name=").Length);

          int valuePos = printTicket.IndexOf(@"value");
          string name = printTicket.Substring(0, valuePos).Trim();
          int nameEnd = valuePos;
          valuePos = valuePos = printTicket.IndexOf(@"/>");
          // Continuing the example, "value" is at 11 and "/>" at 21, so the length is 21 - (11 +
          // 6) - 1 = 3 and the option is "Bar"; the -1 drops the space before "/>".
          int length = (valuePos - (nameEnd + (@"value=").Length)) - 1;
          string option = printTicket.Substring(nameEnd + (@"value=").Length, length).Trim();
          printTicket = printTicket.Substring(valuePos + (@"/>").Length);
          Log.Msg(LogLevel.Verbose, string.Format("Adding Configuration, feature:{0}, option:{1}, type:{2}",
                   name, option, type), "GetConfigurations", Log.CurrentFile(), Log.CurrentLine());

          configurations.Add(name, new Tuple<string, string>(option, type));
        }
        else
        {
          break;
        }
      }

      Log.Exit("", "GetConfigurations", Log.CurrentFile(), Log.CurrentLine());
    }

    /// <summary>
    /// Remove ScoredProperty element for feature
    /// </summary>
    /// <param name="printTicket"></param>
    /// <param name="featureName"></param>
    /// <returns></returns>
    private static string RemoveScoredPropertyForFeature(string printTicket, string featureName)
    {
      // Only the first occurrence of the feature name is used. The cut starts at the '<' just
      // before "psf:ScoredProperty" (hence the -1) and ends at the first "</psf:Option>", which is
      // kept, so everything in that option from its first ScoredProperty on is removed.
      int featStart = printTicket.IndexOf(featureName);
      if (featStart != -1)
      {
        string printTicket_filter = printTicket.Substring(featStart);
        int featEnd = printTicket_filter.IndexOf(@"</psf:Feature>");
        int scoredPropertyStart_filter = printTicket_filter.IndexOf(SCOREDPROPERTY);

        // A ScoredProperty found past this feature's closing tag belongs to another feature, so
        // the text is returned unchanged.
        if (scoredPropertyStart_filter != -1 && scoredPropertyStart_filter < featEnd)
        {
          scoredPropertyStart_filter += featStart;
          int scoredPropertyEnd_filter = featStart + printTicket_filter.IndexOf(@"</psf:Option>");
          printTicket_filter = printTicket.Substring(0, scoredPropertyStart_filter - 1);
          printTicket_filter += printTicket.Substring(scoredPropertyEnd_filter);
          return printTicket_filter;
        }
        else
        {
          return printTicket;
        }
      }
      else
      {
        return printTicket;
      }
    }

    /// <summary>
    /// Generates the xml output of node for a given xpath using the global XmlDocument _doc.
    ///
    /// </summary>
    /// <param name="xpath">provides the xpath</param>
    /// <returns>xml output in str</returns>
    private static string GenerateNodeFromXPath(string xpath)
    {
      // Builds the path into _doc and returns the outer XML of the topmost element. The loop
      // climbs until the parent of tempNode's parent is the document, so with Configure/Locked/...
      // the result is the whole Configure element, including sections added by earlier calls.
      // ConvertXpathToPrintTicket must have set _doc and _mngr first.
      Log.Enter("", "GenerateNodeFromXPath", Log.CurrentFile(), Log.CurrentLine());
      XmlNode tempNode = GenerateNodeFromXPath(_doc, _doc, xpath);

      string nodeString = tempNode.ParentNode.OuterXml;
      while (tempNode.ParentNode.ParentNode.ParentNode != null)
      {
        tempNode = tempNode.ParentNode;
        nodeString = tempNode.ParentNode.OuterXml;
      }

      Log.Exit("", "GenerateNodeFromXPath", Log.CurrentFile(), Log.CurrentLine());

      return nodeString;
    }

    /// <summary>
    /// Generates the xml node for a given xpath.
    /// Eg. xpath = psf:PrintTicket/psf:Feature
    ///     result = <psf:PrintTicket><psf:Feature></psf:Featre></psf:PrintTicket>
    /// 
    /// The method assumes that the first node will be same as one of the root element.
    /// </summary>
    /// <param name="doc">The XmlDocument instance used to carry on all xml node operations</param>
    /// <param name="parent">The node to build output xml node hierarchy</param>
    /// <param name="xpath">The xpath specify the node hierarchy to be added to the parent node</param>
    /// <returns>Reference to the deepest level node generated from node and xpath</returns>
    /// 
    private static XmlNode GenerateNodeFromXPath(XmlDocument doc, XmlNode parent, string xpath)
    {
      // Handles one path segment per call and recurses on the rest. Existing nodes are reused,
      // missing ones are created, an '@' segment takes the next segment as an attribute value, and
      // an '&' segment becomes text. An empty remainder returns the node reached, and that deepest
      // node is the result.
      Log.Enter("", "GenerateNodeFromXPath", Log.CurrentFile(), Log.CurrentLine());
      string[] parts = xpath.Trim(new char[] { '/' }).Split(new char[] { '/' });

      if (parts.Length == 0)
      {
        return parent;
      }

      string xpathChunkFirst = parts[0];

      if (string.IsNullOrEmpty(xpathChunkFirst))
      {
        return parent;
      }

      XmlNode thisNode = null;

      if (!xpathChunkFirst.StartsWith("Config:"))
      {
        // Lookup the node regardless if this node has been created or not
        // Support for single node only
        try
        {

          thisNode = parent.SelectSingleNode(xpathChunkFirst, _mngr);

          // Repeating elements are matched by the value two segments ahead. For parts
          // "psf:Feature/@name/psk:Foo/...", an existing Feature is reused only if its first
          // attribute is "psk:Foo"; otherwise a new sibling Feature is created.
          if ((xpathChunkFirst == FEATURE || xpathChunkFirst == SCOREDPROPERTY || xpathChunkFirst == PARAMETERINIT) && thisNode != null)
          {
            var thisNode1 = parent.SelectNodes(xpathChunkFirst, _mngr);
            bool found = false;

            foreach (XmlNode node in thisNode1)
            {
              if (node.Attributes.Item(0).InnerText == parts[2])
              {
                found = true;
                thisNode = node;

                break;
              }
            }
            if (!found)
            {
              thisNode = null;
            }
          }
        }
        catch (Exception ex)
        {
          Log.Exception(LogLevel.Error, ex, "", "GenerateNodeFromXPath", Log.CurrentFile(), Log.CurrentLine());
        }

        // If xpathChunkFirst is not present in parent, create it using xpathChunkFirst 
        if (thisNode == null)
        {
          // if xpathChunk child node is an attribute
          if (xpathChunkFirst.StartsWith("@"))
          {
            thisNode = parent;
            XmlAttribute attrib = doc.CreateAttribute(xpathChunkFirst.Substring(1));
            // The attribute's value segment is taken out of parts here, so the remainder built
            // below starts after it and no element is created for the value.
            parts = string.Join("/", parts, 1, (parts.Length - 1)).Trim(new char[] { '/' }).Split(new char[] { '/' });

            if (parts[0].StartsWith("&"))
              attrib.Value = parts[0].Substring(1);
            else
              attrib.Value = parts[0];
            // The attribute goes on the current element, and thisNode stays that element, so the
            // following segments become its children.
            parent.Attributes.Append(attrib);

          }
          // if xpathChunk child node is it's value
          else if (xpathChunkFirst.StartsWith("&"))
          {
            thisNode = parent;
            // Setting InnerText replaces the element's content, so "&5" makes the element's text
            // exactly "5".
            parent.InnerText = xpathChunkFirst.Substring(1);
          }
          else
          {
            try
            {
              string[] xpathNodeName = xpathChunkFirst.Trim(new char[] { '/' }).Split(new char[] { ':' });
              string NameSpace = _psfNS;
              // Only psf-prefixed names get the psf namespace; any other name is created with no
              // namespace. If creation throws, the error is logged and thisNode stays null.
              if (xpathNodeName[0] != "psf")
                NameSpace = null;

              thisNode = parent.AppendChild(doc.CreateNode(XmlNodeType.Element, xpathChunkFirst, NameSpace));
            }
            catch (Exception ex)
            {
              Log.Exception(LogLevel.Error, ex, "", "GenerateNodeFromXPath", Log.CurrentFile(), Log.CurrentLine());
            }
          }
        }
        else
        { // a node exists and if it is an attribute node then indicate that the parent note will be used next
          if (xpathChunkFirst.StartsWith("@"))
          {
            // The attribute already exists, so its value segment is skipped without being
            // overwritten, and the path goes on from the same element.
            thisNode = parent;

            // Remove the @ to be able to process rest of the xpath
            parts = string.Join("/", parts, 1, (parts.Length - 1)).Trim(new char[] { '/' }).Split(new char[] { '/' });
          }
        }
      }
      else
      {

        // A Config: segment holds name and value split at '&'. For example, "Config:Foo&Bar" gives
        // name "Config:Foo" and value "Bar", with the prefix kept in the name.
        string[] xpathNodeName = xpathChunkFirst.Split(new char[] { '&' });

        // always create property node even if this has to be duplicated
        thisNode = parent.AppendChild(doc.CreateNode(XmlNodeType.Element, "Properties", null));

        // Create Name attribute
        XmlAttribute propAname = doc.CreateAttribute(ATTRIBUTE_NAME);
        propAname.Value = xpathNodeName[0];
        // Create value attribute
        XmlAttribute propAvalue = doc.CreateAttribute("value");
        propAvalue.Value = xpathNodeName[1];

        // Attach attributes to node
        thisNode.Attributes.SetNamedItem(propAname);
        thisNode.Attributes.SetNamedItem(propAvalue);
      }

      // Drops the segment just handled; after the '@' branches the first part is the
      // already-consumed value, so it is skipped too.
      string queryString = string.Join("/", parts, 1, (parts.Length - 1));

      // Do the recursive search for next node until end of the xpath has been reached
      Log.Exit("", "GenerateNodeFromXPath", Log.CurrentFile(), Log.CurrentLine());
      return GenerateNodeFromXPath(doc, thisNode, queryString);
    }

    /// <summary>
    /// Function to parse optionXpath and return the scored properties of the option
    /// </summary>
    /// <param name="optionXPath">option xpath in config xml file </param>
    /// <param name="capsDoc">printer capability xml document</param>
    /// <param name="option">current option like psk:Reverse, psk:Forward </param>
    /// <param name="lockTypeXPath">Tells whether the option given is save/lock/default</param>
    /// <returns>returns the xml of the scored properties</returns>
    private static string AppendScoredProperties(string optionXPath, XmlDocument capsDoc, string option, string lockTypeXPath)
    {
      // Looks for the option XML feature whose OptionXPath matches the dictionary key. For each of
      // its ScoredProperty definitions, it reads the value that capsDoc holds for the chosen
      // option and writes it under the same lock section. Only the first matching feature is used,
      // and the return value is _xml as it stands after the last write.
      Log.Enter("", "AppendScoredProperties", Log.CurrentFile(), Log.CurrentLine());
      XmlNodeList nlOptionXpath = OptionXMLData.GetXml().SelectNodes("/Collections/Collection/Features/Feature/OptionXPath");

      foreach (XmlNode nlOption in nlOptionXpath)
      {
        if (nlOption.InnerText.TrimXPath().Equals(optionXPath))
        {
          XmlNode feature = nlOption.ParentNode;
          XmlNodeList scoredPropertiesNode = feature.SelectNodes(@"descendant::ScoredProperties/ScoredProperty");

          foreach (XmlNode scoredNode in scoredPropertiesNode)
          {
            string basePath = feature.SelectSingleNode(@"descendant::CapabilitiesXPath/CapXPath").InnerText.TrimXPath();

            // The capabilities path is narrowed to the chosen option. For example, a CapXPath
            // "/a/b", option psk:Reverse and a scored CapXPath "/c" give
            // "/a/b[@name=\"psk:Reverse\"]/c".
            basePath = basePath + "[@name=\"" + option + "\"]";
            basePath += scoredNode.SelectSingleNode(@"descendant::CapXPath").InnerText.TrimXPath();

            XmlNode scoredValue = capsDoc.SelectSingleNode(basePath, GetXMLManager(capsDoc));

            // A scored property with no match in the capabilities document is skipped, and the
            // others are still written.
            if (scoredValue != null)
            {
              string scoredValueXpath = scoredValue.InnerText.TrimXPath();

              Log.Msg(LogLevel.Verbose, "ScoredProperty found:" + scoredValueXpath, "AppendScoredProperties", Log.CurrentFile(), Log.CurrentLine());

              string optionXpath1 = scoredNode.SelectSingleNode(@"descendant::OptionXPath").InnerText.TrimXPath();

              // Uses the same "section + path + '&' + value" form as ConvertXpathToPrintTicket, so
              // the value lands in the same shared _doc tree.
              _xml = GenerateNodeFromXPath(lockTypeXPath + optionXpath1 + "&" + scoredValueXpath);
            }
          }
          break;
        }
      }
      Log.Exit("", "AppendScoredProperties", Log.CurrentFile(), Log.CurrentLine());
      return _xml;
    }

    /// <summary>
    /// This function changes the visibility of rest of the group based on visibility
    /// visibile
    /// </summary>
    /// <param name="featureName"></param>
    /// <param name="isVisible"></param>
    public static void ChangedGroupVisibility(string featureName, bool isVisible)
    {
      // Every group whose key's Item1 equals featureName is shown or collapsed. Only element
      // properties change here, not the dictionary itself, so enumerating the keys stays valid.
      foreach (Tuple<string, string> key in DicGroupVisibility.Keys)
      {
        if (key.Item1.Equals(featureName))
        {
          if (isVisible)
          {
            DicGroupVisibility[key].Visibility = Visibility.Visible;
          }
          else
          {
            DicGroupVisibility[key].Visibility = Visibility.Collapsed;
            // Collapsing a group also removes the configuration items linked to it.
            UpdateDictionary(key);
          }
        }
      }
    }

    /// <summary>
    /// Update Dictionary
    /// </summary>
    /// <param name="key"></param>
    private static void UpdateDictionary(Tuple<string, string> key)
    {
      // Removes, through SchemaCore, every item named by Item2 of a feature-visibility key whose
      // Item1 equals the group key's Item2. For example, group key (F, G) removes the item for C
      // when a key (G, C) exists.
      SchemaCore.GetCurrentConfigurations();

      // Remove Locked item corresponding to Initial
      foreach (var VARIABLE in DicFeatureVisibility.Keys)
      {
        if (VARIABLE.Item1 == key.Item2)
        {
          SchemaCore.DeleteItemFromDictionary(VARIABLE.Item2);
        }
      }
    }

    public static bool HasFeatureVisibility(string featureName, string optionName)
    {
      // Checks the group map, not the feature map, for an exact (featureName, optionName) pair;
      // matching is by tuple value equality.
      Tuple<string, string> key = new Tuple<string, string>(featureName, optionName);

      if (DicGroupVisibility.ContainsKey(key))
      {
        return true;
      }
      return false;
    }

    public static string EncodeSpecialXMLChar(string str)
    {

      // Replaces each double quote, '/' and '\' with its numeric entity, so "a/b" becomes
      // "a&#47;b". The order of replacement does not matter, because no replacement contains any
      // of these characters.
      foreach (var key in _xmlSpecialCharMap.Keys)
      {
        str = str.Replace(key, _xmlSpecialCharMap[key]);
      }
      return str;
    }

    public static Dictionary<string, Tuple<string, string>> EncodeDictionaryForSpecialXMLChar(
      Dictionary<string, Tuple<string, string>> dic)
    {
      // Enumerates a snapshot while assigning into dic, since changing a dictionary during its own
      // enumeration throws. The caller's dictionary is updated in place and is also returned.
      var dicTemp = new Dictionary<string, Tuple<string, string>>(dic);

      foreach (string key in dicTemp.Keys)
      {
        dic[key] =
        new Tuple<string, string>(EncodeSpecialXMLChar(dicTemp[key].Item1), dicTemp[key].Item2);
      }
      return dic;
    }

    public static string DecodeSpecialXMLChar(string str)
    {
      // The order matters. First &lt; and &gt; are decoded, then &amp;, then the numeric entities,
      // so "&amp;#47;" becomes "&#47;" and then "/", while "&amp;lt;" stops at "&lt;".
      foreach (var key in _xmlSpecialCharDecodeMap.Keys)
      {
        str = str.Replace(key, _xmlSpecialCharDecodeMap[key]);
      }

      str = str.Replace(@"&amp;", "&");

      foreach (var key in _xmlSpecialCharReverseMap.Keys)
      {
        str = str.Replace(key, _xmlSpecialCharReverseMap[key]);
      }

      return str;
    }

    public static Dictionary<string, Tuple<string, string>> DecodeDictionaryForSpecialXMLChar(
      Dictionary<string, Tuple<string, string>> dic)
    {
      // Same snapshot pattern as the encoding method, so the caller's dictionary is decoded in
      // place.
      var dicTemp = new Dictionary<string, Tuple<string, string>>(dic);

      foreach (string key in dicTemp.Keys)
      {
        dic[key] =
        new Tuple<string, string>(DecodeSpecialXMLChar(dicTemp[key].Item1), dicTemp[key].Item2);
      }
      return dic;
    }
  }
}
