// Stand-in for BestHTTP's Socket.IO client (BestHTTP.SocketIO): it never connects, so no handler is ever called and nothing is sent.
using System;
using System.Collections.Generic;
using BestHTTP.SocketIO.Events;

namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}

namespace BestHTTP.SocketIO
{
    public enum SocketIOEventTypes { Connect, Event }

    public class SocketOptions
    {
        public bool AutoConnect { get; set; }
        public int ReconnectionAttempts { get; set; }
    }

    public class Packet
    {
        public string EventName { get; private set; }
        public string Payload { get; private set; }
    }

    public class Socket
    {
        public void On(string eventName, SocketIOCallback callback) { }

        public void On(SocketIOEventTypes type, SocketIOCallback callback) { }

        public void Off(SocketIOEventTypes type, SocketIOCallback callback) { }

        public void Emit(string eventName, params object[] args) { }
    }

    public class SocketManager
    {
        public enum States { Initial, Closed, Opening, Open }

        readonly Dictionary<string, Socket> _sockets = new Dictionary<string, Socket>();

        public States State { get; private set; }

        public SocketManager(Uri uri, SocketOptions options) { }

        public Socket Socket { get { return GetSocket("/"); } }

        public Socket GetSocket(string nsp)
        {
            if (!_sockets.TryGetValue(nsp, out var socket)) _sockets[nsp] = socket = new Socket();
            return socket;
        }

        // No server is reached: the manager stays unconnected.
        public void Open() { }

        public void Close() { State = States.Closed; }

        public void EmitAll(string eventName, params object[] args) { }
    }
}
