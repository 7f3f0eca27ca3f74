using System;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace PackagingUtility.App.Common
{
    /// <summary>
    /// Checks of the addresses and paths the user types.
    /// </summary>
    public static class Utility
    {
        private const string hostNameRegex_ = @"^(([a-zA-Z0-9]|[a-zA-Z0-9][a-zA-Z0-9\-]*[a-zA-Z0-9])\.)*([A-Za-z0-9]|[A-Za-z0-9][A-Za-z0-9\-]*[A-Za-z0-9])$";
        private const string ipv4Regex_ = @"^((25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[1-9]?[0-9])\.){3}(25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[1-9]?[0-9])$";

        /// <summary>
        /// True for an IPv4 address in dotted form (four parts) or an IPv6 address.
        /// </summary>
        public static bool IsValidIp(string address)
        {
            if (String.IsNullOrEmpty(address))
            {
                return false;
            }
            if (Regex.IsMatch(address, ipv4Regex_))
            {
                return true;
            }
            IPAddress ip;
            return address.Contains(":") && IPAddress.TryParse(address, out ip) && ip.AddressFamily == AddressFamily.InterNetworkV6;
        }

        /// <summary>
        /// True for a host name of letters, digits and hyphens in dot-separated labels that is not
        /// all digits and dots (which would be a malformed address).
        /// </summary>
        public static bool IsValidHostName(string hostName)
        {
            if (String.IsNullOrEmpty(hostName) || hostName.Length > 255)
            {
                return false;
            }
            if (Regex.IsMatch(hostName, @"^[0-9.]+$"))
            {
                return false;
            }
            return Regex.IsMatch(hostName, hostNameRegex_);
        }

        /// <summary>
        /// True for \\server\share with an optional further path, server and share not empty and
        /// holding none of the characters Windows forbids in names.
        /// </summary>
        public static bool IsValidUNCPath(string path)
        {
            if (String.IsNullOrEmpty(path) || !path.StartsWith(@"\\"))
            {
                return false;
            }
            string[] parts = path.Substring(2).Split('\\');
            if (parts.Length < 2 || parts[0].Length == 0 || parts[1].Length == 0)
            {
                return false;
            }
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i].Length == 0 && i < parts.Length - 1)
                {
                    return false;
                }
                if (parts[i].IndexOfAny(new char[] { '/', ':', '*', '?', '"', '<', '>', '|' }) >= 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
