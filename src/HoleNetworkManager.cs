/*
 * Starting a client loads the game through GameManager, and stopping one reloads it. The server
 * callbacks only call the base class.
 */
using UnityEngine;
using UnityEngine.Networking;
using LostPolygon.Apple.LocalMultiplayer.Networking;

public class HoleNetworkManager : AppleLocalMultiplayerNetworkManager
{
    public override void OnStartServer()
    {
        base.OnStartServer();
    }

    public override void OnServerReady(NetworkConnection connection)
    {
        base.OnServerReady(connection);
    }

    public override void OnStartClient(NetworkClient client)
    {
        base.OnStartClient(client);
        GameManager.Instance.LoadGame();
    }

    public override void OnStopClient()
    {
        base.OnStopClient();
        GameManager.Instance.ReloadGame();
    }
}
