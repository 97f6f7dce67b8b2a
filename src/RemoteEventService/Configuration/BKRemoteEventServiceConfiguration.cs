/*
 * Builds the remote event service from these settings: a null service when disabled, a mock
 * component on a new GameObject when UseMock is set, and otherwise a BKRemoteEventService over the
 * chosen channels. IsEnabled is checked before UseMock, and the providers are used only by the
 * real channels.
 */
using System;
using System.Collections.Generic;
using BoardKings.RemoteEventService.Generic;
using BoardKings.RemoteEventService.OpLogs;
using BoardKings.RemoteEventService.SocketIO;
using BoardKings.Tutorial.Server;
using BoardKings.Tutorial.Server.Realtime;
using MideRel.Configuration.Interfaces;
using UnityEngine;

namespace BoardKings.RemoteEventService.Configuration
{
    public class BKRemoteEventServiceConfiguration : IConfigurable
    {
        public string ServiceUri { get; set; }
        public bool IsEnabled { get; set; }
        public bool UseMock { get; set; }
        public bool UseOpLogsChannel { get; set; }
        public bool UseSocketIoChannel { get; set; }
        public bool UseTutorialChannel { get; set; }

        public IBKRemoteEventService Instantiate(IOpLogEventProvider opLogEventProvider, ITutorialEventProvider tutorialEventProvider)
        {
            IBKRemoteEventService toReturn = null;
            if (!IsEnabled)
            {
                 return new BKNullEventService();
            }
            if (UseMock)
            {
                GameObject mockRemoteEventService = new GameObject("RemoteEventServiceMock");
                toReturn = mockRemoteEventService.AddComponent<BKMockRemoteEventService>();
            }
            else
            {
                var channels = new List<IRemoteEventChannel>();
                // Parsed whenever the real service is built, even with Socket.IO off, so
                // ServiceUri must then hold a valid absolute URI or this throws.
                Uri serviceUri = new Uri(ServiceUri);
                
                // Channels are added in this fixed order; with all three flags off, the service
                // gets no channels and logs a warning.
                if (UseSocketIoChannel)
                {
                    channels.Add(new SocketIORemoteEventChannel(serviceUri));
                }
                if (UseOpLogsChannel)
                {
                    channels.Add(new GameServerOpLogEventChannel(opLogEventProvider));
                }
                if (UseTutorialChannel)
                {
                    channels.Add(new TutorialRealtimeEventChannel(tutorialEventProvider));
                }
                toReturn = new BKRemoteEventService(channels.ToArray());
            }
            return toReturn;
        }
    }
}
