using System;
using System.Text;

namespace ObroDor.SYSAZA.CustomControl
{
    public class Encryption
    {
        public static string EncodeStringToBase64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// The picture server expects its own fixed character shift of the id; that server is not
        /// here, so the text is passed on plain.
        /// </summary>
        public static string ShiftString(string text)
        {
            return text;
        }
    }
}
