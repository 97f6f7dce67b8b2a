// Stand-in for BestHTTP's Socket.IO client (BestHTTP.SocketIO): it reaches no server. The host plays the server: it sees the
// manager last opened and its address, delivers events to the handlers as the socket would, and reads what was sent.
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
        internal Packet(string eventName) { EventName = eventName; }

        public string EventName { get; private set; }
        public string Payload { get; private set; }
    }

    public class Socket
    {
        readonly Dictionary<string, SocketIOCallback> _handlers = new Dictionary<string, SocketIOCallback>();

        // What the socket sent, for the host.
        public readonly List<(string EventName, object[] Args)> Sent = new List<(string, object[])>();

        public void On(string eventName, SocketIOCallback callback) { _handlers[eventName] = _handlers.GetValueOrDefault(eventName) + callback; }

        // The host side: an event from the server, delivered to its handlers as the socket delivers it.
        public void Deliver(string eventName, params object[] args)
        {
            if (_handlers.TryGetValue(eventName, out var handlers)) handlers(this, new Packet(eventName), args);
        }

        public void On(SocketIOEventTypes type, SocketIOCallback callback) { }

        public void Off(SocketIOEventTypes type, SocketIOCallback callback) { }

        public void Emit(string eventName, params object[] args) { Sent.Add((eventName, args)); }
    }

    public class SocketManager
    {
        public enum States { Initial, Closed, Opening, Open }

        readonly Dictionary<string, Socket> _sockets = new Dictionary<string, Socket>();

        public States State { get; private set; }

        // The manager last opened, for the host.
        public static SocketManager Opened { get; set; }

        public Uri Uri { get; }

        public SocketManager(Uri uri, SocketOptions options) { Uri = uri; }

        public Socket Socket { get { return GetSocket("/"); } }

        public Socket GetSocket(string nsp)
        {
            if (!_sockets.TryGetValue(nsp, out var socket)) _sockets[nsp] = socket = new Socket();
            return socket;
        }

        // No server is reached: the manager stays unconnected.
        public void Open() { Opened = this; }

        public void Close() { State = States.Closed; }

        public void EmitAll(string eventName, params object[] args) { }
    }
}
