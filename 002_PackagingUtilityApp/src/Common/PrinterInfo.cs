/*
 * Represents one printer to be set up, tying together user-entered data, the discovered device,
 * the port and the driver package, and raising PropertyChanged for the values a view shows. The
 * copy constructor gives the copy its own user data by round-tripping it through XML, while
 * device, port and driver are shared. ToXmlData builds the XML fragment describing the printer.
 * Its file-save form leaves out the driver name and the port display text.
 */
using PackagingUtility.App.Models;
using System;
using System.ComponentModel;

namespace PackagingUtility.App.Common 
{
    public class PrinterInfo : INotifyPropertyChanged
    {
        private bool isDeleting_;
        private bool isDefault_;
        private PrinterUserInfo printerUserInfo_;

        public PrinterInfo()
        {
        }

        public PrinterInfo(PrinterInfo prnInfo)
        {
            // The source must have UserData set. Its XML is wrapped in PRINTER_INFO and parsed
            // into a new PrinterUserInfo, so edits to the copy's user data do not reach the
            // original.
            string xData = prnInfo.UserData.ToXmlData();
            xData = XmlStringParser.set(xData, "PRINTER_INFO");
            this.printerUserInfo_= new PrinterUserInfo(xData);

            // Device, Port and Driver are the same instances as the source's, so changing a port
            // through one printer shows in the other.
            this.Device=prnInfo.Device;
            this.Port = prnInfo.Port;
            this.Driver = prnInfo.Driver;
            this.isDefault_ = prnInfo.IsDefault;
            this.PrinterImage = prnInfo.PrinterImage;
            this.isDeleting_ = prnInfo.IsDeleting;
        }

        public PrinterUserInfo UserData
        {
            get          
            {
                return printerUserInfo_;
            }
            set
            {
                this.printerUserInfo_=value;
                OnPropertyChanged("UserData");
                // The image depends on the user data's IsShared flag, so bindings to it are told
                // to refresh as well.
                OnPropertyChanged("PrinterImage");
            }
        }
        
        public DeviceInfo Device { get; set; }
        public PortInfo Port { get; set; }
        public MsiApplicationInfo Driver { get; set; }
        public bool IsDefault
        {
            get             
            {
                return isDefault_;
            }
            set
             {
                 this.isDefault_ = value;
                 OnPropertyChanged("IsDefault");
             }
        }

        /*Printer Image Details*/

        public string PrinterImage
        {
           get
            {
                string imageType = "";
                // Picks one of two relative image paths by IsShared; UserData must be set.
                if (UserData.IsShared)
                {
                    imageType = "\\res\\images\\shared_printer.png";
                }
                else
                {
                    imageType = "\\res\\images\\normal_printer.png";
                }
                return imageType ;
            }
            // Assignments are ignored; the value is always derived.
            set
           {
           }
        }

        //Delete Operation
        public bool IsDeleting
        {
            get
            {
                return this.isDeleting_;
            }
            set
            {
                this.isDeleting_ = value;
                OnPropertyChanged("IsDeleting");
            }
        }

        //INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        public string ToXmlData()
        {
            // The default form also includes the display-only elements.
            return ToXmlData(false);
        }

        public string ToXmlData(bool filesave)
        {
            string xmlData = "";
            xmlData = XmlStringParser.set(ConfigDataModel.Current.GetValue("OEM"), "OEM");
            // OEM_NAME is written only when a manufacturer is selected.
            if (ConfigDataModel.GetSelectedManufacturer() != null)
            {
                xmlData += XmlStringParser.set(ConfigDataModel.GetSelectedManufacturer().ManufacturerName, "OEM_NAME");
            }
            // Driver must be set; DRIVER_ID is written for every printer.
            xmlData += XmlStringParser.set(this.Driver.DriverId, "DRIVER_ID");
            xmlData += UserData.ToXmlData(filesave);
            // Written in lower case, as "true" or "false".
            xmlData += XmlStringParser.set(this.IsDefault.ToString().ToLower(), "SET_DEFAULT");
            if (this.Port != null)
            {
                if (this.Port.PortType == PortTypes.STANDARD_TCP_IP)
                {
                    // With no discovered device, the host name comes from the address typed into
                    // the port. Otherwise the device supplies host name, series, model and IP.
                    if (Device == null)
                    {
                        xmlData += XmlStringParser.set(this.Port.PortIpAddress, "HOST_NAME");
                    }
                    else
                    {
                        xmlData += XmlStringParser.set(Device.HostName, "HOST_NAME");
                        xmlData += XmlStringParser.set(Device.SeriesName, "PRINTER_SERIES_NAME");
                        xmlData += XmlStringParser.set(Device.ModelName, "PRINTER_MODEL_NAME");
                        xmlData += XmlStringParser.set(Device.IpAddress, "IPADDRESS");
                    }
                }
                // Type and name are written for every port type; with no port, no port elements
                // appear.
                xmlData += XmlStringParser.set(this.Port.PortTypeTag, "PORT_TYPE");
                xmlData += XmlStringParser.set(this.Port.PortName, "PORT_NAME");
            }
            // With filesave true, DRIVER_NAME and PORT_DISPLAY are left out.
            if (!filesave)
            {
                xmlData += XmlStringParser.set(this.Driver.DriverName, "DRIVER_NAME");
                if (Port != null)
                {
                    xmlData += XmlStringParser.set(PortDisplay(), "PORT_DISPLAY");
                }
            }
            return xmlData;
        }

        // the converter is a WPF type: kept out of ToXmlData so that the file data needs no WPF
        private string PortDisplay()
        {
            Converters.PortDisplayConverter pCov = new Converters.PortDisplayConverter();
            // The whole printer is passed to the converter; a result that is not a string becomes
            // null.
            return pCov.Convert(this, typeof(PrinterInfo), null, null) as string;
        }
    }
}
