// Stand-in for the remote-connection SDK and its relay (RemoteConnection.Controls). The SDK and the
// relay servers are not rebuilt: this library keeps the members the program calls, raises the
// events a session would raise with no peer to answer, and keeps the rest as state only.
using System;
using System.Threading;

namespace RemoteConnection.Controls
{
    public struct NATNL_UPNP_PORT
    {
        public int port;
    }

    public struct UPNP_CONFIG
    {
        public NATNL_UPNP_PORT[] user_ports;
        public int flag;
    }

    public struct SIP_SERVER
    {
        public string sip;
    }

    public struct STUN_SERVER
    {
        public string stun;
    }

    public struct TURN_SERVER
    {
        public string turn;
    }

    public class RemoteConnectionController
    {
        public enum CONNECT_EVENT
        {
            CONNECTION_AIRSERVER_OK,
            CONNECTION_AIRSERVER_CANNOT_CONNECT,
            CONNECTION_DEVICE_TICKET_CHANGED,
            CONNECTION_REMOTE_CONNECT_ENABLED,
            CONNECTION_RECONNECT_FROM_EXIT,
            CONNECTION_DEVICE_REG_SUCCESS,
            CONNECTION_USER_CALL_CANCEL,
            CONNECTION_VNC_START,
            CONNECTION_CALLEE_NOTIFY_HOST,
            CONNECTION_CALL_TIMEOUT,
            CONNECTION_REMOTE_CONNECT_DISABLE,
            CONNECTION_CALLER_NO_VALID,
            CONNECTION_CALL_REJECTED_NOT_VALID,
            CONNECTION_CALL_REJECTED_RETRY,
            CONNECTION_START_CALL_DEVICE,
            CONNECTION_UAC_START_TIMER
        }

        public class StatusChangeEventArgs : EventArgs
        {
            public CONNECT_EVENT event_code;

            public StatusChangeEventArgs(CONNECT_EVENT code)
            {
                event_code = code;
            }
        }

        public delegate void StatusChangeEventHandler(object sender, StatusChangeEventArgs e);

        /// <summary>Events of the calling side (this device asks for a session).</summary>
        public event StatusChangeEventHandler UACChanged;
        /// <summary>Events of the relay account (sign-in, registration).</summary>
        public event StatusChangeEventHandler UASChanged;

        public bool ApproveConnection = true;
        public string DeviceName = "";
        public string RemoteUserName = "";

        /// <summary>How long a call waits for a peer before CONNECTION_CALL_TIMEOUT.</summary>
        private const int CallTimeout = 5000;

        private uint sipCount;
        private Timer callTimer;

        public RemoteConnectionController(string account, string ticket, uint sip_num, SIP_SERVER[] sips,
            uint stun_num, STUN_SERVER[] stuns, uint turn_num, TURN_SERVER[] turns,
            int p1, int p2, int p3, int p4, int p5, UPNP_CONFIG upnp)
        {
            sipCount = sip_num;
        }

        /// <summary>
        /// Signs in to the relay: OK when at least one relay server was given.
        /// </summary>
        public void InitRemoteConnection()
        {
            CONNECT_EVENT code = sipCount > 0 ? CONNECT_EVENT.CONNECTION_AIRSERVER_OK : CONNECT_EVENT.CONNECTION_AIRSERVER_CANNOT_CONNECT;
            new Thread(() => Raise(UASChanged, code)) { IsBackground = true }.Start();
        }

        public void DeinitRemoteConnection()
        {
            StopRemoteConnection();
        }

        public void RegDevice()
        {
        }

        public void Close()
        {
            StopRemoteConnection();
        }

        /// <summary>
        /// Calls the device: the timer starts at once, and as no peer answers here the call times
        /// out unless StopRemoteConnection comes first.
        /// </summary>
        public void StartRemoteConnection(string deviceid, string password)
        {
            Raise(UACChanged, CONNECT_EVENT.CONNECTION_UAC_START_TIMER);
            lock (this)
            {
                callTimer?.Dispose();
                callTimer = new Timer(state => Raise(UACChanged, CONNECT_EVENT.CONNECTION_CALL_TIMEOUT), null, CallTimeout, Timeout.Infinite);
            }
        }

        public void StopRemoteConnection()
        {
            lock (this)
            {
                callTimer?.Dispose();
                callTimer = null;
            }
        }

        private void Raise(StatusChangeEventHandler handler, CONNECT_EVENT code)
        {
            handler?.Invoke(this, new StatusChangeEventArgs(code));
        }
    }
}
