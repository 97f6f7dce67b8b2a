/*
 * Connects the game to a testing automation server over Socket.IO and answers its queries. If
 * automation is disabled, Initialize destroys the connector. Otherwise it builds the server URI,
 * keeps the connector across scene loads, registers handlers, opens the connection and adds the
 * game's extended query handlers. Each incoming Query event carries a JSON request, which is run
 * through the query engine, and the JSON result is sent back as a QueryResponse event.
 */
using System;
using UnityEngine;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using JaldeLia.TestingAutomation;
using JaldeLia.TestingAutomation.Queries;

namespace BoardKings.Automation
{
	public class BKTestingAutomationConnector : TestingAutomationConnector
	{
		public BKTestingAutomationConnector()
		{
		}

		protected override void Start()
		{ 	
			// noop. The connection is set up in Initialize.
		}

		private SocketManager _manager;

		private string _automationServerAddress;
		
		private string _automationServerPort;

		private string _automationServerUriTemplate;

		[SerializeField]
		private string _namespace = string.Empty;
		
		/// <summary>
		/// Uses the manager's default socket when no namespace is set in the inspector, otherwise
		/// the socket for that namespace.
		/// </summary>
		private Socket CurrentSocket
		{
			get
			{
				if (string.IsNullOrEmpty(_namespace))
				{
					return _manager.Socket;
				}

				return _manager.GetSocket(_namespace);
			}
		}
		
		public void Initialize(AutomationTestingConfiguration configuration)
		{
			if (!configuration.IsEnabled)
			{
				Destroy(gameObject);
				return;
			}
			
			InitializeConnectionInfo(configuration.ServerAddress, configuration.ServerPort, configuration.ServerUriTemplate);
			
			DontDestroyOnLoad(this);			
			SetupConnection();
			SetupExtendedQueries();
		}

		private void InitializeConnectionInfo(string serverAddress, string serverPort, string uriTemplate)
		{
			_automationServerAddress = serverAddress;
			_automationServerPort = serverPort;
			_automationServerUriTemplate = uriTemplate;
		}
		
		private void SetupConnection()
		{
			string uriTemplate = _automationServerUriTemplate;
			string fullURI = string.Format(uriTemplate, _automationServerAddress, _automationServerPort);

			Debug.Log("Connecting to testing automation server: " + _automationServerAddress + ":" + _automationServerPort);

            // AutoConnect is off so that the event handlers below are attached before Open starts
            // connecting.
            _manager = new SocketManager(new Uri(fullURI), new SocketOptions
            {
              AutoConnect = false,
			  ReconnectionAttempts = 10
            });

			CurrentSocket.On("connect", OnConnect);
			CurrentSocket.On("Query", OnQueryReceive);

			_manager.Open();
		}
		
		private void OnConnect(Socket socket, Packet packet, params object[] objs)
		{
			CurrentSocket.Emit("OnConnect");
		}
		
		private void OnQueryReceive(Socket socket, Packet packet, params object[] objs)
		{
			// The request JSON is taken from the last event argument.
			object singleArg = objs[objs.Length-1];                                		
			string json = (string) singleArg;
			QueryRequest request = LitJson.JsonMapper.ToObject<QueryRequest>(json);
			QueryResponse response = _queryEngine.Query(request);
			string responseJson = LitJson.JsonMapper.ToJson(response);

			CurrentSocket.Emit("QueryResponse", responseJson);
		}

		private void SetupExtendedQueries()
		{
			_queryEngine.RegisterExtendedQueryHandler(new ExtendedQueries.ExtendedQuerySelectAvatarHandler());
			_queryEngine.RegisterExtendedQueryHandler(new ExtendedQueries.ExtendedQueryBKUserDataHandler());
		}

		private void OnDestroy()
		{
			// Null when the connector was destroyed on the disabled path before any connection was
			// made.
			if (_manager == null)
			{
				return;
			}

			_manager.Close();
		}
		
		private readonly QueryEngine _queryEngine = new QueryEngine();
	}
}
