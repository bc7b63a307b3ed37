/*
 * xUnit tests that drive the form through its named controls and check the bridge arguments read
 * back from hub4com.log. xUnit builds a new instance for each test, so every test gets a new form
 * and an empty log. Devices are advertised over multicast DNS with random instance names. WaitFor
 * pumps messages so that the form's browse and resolve callbacks can run while a test waits.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Makaretu.Dns;
using Xunit;

namespace AirConsoleConnect.Tests
{
    // The form as Program.Main opens it, on the LAN of stubs/lan.sh; hub4com.log is the bridge.
    public class AirConsoleConnectTests : IDisposable
    {
        readonly AirConsoleConnect form = new AirConsoleConnect();

        public AirConsoleConnectTests()
        {
            // The relative hub4com.log paths below resolve against the test binaries' folder.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            File.Delete("hub4com.log");
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        ComboBox Devices => (ComboBox)form.Controls["cbAirconsole"];
        ComboBox Ports => (ComboBox)form.Controls["cbCOMPort"];

        /// <summary>
        /// Before anything is written this returns an empty array, so conditions can poll without
        /// throwing.
        /// </summary>
        static string[] Log() => File.Exists("hub4com.log") ? File.ReadAllLines("hub4com.log") : new string[0];

        void Connect() => ((Button)form.Controls["bnConnect"]).PerformClick();

        // Pumps the form's messages until the condition holds, for ten seconds unless told otherwise.
        static bool WaitFor(Func<bool> condition, int seconds = 10)
        {
            // The condition is checked before the deadline, so one that already holds returns true
            // at once; otherwise it is polled every 20 ms.
            for (var end = DateTime.Now.AddSeconds(seconds); !condition(); Thread.Sleep(20))
            {
                if (DateTime.Now > end) return false;
                Application.DoEvents();
            }
            return true;
        }

        /// <summary>
        /// A GUID in "N" format is 32 hex digits, so no two tests or runs share an instance name.
        /// </summary>
        static ServiceProfile Device(ushort port) => new ServiceProfile("console-" + Guid.NewGuid().ToString("N"), "_telnetcpcd._tcp", port);

        static ServiceDiscovery Advertise(ServiceProfile device)
        {
            var lan = new ServiceDiscovery();
            lan.Advertise(device);
            lan.Mdns.Start();
            // Announcing right after start lets the form see the device without waiting for its
            // own query.
            lan.Announce(device);
            return lan;
        }

        [Fact]
        public void StartSelectsAutomaticAndListsTheSerialPorts()
        {
            Assert.Equal("Automatic", Devices.SelectedItem);
            // Both the contents and the order must match.
            Assert.Equal(SerialPort.GetPortNames(), Ports.Items.Cast<string>());
        }

        [Fact]
        public void DeviceIsListedWhileItIsOnTheLan()
        {
            var device = Device(3696);
            using (var lan = Advertise(device))
            {
                Assert.True(WaitFor(() => Devices.Items.Contains(device.InstanceName.ToString())));
                // The same name found again, as on a second interface, stays one entry.
                form.ServiceFound(null, 0, 2, device.InstanceName.ToString(), "_telnetcpcd._tcp", "local.");
                // Two items means "Automatic" plus the one device.
                Assert.Equal(2, Devices.Items.Count);
                lan.Unadvertise(device);
                // Unadvertising sends the goodbye that takes the entry off the list.
                Assert.True(WaitFor(() => Devices.Items.Count == 1));
            }
        }

        [Fact]
        public void ConnectWithoutDeviceBridgesThePortToTheDefaultAddress()
        {
            Connect();
            Assert.True(WaitFor(() => Log().Contains("*192.168.10.1:3696")));
            // With no port chosen, the port argument, third from the end, names COM21.
            Assert.EndsWith(@"\.\COM21", Log()[Log().Length - 3]);

            File.Delete("hub4com.log");
            // This makes sure index 0 exists on a machine that has no serial ports.
            if (Ports.Items.Count == 0) Ports.Items.Add("COM7");
            Ports.SelectedIndex = 0;
            Connect();
            Assert.True(WaitFor(() => Log().Length > 0));
            Assert.EndsWith(@"\.\" + Ports.SelectedItem, Log()[Log().Length - 3]);
        }

        // "Automatic" takes the first device found, else the chosen one; one click, one bridge.
        [Fact]
        public void ConnectBridgesToTheResolvedDevice()
        {
            var devices = new[] { Device(4711), Device(4712) };
            using (Advertise(devices[0]))
            using (Advertise(devices[1]))
            {
                Assert.True(WaitFor(() => Devices.Items.Count == 3));
                foreach (int chosen in new[] { 0, 2 })
                {
                    File.Delete("hub4com.log");
                    Devices.SelectedIndex = chosen;
                    // Math.Max maps "Automatic" (0) to the first listed device at index 1; index 2
                    // maps to itself.
                    var device = devices.Single(d => Devices.Items[Math.Max(chosen, 1)].Equals(d.InstanceName.ToString()));
                    Connect();
                    var port = device.Resources.OfType<SRVRecord>().Single().Port;
                    // For the first device the expected line is "*" + HostName + ":4711".
                    var bridge = "*" + device.HostName + ":" + port;
                    Assert.True(WaitFor(() => Log().Contains(bridge)));
                    // A second reply to the same click starts no second bridge.
                    form.ServiceResolved(null, 0, 0, device.FullyQualifiedName.ToString(), device.HostName.ToString(), port, null);
                    // A condition that never holds turns this into a two-second pump, which gives
                    // a second bridge time to appear.
                    WaitFor(() => false, 2);
                    // Exactly one such line means hub4com was started once.
                    Assert.Single(Log(), "--use-driver=tcp");
                }
            }
        }
    }
}
