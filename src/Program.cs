/*
 * Queries WMI for Plug and Play devices whose DeviceID begins with either of two USB
 * vendor/product ID prefixes, and reports the first match. Each step prints its label before
 * running and "OK." after, so a failure shows which step threw. Exit code 0 means the search
 * finished, found or not; -1 means an exception occurred.
 */
using System;
using System.Management;

class Program
{
    static int Main(string[] args)
    {
        try
        {
            Console.WriteLine("Start searching for audio board...");
            Console.Write("- Generate SelectQuery: ");
            // In WQL, % matches any trailing text, and the doubled C# backslashes reach the query
            // as an escaped literal backslash.
            SelectQuery query = new SelectQuery("Win32_PnPEntity", "DeviceID LIKE 'USB\\\\VID_0A4A&PID_CF04\\\\%' OR DeviceID LIKE 'USB\\\\VID_0A4A&PID_CF05\\\\%'");
            Console.WriteLine("OK.");
            Console.Write("- Generate ManagementObjectSearcher: ");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
            Console.WriteLine("OK.");
            Console.Write("- Retrieve ManagementObjectCollection: ");
            ManagementObjectCollection collection = searcher.Get();
            Console.WriteLine("OK.");
            Console.Write("- Retrieve enumerator: ");
            ManagementObjectCollection.ManagementObjectEnumerator enumerator = collection.GetEnumerator();
            Console.WriteLine("OK.");

            Console.Write("- Advance enumerator to first device: ");
            // MoveNext returns false on an empty result; only the first device is read, so any
            // further matches are ignored.
            bool isDeviceConnected = enumerator.MoveNext();
            Console.WriteLine("OK.");
            if (isDeviceConnected)
            {
                Console.Write("- Access first device: ");
                ManagementBaseObject device = enumerator.Current;
                Console.WriteLine("OK.");
                Console.Write("- Extract DeviceID: ");
                string deviceId = device.Properties["DeviceID"].Value.ToString();
                Console.WriteLine("OK.");
                Console.WriteLine("Successfully detected Audio Board: " + deviceId);
            }

            return 0;
        }
        catch (Exception exception)
        {
            Console.WriteLine("");
            // Walks the InnerException chain so wrapped causes are printed too.
            while (exception != null)
            {
                Console.WriteLine("");
                Console.WriteLine("[" + exception.GetType() + "] " + exception.Message);
                Console.WriteLine(exception.StackTrace);
                exception = exception.InnerException;
            }
            return -1;
        }
    }
}
