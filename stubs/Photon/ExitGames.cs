// Stand-in for Photon's client library (Photon3Unity3D): the ExitGames.Client.Photon types the game names.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's property table.</summary>
    public class Hashtable : Dictionary<object, object> { }

    public enum ConnectionProtocol { Udp, Tcp }

    public enum DebugLevel { OFF, ERROR, WARNING, INFO, ALL }
}
