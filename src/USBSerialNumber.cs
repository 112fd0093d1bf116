using System;
using System.Management;

namespace DalviVik
{
    /// <summary>
    /// Hardware identifiers read through WMI, for the licence check. Where WMI does not answer
    /// the calls throw, and the caller counts that as no match.
    /// </summary>
    public class USBSerialNumber
    {
        private static readonly string[] cpuProps = { "ProcessorId", "Name", "Manufacturer", "MaxClockSpeed" };
        private static readonly string[] diskProps = { "Model", "Manufacturer", "Signature", "TotalHeads", "SerialNumber", "Size" };
        private static readonly string[] baseProps = { "Manufacturer", "Product", "SerialNumber", "Version" };

        /// <summary>
        /// For a drive name such as "E:" returns its disk's serial number (what 1) or model (what 2).
        /// </summary>
        public string getUSBINFOFromDriveLetter(string driveLetter, int what)
        {
            foreach (ManagementObject part in Query("ASSOCIATORS OF {Win32_LogicalDisk.DeviceID='" + driveLetter + "'} WHERE AssocClass=Win32_LogicalDiskToPartition"))
            {
                foreach (ManagementObject disk in Query("ASSOCIATORS OF {Win32_DiskPartition.DeviceID='" + part["DeviceID"] + "'} WHERE AssocClass=Win32_DiskDriveToDiskPartition"))
                {
                    return Convert.ToString(disk[what == 1 ? "SerialNumber" : "Model"]);
                }
            }
            return "";
        }

        /// <summary>The n-th (1-based) of cpuProps from Win32_Processor.</summary>
        public string cpuId(int n)
        {
            return First("Win32_Processor", cpuProps[n - 1]);
        }

        /// <summary>The n-th (1-based) of diskProps from Win32_DiskDrive.</summary>
        public string diskId(int n)
        {
            return First("Win32_DiskDrive", diskProps[n - 1]);
        }

        /// <summary>The n-th (1-based) of baseProps from Win32_BaseBoard.</summary>
        public string baseId(int n)
        {
            return First("Win32_BaseBoard", baseProps[n - 1]);
        }

        public string macId()
        {
            foreach (ManagementObject mo in Query("SELECT MACAddress FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = TRUE"))
            {
                return Convert.ToString(mo["MACAddress"]);
            }
            return "";
        }

        private static string First(string wmiClass, string prop)
        {
            foreach (ManagementObject mo in Query("SELECT " + prop + " FROM " + wmiClass))
            {
                string v = Convert.ToString(mo[prop]);
                if (v != "") return v;
            }
            return "";
        }

        private static ManagementObjectCollection Query(string wql)
        {
            return new ManagementObjectSearcher(wql).Get();
        }
    }
}
