// Stand-in for the relay service (Unity.Services.Relay and its models): allocations kept in this
// process, each with a generated join code. Not the real service; no traffic is relayed.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity.Services.Core;
using Unity.Services.Relay.Models;

namespace Unity.Services.Relay.Models
{
    /// <summary>
    /// The host's side of an allocation.
    /// </summary>
    public class Allocation
    {
        internal Allocation(Guid allocationId)
        {
            AllocationId = allocationId;
        }

        public Guid AllocationId { get; }
    }

    /// <summary>
    /// A client's side of an allocation, got through its join code.
    /// </summary>
    public class JoinAllocation
    {
        internal JoinAllocation(Guid allocationId)
        {
            AllocationId = allocationId;
        }

        internal Guid AllocationId { get; }
    }
}

namespace Unity.Services.Relay
{
    public class RelayServiceException : RequestFailedException
    {
        public RelayServiceException(int errorCode, string message) : base(errorCode, message)
        {
        }
    }

    /// <summary>
    /// The connection limit of an allocation is not enforced.
    /// </summary>
    public class RelayService
    {
        public static RelayService Instance { get; } = new RelayService();

        // Join code of each allocation.
        private readonly Dictionary<Guid, string> joinCodes = new Dictionary<Guid, string>();

        public Task<Allocation> CreateAllocationAsync(int maxConnections)
        {
            Guid allocationId = Guid.NewGuid();
            joinCodes.Add(allocationId, StandIn.Codes.New(joinCodes.ContainsValue));
            return Task.FromResult(new Allocation(allocationId));
        }

        /// <summary>
        /// The same code every time for the same allocation.
        /// </summary>
        public Task<string> GetJoinCodeAsync(Guid allocationId)
        {
            string joinCode;
            if (!joinCodes.TryGetValue(allocationId, out joinCode))
            {
                return Task.FromException<string>(new RelayServiceException(404, "No allocation has the id " + allocationId + "."));
            }
            return Task.FromResult(joinCode);
        }

        public Task<JoinAllocation> JoinAllocationAsync(string joinCode)
        {
            foreach (KeyValuePair<Guid, string> entry in joinCodes)
            {
                if (entry.Value == joinCode)
                {
                    return Task.FromResult(new JoinAllocation(entry.Key));
                }
            }
            return Task.FromException<JoinAllocation>(new RelayServiceException(404, "No allocation has the join code " + joinCode + "."));
        }

        /// <summary>
        /// Host/test-facing: forgets every allocation.
        /// </summary>
        public static void Reset()
        {
            Instance.joinCodes.Clear();
        }

    }
}

namespace Unity.Services.Relay.Http
{
    // Exists only so that the namespace Unity.Services.Relay.Http exists (src has a using of it).
    internal static class Placeholder
    {
    }
}
