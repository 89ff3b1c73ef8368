// Stand-in for System.Management, whose WMI Mono lacks. It serves only Win32_Processor's
// ProcessorId, read from /proc/cpuinfo; any other class has no instances.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace System.Management
{
    public class ManagementClass
    {
        private readonly string _path;

        public ManagementClass(string path)
        {
            _path = path;
        }

        /// <summary>
        /// For Win32_Processor, one instance per processor listed in /proc/cpuinfo.
        /// </summary>
        public ManagementObject[] GetInstances()
        {
            // The instances come back as an array, where System.Management returns a
            // ManagementObjectCollection.
            List<ManagementObject> instances = new List<ManagementObject>();
            if (_path != "Win32_Processor" || !File.Exists("/proc/cpuinfo"))
                return instances.ToArray();

            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines("/proc/cpuinfo"))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                {
                    fields[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    continue;
                }
                AddProcessor(instances, fields);
                fields = new Dictionary<string, string>();
            }
            AddProcessor(instances, fields);
            return instances.ToArray();
        }

        private static void AddProcessor(List<ManagementObject> instances, Dictionary<string, string> fields)
        {
            if (!fields.ContainsKey("processor"))
                return;
            // x86 names its processor by family, model and stepping; Arm by implementer, variant,
            // part and revision.
            string[] keys = fields.ContainsKey("cpu family")
                ? new[] { "cpu family", "model", "stepping" }
                : new[] { "CPU implementer", "CPU variant", "CPU part", "CPU revision" };
            string id = "";
            foreach (string key in keys)
            {
                string value;
                if (fields.TryGetValue(key, out value))
                    id += ParseNumber(value).ToString("X2");
            }
            ManagementObject processor = new ManagementObject();
            processor.Properties["ProcessorId"] = new PropertyData(id);
            instances.Add(processor);
        }

        private static long ParseNumber(string value)
        {
            long number;
            if (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return long.Parse(value.Substring(2), NumberStyles.HexNumber);
            return long.TryParse(value, out number) ? number : 0;
        }
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, PropertyData> _properties = new Dictionary<string, PropertyData>();

        /// <summary>
        /// A plain dictionary here, where System.Management has a PropertyDataCollection.
        /// </summary>
        public Dictionary<string, PropertyData> Properties
        {
            get { return _properties; }
        }
    }

    public class PropertyData
    {
        private readonly object _value;

        public PropertyData(object value)
        {
            _value = value;
        }

        public object Value
        {
            get { return _value; }
        }
    }
}
