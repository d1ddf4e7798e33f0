// Stand-in for the Revit API external services (Autodesk.Revit.DB.ExternalService) and the
// DirectContext3D drawing-server interface: a registry of servers kept in memory, with the active set.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ExternalService
{
    public interface IExternalServer
    {
        Guid GetServerId();
    }

    public partial class ExternalServiceId
    {
        internal ExternalServiceId(Guid g) { Guid = g; }
        public Guid Guid { get; }
    }

    public static partial class ExternalServices
    {
        public static partial class BuiltInExternalServices
        {
            public static ExternalServiceId DrawingServer { get; } = new ExternalServiceId(new Guid("a5e1d8e2-0000-4000-8000-000000000001"));
        }
    }

    public partial class ExternalService
    {
        internal readonly Dictionary<Guid, IExternalServer> servers = new Dictionary<Guid, IExternalServer>();
        public ExternalServiceId ServiceId { get; internal set; }
        public void AddServer(IExternalServer server) => servers[server.GetServerId()] = server;
        public IList<Guid> GetRegisteredServerIds() => servers.Keys.ToList();
    }

    public partial class MultiServerService : ExternalService
    {
        private List<Guid> active = new List<Guid>();
        public IList<Guid> GetActiveServerIds() => new List<Guid>(active);
        public void SetActiveServers(IList<Guid> ids) => active = ids.Where(servers.ContainsKey).Distinct().ToList();
        public IExternalServer GetServer(Guid id) => servers.TryGetValue(id, out var s) ? s : null;
        public void RemoveServer(Guid id)
        {
            servers.Remove(id);
            active.Remove(id);
        }
    }

    public static partial class ExternalServiceRegistry
    {
        private static readonly Dictionary<Guid, ExternalService> services = new Dictionary<Guid, ExternalService>();
        public static ExternalService GetService(ExternalServiceId id)
        {
            if (!services.TryGetValue(id.Guid, out var s))
                services[id.Guid] = s = new MultiServerService { ServiceId = id };
            return s;
        }
    }
}

namespace Autodesk.Revit.DB.DirectContext3D
{
    /// <summary>A server that draws in the views; the host asks it for the box it draws in.</summary>
    public interface IDirectContext3DServer : ExternalService.IExternalServer
    {
        Outline GetBoundingBox(View dBView);
    }
}
