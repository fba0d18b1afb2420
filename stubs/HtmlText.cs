// Helper of the SautinSoft stand-ins: the readable text of an HTML page, one string per line.
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

namespace SautinSoft
{
    static class HtmlText
    {
        public static List<string> Lines(string html)
        {
            string text = Regex.Replace(html, @"<(head|style|script)\b.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<(br|/p|/div|/tr|/h\d|/li|hr)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]*>", "");
            text = WebUtility.HtmlDecode(text).Replace("\r\n", "\n").Replace('\r', '\n');
            List<string> lines = new List<string>();
            foreach (string line in text.Split('\n'))
                lines.Add(Regex.Replace(line, @"[ \t\u00a0]+", " ").Trim());
            return lines;
        }
    }
}
