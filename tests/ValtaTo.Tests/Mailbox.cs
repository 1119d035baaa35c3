using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ValtaTo.Tests
{
    /// <summary>
    /// Reads the messages the SMTP catcher of scripts/smtp.sh keeps in .run/mail/new, one file
    /// each.
    /// </summary>
    public static class Mailbox
    {
        public static readonly string Folder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../.run/mail/new"));

        /// <summary>
        /// The messages to the address, newest first, each as its headers and decoded body.
        /// </summary>
        public static List<string> To(string emailAddress)
        {
            string header = ("X-RcptTo: " + emailAddress).ToLower();
            return new DirectoryInfo(Folder).GetFiles().OrderByDescending(f => f.LastWriteTimeUtc)
                .Select(f => File.ReadAllText(f.FullName))
                .Where(text => text.Split('\n').Any(line => line.Trim().ToLower() == header))
                .Select(Decode).ToList();
        }

        /// <summary>The id in the newest e-mailed link to the page.</summary>
        public static string LinkId(string emailAddress, string page)
        {
            return Regex.Match(To(emailAddress).First(), Regex.Escape(page) + @"\?id=([0-9a-f-]{36})").Groups[1].Value;
        }

        private static string Decode(string message)
        {
            int split = message.IndexOf("\n\n");
            string headers = message.Substring(0, split), body = message.Substring(split).Trim();
            if (headers.Contains("Content-Transfer-Encoding: base64"))
            {
                body = Encoding.UTF8.GetString(Convert.FromBase64String(body.Replace("\r", "").Replace("\n", "")));
            }
            return headers + "\n\n" + body;
        }
    }
}
