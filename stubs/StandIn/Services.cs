// Host/test-facing reset of every stand-in of outside code and services (not the engine's), so
// that each test and each host start begins fresh. Not part of any real service.
namespace StandIn
{
    public static class Services
    {
        /// <summary>
        /// Call before the first scene is built: it also forgets NetworkManager.Singleton.
        /// </summary>
        public static void Reset()
        {
            CirCl.Reset();
            Billing.Store.Reset();
            Unity.Services.Authentication.AuthenticationService.Reset();
            Unity.Services.Lobbies.LobbyService.Reset();
            Unity.Services.Relay.RelayService.Reset();
            Unity.Services.CloudSave.CloudSaveService.Reset();
            Unity.Netcode.NetworkManager.Singleton = null;
        }
    }
}
