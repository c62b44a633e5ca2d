using BELDANOR.Core.Channel;
using BELDANOR.Core.Enums;
using BELDANOR.Core.Types.Net;
using Serilog;
using System.Timers;

namespace BELDANOR.Core.Services.Networking
{
    /// <summary>
    /// Provides functionality for handling connections and messages using a NetClient within the ACC DRIVE Core application.
    /// </summary>
    public class NetClient
    {
        /// <summary>
        /// Occurs when the connection state changes.
        /// </summary>
        /// <remarks>This event is triggered whenever the connection to the server is established,
        /// disrupted, or otherwise changes its state. Handlers can use this event to respond to connection updates, such
        /// as retrying connections, updating UI, or logging connection events.</remarks>
        public event EventHandler<ConnectionStateEventArgs> ConnectionStateChanged;
        /// <summary>
        /// Occurs when telemetry data is received from the server.
        /// </summary>
        public event EventHandler<TelemetryEventArgs> TelemetryReceived;
        /// <summary>
        /// Occurs when the telemetry status changes.
        /// </summary>
        public event EventHandler<TelemetryStatusEventArgs> TelemetryStatusChanged;
        /// <summary>
        /// Occurs when a new strategy is received from another client.
        /// </summary>
        public event EventHandler<StrategyEventArgs> StrategyReceived;
        /// <summary>
        /// Occurs when user information has been updated and new data is received from the server.
        /// </summary>
        public event EventHandler<UsersUpdateEventArgs> UsersUpdated;
        /// <summary>
        /// Occurs when the team information has been updated.
        /// </summary>
        public event EventHandler<TeamUpdateEventArgs> TeamUpdated;
        /// <summary>
        /// Occurs when a new ping time is received with a heartbeat.
        /// </summary>
        public event EventHandler<PingEventArg> PingTimeUpdated;
        /// <summary>
        /// Occurs when the strategy is updated and new data has been received from the server.
        /// </summary>
        /// <remarks>The event provides details about the updated strategy through the <see cref="StrategyUpdateEventArgs"/>
        /// object.</remarks>
        public event EventHandler<StrategyUpdateEventArgs> StrategyUpdated;
        /// <summary>
        /// Occurs when a strategy history is received from the server.
        /// </summary>
        public event EventHandler<StrategyHistoryEventArgs> StrategyHistoryReceived;
        /// <summary>
        /// Occurs when a session update is received from the server.
        /// </summary>
        public event EventHandler<SessionUpdateEventArgs> SessionUpdateReceived;
        /// <summary>
        /// Occurs when the team information is reset to its default state.
        /// </summary>
        public event EventHandler TeamInfoReset;
        /// <summary>
        /// Occurs when a weather forecast is received.
        /// </summary>
        /// <remarks>The event handler receives a <see cref="WeatherForecast"/> object containing the latest forecast information.</remarks>
        public event Action<WeatherForecast>? WeatherForecastUpdate;
        /// <summary>
        /// Occurs when the collection of incidents is updated.
        /// </summary>
        /// <remarks>Subscribers can use this event to respond to changes in the incidents collection.
        /// The event handler receives the current incidents as a parameter, allowing for updates to
        /// user interfaces or logging as needed.</remarks>
        public event Action<Incidents>? IncidentsUpdate;
        /// <summary>
        /// Occurs when the track limit is updated.
        /// </summary>
        /// <remarks>Subscribers can use this event to respond to changes in the track limit.
        /// The event handler receives the updated value of the track limit as a parameter,
        /// allowing for updates to user interfaces or logging as needed.</remarks>
        public event Action<TrackLimit>? TrackLimitUpdate;

        /// <summary>
        /// TCP carries the login and most traffic. UDP is connected only after a successful login
        /// reply, and both channels feed OnMessageReceived.
        /// </summary>
        private readonly ChannelTcp _chTcp;
        private readonly ChannelUdp _chUdp;
        private readonly System.Timers.Timer _udpHeartbeat;
        private bool _isConnected;
        private bool _isConnecting;

        /// <summary>
        /// Holds information about the connection.
        /// </summary>
        private ConnectionInfo _connectionInfo;

        /// <summary>
        /// Gets a value indicating whether the connection is currently established.
        /// </summary>
        public bool IsConnected => _isConnected;

        /// <summary>
        /// Gets the username associated with the current server connection.
        /// </summary>
        public string Username => _connectionInfo.Username;

        /// <summary>
        /// -1 until the connection reply assigns an id, and back to -1 on disconnect. Every UDP
        /// heartbeat carries this value.
        /// </summary>
        private int _userID = -1;

        #region Constructor / Destructor

        /// <summary>
        /// Initializes a new instance of the NetClient class.
        /// </summary>
        public NetClient()
        {
            _chTcp = new ChannelTcp();
            _chTcp.MessageReceived += OnMessageReceived;
            _chTcp.HeartBeat += OnHeartBeat;
            _chTcp.Disconnected += OnDisconnect;

            _chUdp = new ChannelUdp();
            _chUdp.MessageReceived += OnMessageReceived;
            _chUdp.Disconnected += OnDisconnect;

            // AutoReset is true by default, so Elapsed repeats every 750 ms on the thread pool
            // until Stop.
            _udpHeartbeat = new System.Timers.Timer
            {
                Interval = 750/*ms*/
            };
            _udpHeartbeat.Elapsed += SendUdpHeartbeat;
        }
        #endregion

        #region Private Methodes
        private void SendUdpHeartbeat(object? sender, ElapsedEventArgs e)
        {
            Log.Information("Sending UDP ConnectionRequest");
            SendMessageUdp(new ConnectionUDP(_userID));
        }

        private void OnHeartBeat(object? sender, OnHeartBeatEventArgs e) => OnPingReceived(e.Ping);

        /// <summary>
        /// A drop on either channel closes both and clears the connection info and user id, so a
        /// later Connect starts from nothing. Only cancellation exceptions are caught here; any
        /// other exception propagates.
        /// </summary>
        private void OnDisconnect(object? sender, OnDisconnectEventArgs e)
        {
            try
            {
                Log.Error("Connection lost! {Message}", e.Message);

                _connectionInfo = default;
                _userID = -1;
                _udpHeartbeat.Stop();
                _chTcp.Close();
                _chUdp.Close();
                ClearConnectionState();
            }
            catch (TaskCanceledException ex)
            {
                Log.Error("Canceled {Message}", ex.Message);
            }
            catch (AggregateException aggEx)
            {
                Log.Error("Canceled {Message}", aggEx.Message);
            }
        }

        /// <summary>
        /// Raises Disconnected once per session. When the second channel reports its drop, both
        /// flags are already false and it returns.
        /// </summary>
        private void ClearConnectionState()
        {
            if (!_isConnected && !_isConnecting)
                return;

            _isConnected = false;
            _isConnecting = false;
            OnConnectionStateChanged(ConnectionState.Disconnected);
        }

        /// <summary>
        /// The first byte selects the type and the rest is read by that type's FromNetBytes.
        /// ConnectionUDP echoes are dropped silently and unknown types are only logged.
        /// </summary>
        private void OnMessageReceived(object? sender, OnMessageReceivedEventArgs e)
        {
            var message = new BinaryReader(new MemoryStream(e.Message));
            var type = (MessageType)message.ReadByte();
            switch (type)
            {
                case MessageType.Telemetry:
                    OnTelemetryReceived(Telemetry.FromNetBytes(message));
                    break;
                case MessageType.TelemetryStatus:
                    Log.Information("New TelemetryStatus received");
                    OnTelemetryStatusChanged(TelemetryStatus.FromNetBytes(message));
                    break;
                // Stops only the UDP heartbeat. The TCP channel and the connected state stay as
                // they are.
                case MessageType.Disconnection:
                    Log.Information("Server stopped broadcasting Telemetry");
                    _udpHeartbeat.Stop();
                    break;
                case MessageType.UserUpdate:
                    OnUsersUpdated(UsersUpdate.FromNetBytes(message));
                    Log.Information("Users Updated");
                    break;
                case MessageType.TeamUpdate:
                    OnTeamUpdated(TeamUpdate.FromNetBytes(message));
                    Log.Information("Team Updated");
                    break;
                case MessageType.Strategy:
                    var strategy = Strategy.FromNetBytes(message);
                    Log.Information("Recieved new Strategy from " + strategy.Sender);
                    OnStrategyReceived(strategy);
                    break;
                case MessageType.StrategyHistory:
                    OnStrategyHistory(StrategyHistory.FromNetByte(message));
                    break;
                case MessageType.StrategyUpdate:
                    Log.Information($"New Strategy Update revieved");
                    var update = StrategyUpdate.FromNetBytes(message);
                    OnStrategyUpdate(update);
                    break;
                case MessageType.ConnectionReply:
                    HandleConnectionResponse(message);
                    break;
                case MessageType.SessionUpdate:
                    var sUpdate = SessionUpdate.FromNetBytes(message);
                    OnSessionUpdate(sUpdate);
                    break;
                case MessageType.ResetTeamInfo:
                    OnTeamInfoReset();
                    break;
                case MessageType.WeatherInfo:
                    var wForecast = WeatherForecast.FromNetBytes(message);
                    WeatherForecastUpdate?.Invoke(wForecast);
                    break;
                case MessageType.Incidents:
                    var incident = Incidents.FromNetBytes(message);
                    IncidentsUpdate?.Invoke(incident);
                    break;
                case MessageType.TrackLimit:
                    var limit = TrackLimit.FromNetBytes(message);
                    TrackLimitUpdate?.Invoke(limit);
                    break;
                case MessageType.ConnectionUDP:
                    break;
                default:
                    Log.Information($"Unknown Type: {type}");
                    break;
            }
        }

        /// <summary>
        /// Success and failure both raise a state change. Only success opens UDP, to the same
        /// address and port as TCP.
        /// </summary>
        private void HandleConnectionResponse(BinaryReader message)
        {
            var response = ConnectionResponse.FromNetBytes(message);

            Log.Information("Response: {Massage}", response.Message);

            var state = response.Succes ? ConnectionState.Connected : ConnectionState.Disconnected;

            // The flags are set before the event, so handlers already see the new IsConnected.
            _isConnecting = false;
            _isConnected = response.Succes;
            OnConnectionStateChanged(state, response.Message);

            // The id is stored even on failure. That value lasts until the next reply or
            // disconnect.
            _userID = response.UserID;
            if (!_isConnected)
                return;

            _chUdp.Connect(_connectionInfo.Address, _connectionInfo.Port);
            _chUdp.ReceiveUdp();

            // Started last, so the first heartbeat already carries the assigned user id.
            _udpHeartbeat.Start();
        }


        #endregion

        #region Public Methods
        /// <summary>
        /// Initiates a connection to the server at the specified address and port using the provided username and
        /// password.
        /// </summary>
        /// <param name="address">The IP address or hostname of the server to connect to.</param>
        /// <param name="port">The port number on which the server is listening.</param>
        /// <param name="username">The username to use for authentication when connecting to the server.</param>
        /// <param name="psw">The password associated with the specified username for server authentication.</param>
        public void Connect(string address, int port, string username, string psw)
        {
            // Kept for the UDP connect after the reply and for Username.
            _connectionInfo = new() { Address = address, Port = port, Username = username, Password = psw };

            // Connecting is raised before the TCP attempt. _isConnecting is set only once TCP
            // connects, so a failed attempt raises Error and later never raises Disconnected.
            OnConnectionStateChanged(ConnectionState.Connecting);

            Log.Information("Try to connect to {Address}:{Port}", _connectionInfo.Address, _connectionInfo.Port);

            if (_chTcp.Connect(_connectionInfo.Address, _connectionInfo.Port))
            {
                Log.Information("Connect to {Address}:{Port}", _connectionInfo.Address, _connectionInfo.Port);
                _isConnecting = true;
                // The request goes out before receiving starts, and the reply is handled by
                // HandleConnectionResponse.
                SendMessage(new ConnectionRequest(_connectionInfo.Username, _connectionInfo.Password));
                _chTcp.Receive();
            }
            else
            {
                OnConnectionStateChanged(ConnectionState.Error, "Unable to connect!");
            }


        }

        /// <summary>
        /// Disconnects the current user from the session and logs the disconnection event.
        /// </summary>
        /// <remarks>This method sends a disconnect signal to the server and logs relevant information
        /// about the user and the disconnection process. If an error occurs during disconnection, the exception message
        /// is logged. This method does not throw exceptions.</remarks>
        public void Disconnect()
        {
            try
            {
                Log.Information("Trying to disconnect...");
                Log.Information("Disconnecting user: {Username}", _connectionInfo.Username);
                // Sends only the one-byte Disconnection message. Local state is cleared only in
                // OnDisconnect.
                _chTcp.Send([(byte)MessageType.Disconnection]);
            }
            catch (Exception ex)
            {
                Log.Error("Failed to send Disconnect... Error: {Error}", ex.Message);
            }
        }
        #endregion


        #region Messaging
        /// <summary>
        /// Sends a network message to the connected server.
        /// </summary>
        /// <param name="data"></param>
        public void SendMessage(IMessage data)
        {
            // Wire format is one type byte followed by the payload, the layout OnMessageReceived
            // reads back.
            using var ms = new MemoryStream();
            using var bw = new BinaryWriter(ms);
            bw.Write((byte)data.Type);
            data.ToNetBytes(bw);
            _chTcp.Send(ms.ToArray());
        }

        /// <summary>
        /// Sends a network message to the connected server via UDP.
        /// </summary>
        /// <param name="data"></param>
        public void SendMessageUdp(IMessage data)
        {
            using var ms = new MemoryStream();
            using var bw = new BinaryWriter(ms);
            bw.Write((byte)data.Type);
            data.ToNetBytes(bw);
            // Same layout as SendMessage but on the UDP channel, which is connected only after a
            // successful login reply.
            _chUdp.Send(ms.ToArray());
        }

        #endregion

        #region Event Subscriber
        /// <summary>
        /// Raises the <see cref="ConnectionStateChanged"/> event to notify subscribers of a connection state change.
        /// </summary>
        /// <param name="state">The new connection state.</param>
        /// <param name="message">An optional message describing the state change.</param>
        protected virtual void OnConnectionStateChanged(ConnectionState state, string message = null)
        {
            ConnectionStateChanged?.Invoke(this, new ConnectionStateEventArgs(state, message));
        }

        /// <summary>
        /// Raise the telemetry event with the received values
        /// </summary>
        /// <param name="telemetry"></param>
        protected virtual void OnTelemetryReceived(Telemetry telemetry)
        {
            TelemetryReceived?.Invoke(this, new TelemetryEventArgs { Telemetry = telemetry });
        }

        /// <summary>
        /// Raise the telemetry status event with the received status.
        /// </summary>
        /// <param name="telemetryStatus"></param>
        protected virtual void OnTelemetryStatusChanged(TelemetryStatus telemetryStatus)
        {
            TelemetryStatusChanged?.Invoke(this, new TelemetryStatusEventArgs { TelemetryStatus = telemetryStatus });
        }

        /// <summary>
        /// Raise the strategy event with the received values
        /// </summary>
        /// <param name="strategy"></param>
        protected virtual void OnStrategyReceived(Strategy strategy)
        {
            StrategyReceived?.Invoke(this, new StrategyEventArgs { Strategy = strategy });
        }

        /// <summary>
        /// Raise the UsersUpdateEventArgs with the updated list of users.
        /// </summary>
        /// <param name="usersUpdate"></param>
        protected virtual void OnUsersUpdated(UsersUpdate usersUpdate)
        {
            UsersUpdated?.Invoke(this, new UsersUpdateEventArgs { UsersUpdate = usersUpdate });
        }

        /// <summary>
        /// Raises the TeamUpdateEventArgs with the updated team information.
        /// </summary>
        /// <param name="teamUpdate"></param>
        protected virtual void OnTeamUpdated(TeamUpdate teamUpdate)
        {
            TeamUpdated?.Invoke(this, new TeamUpdateEventArgs { TeamUpdate = teamUpdate });
        }

        protected virtual void OnPingReceived(long pingTime)
        {
            PingTimeUpdated?.Invoke(this, new PingEventArg { Ping = pingTime });
        }

        /// <summary>
        /// Raise the strategie update event.
        /// </summary>
        /// <param name="update"></param>
        protected virtual void OnStrategyUpdate(StrategyUpdate update)
        {
            StrategyUpdated?.Invoke(this, new StrategyUpdateEventArgs { Update = update });
        }

        /// <summary>
        /// Raise the strategy history event.
        /// </summary>
        /// <param name="history"></param>
        protected virtual void OnStrategyHistory(StrategyHistory history)
        {
            StrategyHistoryReceived?.Invoke(this, new StrategyHistoryEventArgs { History = history });
        }

        /// <summary>
        /// Raise the session update event with the received session information.
        /// </summary>
        /// <param name="sessionUpdate"></param>
        protected virtual void OnSessionUpdate(SessionUpdate sessionUpdate)
        {
            SessionUpdateReceived?.Invoke(this, new SessionUpdateEventArgs { SessionUpdate = sessionUpdate });
        }

        protected virtual void OnTeamInfoReset()
        {
            TeamInfoReset?.Invoke(this, EventArgs.Empty);
        }
        #endregion
    }

    /// <summary>
    /// Defines the connection state.
    /// </summary>
    public class ConnectionStateEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the new connection state.
        /// </summary>
        public ConnectionState State { get; }
        /// <summary>
        /// Gets the optional message describing the state change.
        /// </summary>
        public string? Message { get; }

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="state"></param>
        /// <param name="message"></param>
        public ConnectionStateEventArgs(ConnectionState state, string message)
        {
            State = state;
            Message = message;
        }
    }

    /// <summary>
    /// Defines the telemetry data received by the server.
    /// </summary>
    public class TelemetryEventArgs : EventArgs
    {
        /// <summary>
        /// Sets the received telemetrie data.
        /// </summary>
        public Telemetry Telemetry { get; set; }
    }

    /// <summary>
    /// Defines the telemetry status received by the server.
    /// </summary>
    public class TelemetryStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Sets the received telemetrie status.
        /// </summary>
        public TelemetryStatus TelemetryStatus { get; set; }
    }

    /// <summary>
    /// Defines the strategy received by the server.
    /// </summary>
    public class StrategyEventArgs : EventArgs
    {
        /// <summary>
        /// Sets the received strategy.
        /// </summary>
        public Strategy Strategy { get; set; }
    }

    /// <summary>
    /// Defines the UsersUpdateEventArgs received by the server.
    /// </summary>

    public class UsersUpdateEventArgs : EventArgs
    {
        /// <summary>
        /// Sets the received user update information.
        /// </summary>
        public UsersUpdate UsersUpdate { get; set; }
    }

    /// <summary>
    /// Defines the TeamUpdateEventArgs received by the server.
    /// </summary>
    public class TeamUpdateEventArgs : EventArgs
    {
        /// <summary>
        /// Sets the received team update information.
        /// </summary>
        public TeamUpdate TeamUpdate { get; set; }
    }

    /// <summary>
    /// Defines the ping time received with a heartbeat.
    /// </summary>
    public class PingEventArg : EventArgs
    {
        /// <summary>
        /// Sets the received ping time.
        /// </summary>
        public long Ping { get; set; }
    }


    /// <summary>
    /// Provides data for events related to strategy updates, including the update information encapsulated in a
    /// StrategyUpdate instance.
    /// </summary>
    public class StrategyUpdateEventArgs : EventArgs
    {
        /// <summary>
        /// Sets the strategy update.
        /// </summary>
        public StrategyUpdate Update { get; set; }
    }

    /// <summary>
    /// Provides data for events related to the retrieval of strategy history.
    /// </summary>
    public class StrategyHistoryEventArgs : EventArgs
    {
        /// <summary>
        /// Sets the strategy history.
        /// </summary>
        public StrategyHistory History { get; set; }
    }
}
