/*
 * Describes a printer port: its type, name and host address. A port is built empty, with a type,
 * or from XML carrying PORT_NAME and PORT_DESC. The tag and the localized display name are derived
 * from PortType; the parsed description is used only for types without a fixed tag. The
 * IDataErrorInfo indexer checks PortName and PortIpAddress by port type and returns a localized
 * message, or an empty string when the value passes. Clone gives an independent copy for editing.
 */
using PackagingUtility.App.Models;
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace PackagingUtility.App.Common
{
    public class PortInfo : IDataErrorInfo
    {
        /// <summary>
        /// Holds the PORT_DESC text or any value assigned to PortTypeTag; it is read back only for
        /// port types without a fixed tag.
        /// </summary>
        private string portTypeTag_ = string.Empty;
        public PortInfo()
        {
            PortType = PortTypes.UNKNOWN;
        }

        public PortInfo(PortTypes portType)
        {
            PortType = portType;
        }

        public PortInfo(string portInfoData, PortTypes portType)
        {
            // If parsing fails, PortType stays at the enum's default value rather than the one
            // passed in.
            ParsePortInfo(portInfoData, portType);
        }

        private void ParsePortInfo(string portInfoData, PortTypes portType)
        {
            using (ApiLogger logger = new ApiLogger())
            {
                try
                {
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.XmlResolver = null;
                    xDoc.LoadXml(portInfoData);
                    XmlElement rootElem = xDoc.DocumentElement;
                    if (rootElem != null)
                    {
                        // Only PORT_NAME and PORT_DESC among the root's child elements are used;
                        // others are ignored, and for repeated names the last one wins.
                        foreach (XmlElement node in rootElem.SelectNodes("*"))
                        {
                            if (node.Name.Equals("PORT_NAME"))
                            {
                                PortName = node.InnerText;
                            }
                            else if (node.Name.Equals("PORT_DESC"))
                            {
                                PortTypeTag = node.InnerText;
                            }
                        }
                        // Set after the loop, and only when a root element exists.
                        PortType = portType;
                    }
                }
                catch (Exception exp)
                {
                    // Malformed XML is logged, and the name and tag keep their earlier values.
                    Logger.Current.Error(exp.Message);
                }
            }
        }


        public PortTypes PortType{get;set;}
        public string PortName { get; set; }
        public string PortIpAddress { get; set; }

        public string PortTypeTag
        {
            get
            {
                var tag= "";
                // Fixed tags take precedence over the stored value, e.g. a TCP/IP port always
                // reports "Standard TCP/IP Port" whatever PORT_DESC said.
                switch (PortType)
                {
                    case PortTypes.USB:
                        tag="USB";
                        break;
                    case PortTypes.TRAVELPRINT:
                        // Prefixes the configured OEM value, so "X" gives "X Travel Print".
                        tag= ConfigDataModel.Current.GetValue("OEM")+" Travel Print";
                        break;
                    case PortTypes.STANDARD_TCP_IP:
                        tag = "Standard TCP/IP Port";
                        break;
                    case PortTypes.UNC:
                        tag = "Local Port";
                        break;
                    default:
                        // LOCAL, UNKNOWN and any other type not listed report the stored tag.
                        tag= this.portTypeTag_;
                        break;
                }
                return tag;
            }
            set
            {
                this.portTypeTag_ = value;
            }
        }

        public string PortDisplayName
        {
            get
            {
                string displayName = "";
                switch (PortType)
                {
                    case PortTypes.USB:
                        displayName = LocalizationModel.Current.GetLabel("LBL_USB");
                        break;
                    case PortTypes.TRAVELPRINT:
                         displayName = LocalizationModel.Current.GetLabel("LBL_TRAVELPRINT");
                        break;
                    case PortTypes.LOCAL:
                        displayName = LocalizationModel.Current.GetLabel("LBL_LOCALPORT");
                        break;
                    case PortTypes.STANDARD_TCP_IP:
                        displayName = LocalizationModel.Current.GetLabel("LBL_STANDARD_TCP_IP_PORT");
                        break;
                    case PortTypes.UNC:
                        displayName = LocalizationModel.Current.GetLabel("LBL_UNC");
                        break;
                    // Types with no label, such as UNKNOWN, display as an empty string.
                    default: 
                        break;
                } 
                return displayName;
            }
        }

        #region IDataErrorInfo Members

        public string Error
        {
            // No object-level error is ever reported; validation is per property through the
            // indexer.
            get { return ""; }
        }

        public string this[string columnName]
        {
            get
            {
                string errorMsg = string.Empty;

                try
                {
                    switch (columnName)
                    {
                        case "PortName":
                            
                            // For TCP/IP ports, names over 64 characters fail first, then names
                            // containing a comma. E.g. a 65-character name gets the length message
                            // even if it also has a comma.
                            if(PortType == PortTypes.STANDARD_TCP_IP)
                            {
                                if (PortName.Length > 64)
                                {
                                    errorMsg = LocalizationModel.Current.GetLabel("MSG_PORTNAME_LIMIT");
                                    break;
                                }
                            
                                if(PortName.Contains(','))
                                {
                                    errorMsg= LocalizationModel.Current.GetLabel("MSG_INVALID_PORT_NAME_CHARACTER");
                                    break;
                                }
                                errorMsg= string.Empty;
                                break;
                            }
                            
                            // For UNC ports, names over 255 characters fail, an empty name or a
                            // valid UNC path passes, and anything else gets the invalid-path
                            // message.
                            if(PortType==PortTypes.UNC)
                            {
                                if (PortName.Length > 255)
                                {
                                    errorMsg = LocalizationModel.Current.GetLabel("MSG_UNC_LIMIT");
                                    break;
                                }
                                else if(PortName.Length==0||Utility.IsValidUNCPath(PortName))
                                {
                                    errorMsg=string.Empty;
                                    break;
                                }
                                errorMsg=LocalizationModel.Current.GetLabel("MSG_INVALID_UNC");
                                break;
                            }
                            // Other port types have no name rules.
                            break;
                        case "PortIpAddress":
                            // Values over 255 characters fail; an empty value, a valid IP or a
                            // valid host name passes.
                            if (PortIpAddress.Length > 255)
                            {
                                errorMsg = LocalizationModel.Current.GetLabel("MSG_HOSTNAME_LIMIT");
                            }
                            else if(PortIpAddress.Length==0||Utility.IsValidIp(PortIpAddress) ||
                                Utility.IsValidHostName(PortIpAddress))
                            {
                                errorMsg=string.Empty;
                            }
                            else
                            {
                                errorMsg= LocalizationModel.Current.GetLabel("MSG_INVALID_IPHOST_NAME");
                            }
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception exp)
                {
                }
                // A null PortName or PortIpAddress throws inside the try, which is swallowed, so
                // the property counts as valid.
                return errorMsg;
            }
        }

        public PortInfo Clone()
        {
            // MemberwiseClone copies every field. They are strings and an enum, so setting the
            // clone's properties leaves the original unchanged.
            return this.MemberwiseClone() as PortInfo;
        }

        #endregion

   }
}
