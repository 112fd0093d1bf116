// Stand-in for Microsoft.Office.Interop.Outlook (the Outlook program driven through COM), which
// cannot be had here. Only what src/MainForm.DailyRun.cs calls. Send writes each message into its own
// subfolder of the outbox folder: message.txt (To, Subject, Attachments, a blank line, then the
// HTML body, or the plain body when no HTML body was set) and a copy of every attached file.
// The outbox folder is the environment variable OUTLOOK_OUTBOX when set, otherwise the relative
// folder "OutlookOutbox" under the current directory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType { olMailItem = 0 }

    public enum OlBodyFormat { olFormatHTML = 2 }

    public class Application
    {
        public NameSpace GetNamespace(string Type) { return new NameSpace(); }
        public object CreateItem(OlItemType ItemType) { return new MailItem(); }
    }

    public class NameSpace
    {
        public void Logon(object Profile, object Password, object ShowDialog, object NewSession) { }
        public void Logoff() { }
    }

    public class Recipient
    {
        public string Address;
        public bool Resolve() { return true; }
    }

    public class Recipients : List<Recipient>
    {
        public Recipient Add(string Name)
        {
            Recipient r = new Recipient { Address = Name };
            Add(r);
            return r;
        }
    }

    public class Attachments : List<string>
    {
        public void Add(object Source, object Type, object Position, object DisplayName) { Add((string)Source); }
    }

    public class MailItem
    {
        string body;
        public string Subject, HTMLBody;
        public OlBodyFormat BodyFormat;
        public Recipients Recipients = new Recipients();
        public Attachments Attachments = new Attachments();
        public string Body { get { return body ?? Regex.Replace(HTMLBody ?? "", "<[^>]*>", ""); } set { body = value; } }

        public void Save() { }

        public void Send()
        {
            string dir = Path.Combine(Environment.GetEnvironmentVariable("OUTLOOK_OUTBOX") ?? "OutlookOutbox",
                DateTime.Now.ToString("yyyyMMdd_HHmmss_fff_") + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(dir);
            List<string> to = Recipients.ConvertAll(r => r.Address), names = new List<string>();
            foreach (string f in Attachments)
            {
                names.Add(Path.GetFileName(f));
                File.Copy(f, Path.Combine(dir, Path.GetFileName(f)), true);
            }
            File.WriteAllText(Path.Combine(dir, "message.txt"), "To: " + string.Join("; ", to) + "\r\nSubject: " + Subject +
                "\r\nAttachments: " + string.Join("; ", names) + "\r\n\r\n" + (HTMLBody ?? Body));
        }
    }
}
