// Stand-in for System.Management and the WMI service off Windows: a class's instances are the
// DeviceIDs, one a line, in the file named by the variable WMI_<class name>; unset, there are none.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class SelectQuery(string className, string condition)
    {
        public string ClassName = className;
        public string Condition = condition;
    }

    public class ManagementObjectSearcher(SelectQuery query)
    {
        // Returns, in file order, the instances that satisfy terms "Property LIKE 'pattern'" joined by OR.
        public ManagementObjectCollection Get()
        {
            List<(string Property, Regex Pattern)> terms = new List<(string, Regex)>();
            foreach (string term in Regex.Split(query.Condition, @"\s+OR\s+", RegexOptions.IgnoreCase))
            {
                Match like = Regex.Match(term, @"^\s*(\w+)\s+LIKE\s+'(.*)'\s*$", RegexOptions.IgnoreCase);
                if (!like.Success)
                {
                    throw new NotSupportedException("Unsupported WQL condition: " + term);
                }
                // In a pattern % is any run of characters, _ any one, and \ makes the next one literal.
                string pattern = Regex.Replace(like.Groups[2].Value, @"\\(.)|.", m => m.Value == "%" ? ".*" : m.Value == "_" ? "." : Regex.Escape(m.Groups[1].Success ? m.Groups[1].Value : m.Value));
                terms.Add((like.Groups[1].Value, new Regex("^" + pattern + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline)));
            }
            string path = Environment.GetEnvironmentVariable("WMI_" + query.ClassName);
            List<ManagementBaseObject> matches = new List<ManagementBaseObject>();
            foreach (string line in path == null ? new string[0] : File.ReadAllLines(path))
            {
                ManagementBaseObject instance = new ManagementBaseObject();
                instance.Properties["DeviceID"] = new PropertyData { Value = line };
                if (terms.Exists(term => term.Pattern.IsMatch(instance.Properties[term.Property].Value.ToString())))
                {
                    matches.Add(instance);
                }
            }
            return new ManagementObjectCollection(matches);
        }
    }

    public class ManagementObjectCollection(List<ManagementBaseObject> instances)
    {
        public ManagementObjectEnumerator GetEnumerator() => new ManagementObjectEnumerator(instances);

        public class ManagementObjectEnumerator(List<ManagementBaseObject> instances)
        {
            private int index = -1;

            public ManagementBaseObject Current => instances[index];

            public bool MoveNext() => ++index < instances.Count;
        }
    }

    public class ManagementBaseObject
    {
        public Dictionary<string, PropertyData> Properties = new Dictionary<string, PropertyData>();
    }

    public class PropertyData
    {
        public object Value;
    }
}
