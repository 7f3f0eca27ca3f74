/*
 * Plain holder for a manufacturer's name, OEM byte, print and fax object names and selection flag;
 * nothing validates them.
 */
using PackagingUtility.App.Models;

namespace PackagingUtility.App.Common
{
    public class ManufacturerInfo
    {
        public ManufacturerInfo()
        {
        }

        public string ManufacturerName { get; set; }
        public string OemByte { get; set; }
        public string PrintObjectName { get; set; }
        public string FaxObjectName { get; set; }
        public bool IsOEMSelected { get; set; }

    }
}
