// Stand-in for Unity's UnityEngine.WWW (engine not available here): only the URL escaping.
using System.Text;

namespace UnityEngine
{
    public sealed class WWW
    {
        private const string Forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";

        private WWW() { }

        /// Escapes the UTF-8 bytes of s as Unity's EscapeURL does: a space becomes '+'; bytes
        /// outside printable ASCII and the characters @&;:<>=?"'/\!#%+$,{}|^[]` become %xx
        /// (lower-case hex); everything else is kept.
        public static string EscapeURL(string s)
        {
            if (s == null) return null;
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                if (b == (byte)' ')
                    sb.Append('+');
                else if (b < 32 || b > 126 || Forbidden.IndexOf((char)b) >= 0)
                    sb.Append('%').Append(b.ToString("x2"));
                else
                    sb.Append((char)b);
            }
            return sb.ToString();
        }
    }
}
