using RemoteConnection.Controls;

namespace ObroDor.SYSAZA.CustomControl
{
    public class ConfigInfo
    {
        /// <summary>
        /// The version of the remote-connection component.
        /// </summary>
        public string RelayVersion
        {
            get { return typeof(RemoteConnectionController).Assembly.GetName().Version.ToString(); }
        }
    }
}
