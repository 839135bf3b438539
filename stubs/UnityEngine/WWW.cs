// Stand-in for UnityEngine.WWW: its URL escaping (UTF-8, spaces as "+").
namespace UnityEngine
{
    public class WWW
    {
        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
    }
}
