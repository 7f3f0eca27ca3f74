// Stand-in for the native DiscoveryModule behind part 002's IJWProxy (the module itself is outside
// code: it searches the network for printers and asks the Windows spooler for its ports).
// Here the printers and ports come from an XML file named by the environment variable
// PACKAGINGUTILITY_DISCOVERY_FILE (see Discovery.sample.xml); with no such file nothing is found.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace PackagingUtility.NativeModules
{
    public static class DiscoveryModule
    {
        public const string DISCOVERY_FILE_SETTING = "PACKAGINGUTILITY_DISCOVERY_FILE";

        private static readonly string[] deviceTags_ = { "IPADDRESS", "_1284STRID", "SERIESSTRID", "IPNAME", "MACUAA", "aioModelName" };

        /// <summary>
        /// In: &lt;DISCOVERY_PARAMS&gt;[&lt;UnicastAddress&gt;ip or host&lt;/UnicastAddress&gt;|&lt;RemoteSubnets&gt;ip:mask;...&lt;/RemoteSubnets&gt;]&lt;/DISCOVERY_PARAMS&gt;
        /// &lt;COLORTYPE_REQUIRED&gt;, &lt;UPD&gt;, &lt;MODEL_NAME&gt;series;...&lt;/MODEL_NAME&gt;, &lt;OEMBYTE&gt;.
        /// Out: &lt;DEVICES&gt; with one &lt;DEVICE&gt; per printer found (IPADDRESS, _1284STRID,
        /// SERIESSTRID, IPNAME, MACUAA, aioModelName) and, when asked for, a
        /// &lt;COLORTYPE&gt;ip:color;ip:mono;&lt;/COLORTYPE&gt; after them.
        /// A printer of the file is found when it is in the searched address or subnets (all of
        /// them when no address is given), its series is one of MODEL_NAME (when given) and its
        /// OEMBYTE, where the file names one, is the one asked for.
        /// </summary>
        public static string DiscoverDevices(string xmlIn)
        {
            XmlDocument input = new XmlDocument();
            input.LoadXml("<IN>" + xmlIn + "</IN>");
            XmlElement request = input.DocumentElement;

            string unicast = Text(request.SelectSingleNode("DISCOVERY_PARAMS/UnicastAddress"));
            string subnets = Text(request.SelectSingleNode("DISCOVERY_PARAMS/RemoteSubnets"));
            bool colorType = Text(request.SelectSingleNode("COLORTYPE_REQUIRED")).Equals("true", StringComparison.OrdinalIgnoreCase);
            string models = Text(request.SelectSingleNode("MODEL_NAME"));
            string oemByte = Text(request.SelectSingleNode("OEMBYTE"));

            List<string> seriesList = new List<string>();
            foreach (string series in models.Split(';'))
            {
                if (series.Trim().Length > 0)
                {
                    seriesList.Add(series.Trim());
                }
            }

            StringBuilder devices = new StringBuilder();
            StringBuilder colors = new StringBuilder();
            foreach (XmlElement device in ReadFile("DEVICE"))
            {
                string ip = Text(device.SelectSingleNode("IPADDRESS"));
                string host = Text(device.SelectSingleNode("IPNAME"));
                if (unicast.Length > 0)
                {
                    if (!unicast.Equals(ip, StringComparison.OrdinalIgnoreCase) && !unicast.Equals(host, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                }
                else if (subnets.Length > 0 && !InSubnets(ip, subnets))
                {
                    continue;
                }
                if (seriesList.Count > 0 && !seriesList.Contains(Text(device.SelectSingleNode("SERIESSTRID"))))
                {
                    continue;
                }
                string deviceOem = Text(device.SelectSingleNode("OEMBYTE"));
                if (deviceOem.Length > 0 && oemByte.Length > 0 && !deviceOem.Equals(oemByte, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                devices.Append("<DEVICE>");
                foreach (string tag in deviceTags_)
                {
                    devices.Append(Element(tag, Text(device.SelectSingleNode(tag))));
                }
                devices.Append("</DEVICE>");

                string color = Text(device.SelectSingleNode("COLORTYPE"));
                if (colorType && color.Length > 0)
                {
                    colors.Append(ip).Append(':').Append(color).Append(';');
                }
            }

            if (colorType)
            {
                devices.Append(Element("COLORTYPE", colors.ToString()));
            }
            return "<DEVICES>" + devices.ToString() + "</DEVICES>";
        }

        /// <summary>
        /// In: nothing. Out: &lt;PORTS&gt; with one &lt;PORT&gt; (PORT_NAME, PORT_DESC) per local port.
        /// </summary>
        public static string DiscoverLocalPorts(string xmlIn)
        {
            StringBuilder ports = new StringBuilder("<PORTS>");
            foreach (XmlElement port in ReadFile("PORT"))
            {
                ports.Append("<PORT>");
                ports.Append(Element("PORT_NAME", Text(port.SelectSingleNode("PORT_NAME"))));
                ports.Append(Element("PORT_DESC", Text(port.SelectSingleNode("PORT_DESC"))));
                ports.Append("</PORT>");
            }
            ports.Append("</PORTS>");
            return ports.ToString();
        }

        private static XmlNodeList ReadFile(string element)
        {
            XmlDocument file = new XmlDocument();
            string path = Environment.GetEnvironmentVariable(DISCOVERY_FILE_SETTING);
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                file.LoadXml("<DISCOVERY/>");
            }
            else
            {
                file.Load(path);
            }
            return file.DocumentElement.SelectNodes(element);
        }

        private static bool InSubnets(string ip, string subnets)
        {
            IPAddress address;
            if (!IPAddress.TryParse(ip, out address))
            {
                return false;
            }
            foreach (string subnet in subnets.Split(';'))
            {
                string[] parts = subnet.Split(':');
                IPAddress network, mask;
                if (parts.Length == 2 && IPAddress.TryParse(parts[0], out network) && IPAddress.TryParse(parts[1], out mask))
                {
                    byte[] a = address.GetAddressBytes();
                    byte[] n = network.GetAddressBytes();
                    byte[] m = mask.GetAddressBytes();
                    if (a.Length != n.Length || n.Length != m.Length)
                    {
                        continue;
                    }
                    bool match = true;
                    for (int i = 0; i < a.Length; i++)
                    {
                        match &= (a[i] & m[i]) == (n[i] & m[i]);
                    }
                    if (match)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static string Text(XmlNode node)
        {
            return node == null ? "" : node.InnerText.Trim();
        }

        private static string Element(string tag, string value)
        {
            return "<" + tag + ">" + System.Security.SecurityElement.Escape(value) + "</" + tag + ">";
        }
    }
}
