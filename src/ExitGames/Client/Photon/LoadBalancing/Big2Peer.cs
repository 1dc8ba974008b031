using ExitGames.Client.Photon;

using UnityEngine;

#if SUPPORTED_UNITY
    using ExitGames.Client.Photon.Encryption;
#endif


namespace ExitGames.Client.Photon.LoadBalancing
{
    public class Big2Peer : PhotonPeer
    {
        public Big2Peer(IPhotonPeerListener listener, ConnectionProtocol protocol) : base(listener, protocol)
        {
    
        }
    }
}
