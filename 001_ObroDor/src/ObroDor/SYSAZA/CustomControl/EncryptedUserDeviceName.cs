namespace ObroDor.SYSAZA.CustomControl
{
    /// <summary>
    /// The name this device shows to others, kept encrypted in the program's settings.
    /// </summary>
    public class EncryptedUserDeviceName
    {
        private SoftwareRegistry reg = new SoftwareRegistry();

        public string GetUserDeviceName()
        {
            return reg.GetProtectedValue("UserDeviceName");
        }

        public void SetUserDeviceName(string name)
        {
            reg.SetProtectedValue("UserDeviceName", name);
        }
    }
}
