// Stand-in for Windows' WMI (System.Management), which Mono does not implement: only what
// SoftwareOptions.GetMACAddress calls. The instances are this machine's network interfaces,
// loopback left out, read through System.Net.NetworkInformation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace System.Management
{
    public class ManagementClass
    {
        // Only Win32_NetworkAdapterConfiguration is asked for
        public ManagementClass(string path)
        {
        }

        // One object for each network interface that is not loopback, as in
        // Win32_NetworkAdapterConfiguration
        public ManagementObjectCollection GetInstances()
        {
            List<ManagementObject> objects = new List<ManagementObject>();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    continue;

                ManagementObject mo = new ManagementObject();
                mo.Properties["IPEnabled"] = nic.OperationalStatus == OperationalStatus.Up &&
                    nic.GetIPProperties().UnicastAddresses.Count > 0;
                byte[] mac = nic.GetPhysicalAddress().GetAddressBytes();
                mo.Properties["MacAddress"] = BitConverter.ToString(mac).Replace("-", ":");
                objects.Add(mo);
            }
            return new ManagementObjectCollection(objects);
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> list)
        {
            objects = list;
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    public class ManagementObject : IDisposable
    {
        internal Dictionary<string, object> Properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get { return Properties[propertyName]; }
        }

        public void Dispose()
        {
        }
    }
}
