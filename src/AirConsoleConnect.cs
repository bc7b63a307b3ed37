/*
 * Finds serial-over-TCP servers on the local network with Bonjour and starts hub4com.exe to bridge
 * a local COM port to the chosen one. Load starts a browse for "_telnetcpcd._tcp"; ServiceFound
 * and ServiceLost keep the device drop-down and browseList in step. A Connect click either uses
 * the fixed default address or starts an asynchronous resolve kept in the resolver field.
 * ServiceResolved then stops that resolve, clears the field and calls doConnect, which builds the
 * hub4com command line.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Bonjour;
using System.Net.Sockets;
using System.IO.Ports;
using System.Diagnostics;

namespace AirConsoleConnect
{
    public partial class AirConsoleConnect : Form
    {
        static string EXE_NAME = "hub4com.exe";
        /// <summary>
        /// Used only when no service has been discovered, so only "Automatic" is listed.
        /// </summary>
        static string DEFAULT_HOSTNAME = "192.168.10.1";
        static int DEFAULT_PORT = 3696;
       
        /// <summary>
        /// Used when no entry is selected in the COM port list.
        /// </summary>
        static string DEFAULT_COM_PORT = "COM21";

        //Our core Bonjour objects
        DNSSDEventManager eventManager;
        DNSSDService service;
        DNSSDService browser = null;
        /// <summary>
        /// Holds the outstanding resolve; it is non-null only between a Connect click and the first
        /// result for it.
        /// </summary>
        DNSSDService resolver = null;

        

        public AirConsoleConnect()
        {
            InitializeComponent();
        }

        private void AirConsoleConnect_Load(object sender, EventArgs e)
        {
            // "Automatic" is the only item the designer adds, so index 0 always means automatic
            // and discovered names start at index 1.
            cbAirconsole.SelectedIndex = 0;
            // Ports are read once at load; a port that appears later is not listed until the form
            // is opened again.
            cbCOMPort.Items.AddRange(SerialPort.GetPortNames());

            eventManager = new DNSSDEventManager();
            eventManager.ServiceFound += ServiceFound;
            eventManager.ServiceLost += ServiceLost;
            eventManager.ServiceResolved += ServiceResolved;
            eventManager.OperationFailed += OperationFailed;

            service = new DNSSDService();
            // Browsing runs in the background and reports through the handlers registered above.
            browser = service.Browse(0, 0, "_telnetcpcd._tcp", null, eventManager);
        }

        /// <summary>
        /// Keeps what Resolve needs for one found name. Equals compares Name with the other
        /// object's ToString, so it also equals a plain string holding the same name.
        /// </summary>
        public class BrowseData
        {
            public uint InterfaceIndex;
            public string Name;
            public string Type;
            public string Domain;

            public override string ToString()
            {
                return Name;
            }

            public override bool Equals(object other)
            {
                bool equal = false;
                if (other != null)
                {
                    equal = Name == other.ToString();

                }
                return equal;
            }

            public override int GetHashCode()
            {
                return Name.GetHashCode();
            }

        }

        public class ResolveData
        {
            public uint InterfaceIndex;
            public string FullName;
            public string HostName;
            public int Port;
            public TXTRecord TxtRecord;

            public override string ToString()
            {
                return FullName;
            }

        }


        /// <summary>
        /// Keys are service names and match the drop-down entries after "Automatic".
        /// </summary>
        private Dictionary<string,BrowseData> browseList = new Dictionary<string, BrowseData>();

        // Browsing callback
        public void ServiceFound ( DNSSDService sref, DNSSDFlags flags, uint ifIndex, string serviceName, string regType, string domain )
        {
            // A name found again, such as on a second interface, is listed already.
            if (browseList.ContainsKey(serviceName)) return;
            cbAirconsole.Items.Add(serviceName);
            // hmm not a great way to store this, but we need this info to resolve, should be a better way...
            BrowseData bs = new BrowseData();
            bs.InterfaceIndex = ifIndex;
            bs.Name = serviceName;
            bs.Type = regType;
            bs.Domain = domain;

            browseList.Add(serviceName,bs);

        }

        /// <summary>
        /// The dictionary entry is removed only when the name was in the drop-down, so both
        /// collections change together.
        /// </summary>
        public void ServiceLost(DNSSDService sref, DNSSDFlags flags, uint ifIndex, string serviceName, string regType, string domain)
        {                      
            int cbIndex = cbAirconsole.Items.IndexOf(serviceName);
            if (cbIndex != -1)
            {                
               cbAirconsole.Items.Remove(serviceName);
               if (browseList.ContainsKey(serviceName))
               {
                   browseList.Remove(serviceName);
               }
            }
            
        }

        // Resolving callback
        public void ServiceResolved ( DNSSDService sref, DNSSDFlags flags, uint ifIndex, string fullName, string hostName, ushort port, TXTRecord txtRecord)
        {
            // hmm not a great way to store this, but we need this info when we connect, should be a better way...
            ResolveData rd = new ResolveData();
            rd.InterfaceIndex = ifIndex;
            rd.FullName = fullName;
            rd.HostName = hostName;
            rd.Port = port;
            rd.TxtRecord = txtRecord;

            // A result that arrives when no resolve is pending is dropped; clearing the field
            // before connecting means one resolve starts hub4com at most once.
            if (resolver == null) return;
            resolver.Stop();
            resolver = null;

            // The ushort port widens to int for doConnect.
            doConnect(hostName, port);
           
        }
        
        public void OperationFailed ( DNSSDService sref, DNSSDError error )
        {
            MessageBox.Show ( "Operation failed: error code: " + error, "Error" );
        }

        private void bnConnect_Click(object sender, EventArgs e)
        {
            if (cbAirconsole.Items.Count == 1) //only automatic is in the list
            {
                doConnect(DEFAULT_HOSTNAME, DEFAULT_PORT);
            }
            else 
            {
                string serviceName;
                // "Automatic" with discoveries picks the first found name; for items [Automatic,
                // A, B] at index 0 it uses A.
                if (cbAirconsole.SelectedIndex == 0)
                {
                    serviceName = cbAirconsole.Items[1].ToString();
                }
                else
                {
                    serviceName = cbAirconsole.Items[cbAirconsole.SelectedIndex].ToString();
                }
                
                try
                {
                    BrowseData data = null;
                    // A name absent from browseList starts nothing and shows no message.
                    if (browseList.TryGetValue(serviceName, out data))
                    {
                        // Resolution is asynchronous; the connection is made later in
                        // ServiceResolved.
                        // An earlier click's resolve that still waits is stopped first.
                        if (resolver != null) resolver.Stop();
                        resolver = service.Resolve(0,
                            data.InterfaceIndex, data.Name, data.Type,
                            data.Domain, eventManager);
                    }                  

                }
                catch
                {
                    // Covers exceptions thrown by Stop or Resolve.
                    MessageBox.Show("Failed to resolve Airconsole service on " + serviceName, "Error");
                }

            }
        }

        private void doConnect(string hostname, int port)
        {
            string com_port = DEFAULT_COM_PORT;
            // SelectedIndex is -1 when nothing is chosen, including when the machine has no ports.
            if (cbCOMPort.SelectedIndex != -1)
            {
                com_port = (string)cbCOMPort.SelectedItem;
            }

            // Both values go inside double-quoted arguments, so a quote in them would end the
            // argument early.
            if (hostname != null) hostname = hostname.Replace("\"", "");
            if (com_port != null) com_port = com_port.Replace("\"", "");

            string hub4COM_ARGS = "--create-filter=escparse,com,parse --create-filter=pinmap,com,pinmap:\"--rts=cts --dtr=dsr\" --create-filter=linectl,com,lc:\"--br=local --lc=local\" --add-filters=0:com --create-filter=telnet,tcp,telnet:\" --comport=client\" --create-filter=pinmap,tcp,pinmap:\"--rts=cts --dtr=dsr --break=break\" --create-filter=linectl,tcp,lc:\"--br=remote --lc=remote\" --add-filters=1:tcp --octs=off \"\\\\.\\" + com_port + "\" --use-driver=tcp \"*" + hostname + ":" + port + "\"";

            // The call returns once the process starts; the form keeps no handle, and each click
            // launches another hub4com.
            Process.Start(EXE_NAME, hub4COM_ARGS);
        }
    }
}
