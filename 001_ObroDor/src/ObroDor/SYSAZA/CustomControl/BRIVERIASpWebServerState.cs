/*
 * The three sign-in states: signed out, signed in, refused.
 */
namespace ObroDor.SYSAZA.CustomControl
{
    public enum BRIVERIASpWebServerState
    {
        Logout,
        LoginSuccess,
        LoginFailed
    }
}
