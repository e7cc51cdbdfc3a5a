/*
 * Declares a server socket exposing its local endpoint and a Start call.
 */
using System.Net;

namespace CameraCompanion.Media.StreamingSessions.Private
{
    internal interface IServerSocket
    {
        IPEndPoint GetLocalEndPoint();

        void Start();
    }
}
