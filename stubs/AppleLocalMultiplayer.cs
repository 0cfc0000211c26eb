// Stand-in for the Apple local multiplayer plugin (LostPolygon.Apple.LocalMultiplayer.Networking): no peers can be found here, so a session is the host alone.
using UnityEngine.Networking;

namespace LostPolygon.Apple.LocalMultiplayer.Networking
{
    /// <summary>The plugin's network manager; here it is the plain host-only NetworkManager.</summary>
    public class AppleLocalMultiplayerNetworkManager : NetworkManager { }
}
