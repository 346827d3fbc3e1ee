namespace ObroDor.SYSAZA.CustomControl
{
    /// <summary>
    /// The remembered sign-in, kept encrypted in the program's settings; (false, "", "") clears it.
    /// </summary>
    public class EncryptedAccount
    {
        private SoftwareRegistry reg = new SoftwareRegistry();

        public void SetNameAndPassword(bool remember, string id, string password)
        {
            reg.SetValue("RememberAccount", remember.ToString());
            reg.SetProtectedValue("AccountID", id);
            reg.SetProtectedValue("AccountPassword", password);
        }
    }
}
