// Stand-in for Apple's Bonjour SDK for Windows (the COM library over the mDNSResponder service):
// only the members that AirConsoleConnect calls, doing the DNS-SD work through Makaretu.Dns.Multicast.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Makaretu.Dns;

namespace Bonjour
{
    public enum DNSSDFlags { None = 0 }

    public enum DNSSDError { NoNetworkInterface = 1 }

    public class TXTRecord { }

    public delegate void BrowseEventHandler(DNSSDService sref, DNSSDFlags flags, uint ifIndex, string serviceName, string regType, string domain);
    public delegate void ResolveEventHandler(DNSSDService sref, DNSSDFlags flags, uint ifIndex, string fullName, string hostName, ushort port, TXTRecord txtRecord);
    public delegate void OperationFailedEventHandler(DNSSDService sref, DNSSDError error);

    /// <summary>
    /// Raises the events of the operations started with it on the thread that created it.
    /// </summary>
    public class DNSSDEventManager
    {
        readonly SynchronizationContext context = SynchronizationContext.Current ?? new SynchronizationContext();

        public event BrowseEventHandler ServiceFound;
        public event BrowseEventHandler ServiceLost;
        public event ResolveEventHandler ServiceResolved;
        public event OperationFailedEventHandler OperationFailed;

        internal void Browsed(DNSSDService op, bool found, string serviceName, string regType)
        {
            Post(op, () => (found ? ServiceFound : ServiceLost)?.Invoke(op, 0, 0, serviceName, regType, "local."));
        }

        internal void Resolved(DNSSDService op, string fullName, string hostName, ushort port)
        {
            Post(op, () => ServiceResolved?.Invoke(op, 0, 0, fullName, hostName, port, new TXTRecord()));
        }

        internal void Failed(DNSSDService op, DNSSDError error)
        {
            Post(op, () => OperationFailed?.Invoke(op, error));
        }

        // A callback that is queued when its operation stops is dropped.
        void Post(DNSSDService op, Action raise)
        {
            context.Post(_ => { if (!op.stopped) raise(); }, null);
        }
    }

    /// <summary>
    /// Starts browse and resolve operations; each operation is a DNSSDService of its own.
    /// </summary>
    public class DNSSDService
    {
        MulticastService mdns;
        internal volatile bool stopped;

        public DNSSDService Browse(DNSSDFlags flags, uint ifIndex, string regType, string domain, DNSSDEventManager eventManager)
        {
            var op = new DNSSDService();
            var type = DomainName.Join(new DomainName(regType), new DomainName(domain ?? "local"));
            var present = new HashSet<DomainName>();
            op.mdns = new MulticastService();
            var discovery = new ServiceDiscovery(op.mdns);
            // Answers come once per interface and again and again: each instance is reported once.
            discovery.ServiceInstanceDiscovered += (s, e) =>
            {
                lock (present)
                    if (e.ServiceInstanceName.Parent() == type && present.Add(e.ServiceInstanceName))
                        eventManager.Browsed(op, true, e.ServiceInstanceName.Labels[0], regType);
            };
            discovery.ServiceInstanceShutdown += (s, e) =>
            {
                lock (present)
                    if (present.Remove(e.ServiceInstanceName))
                        eventManager.Browsed(op, false, e.ServiceInstanceName.Labels[0], regType);
            };
            op.Start(eventManager, () => discovery.QueryServiceInstances(type));
            return op;
        }

        public DNSSDService Resolve(DNSSDFlags flags, uint ifIndex, string serviceName, string regType, string domain, DNSSDEventManager eventManager)
        {
            var op = new DNSSDService();
            var name = DomainName.Join(new DomainName(new[] { serviceName }), new DomainName(regType), new DomainName(domain ?? "local"));
            int resolved = 0;
            op.mdns = new MulticastService();
            op.mdns.AnswerReceived += (s, e) =>
            {
                var srv = e.Message.Answers.Concat(e.Message.AdditionalRecords).OfType<SRVRecord>().FirstOrDefault(r => r.Name == name);
                if (srv != null && Interlocked.Exchange(ref resolved, 1) == 0)
                    eventManager.Resolved(op, name.ToString(), srv.Target.ToString(), srv.Port);
            };
            op.Start(eventManager, () => op.mdns.SendQuery(name, DnsClass.IN, DnsType.SRV));
            return op;
        }

        public void Stop()
        {
            stopped = true;
            mdns?.Stop();
        }

        // Asks on each network interface as it is found; with none, the operation fails.
        void Start(DNSSDEventManager eventManager, Action ask)
        {
            if (!MulticastService.GetNetworkInterfaces().Any())
            {
                eventManager.Failed(this, DNSSDError.NoNetworkInterface);
                return;
            }
            mdns.NetworkInterfaceDiscovered += (s, e) => ask();
            mdns.Start();
        }
    }
}
