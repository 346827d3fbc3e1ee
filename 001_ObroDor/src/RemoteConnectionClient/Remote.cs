/*
 * Starts a remote connection for a device id through the application's shared connection client,
 * passing an empty second argument, and keeps the id it was last given.
 */
namespace RemoteConnectionClient
{
    public class Remote
    {
        string deviceid = "";
        public Remote()
        {

        }
        public void StartClient(string strDeviceid)
        {
            deviceid = strDeviceid;

            (System.Windows.Application.Current as ObroDor.SYSAZA.CustomControl.App).userRemoteConnectionClient.StartRemoteConnection(deviceid, "");
        }
    }
}
