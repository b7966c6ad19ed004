// Stand-in for the presenter API server, which can't be had here: it answers the posts of
// contacts.aspx and presenter.aspx from presenter.xml, keeps what the calls change in memory,
// and serves the files of its content folder. Mail is printed on the console instead of sent.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using System.Xml;
using System.Xml.Linq;

namespace Stubs
{
    public class PresenterServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly XmlDocument data = new XmlDocument();
        private readonly JavaScriptSerializer json = new JavaScriptSerializer();
        private readonly string address, contentFolder;

        public PresenterServer(string address, string dataFile, string contentFolder)
        {
            this.address = address;
            this.contentFolder = contentFolder;
            data.Load(dataFile);
            listener.Prefixes.Add(address);
        }

        public static void Main(string[] args)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            PresenterServer server = new PresenterServer(args.Length > 0 ? args[0] : "http://127.0.0.1:8089/",
                args.Length > 1 ? args[1] : Path.Combine(folder, "presenter.xml"),
                args.Length > 2 ? args[2] : Path.Combine(folder, "content"));
            server.Start();
            Console.WriteLine("Serving contacts.aspx, presenter.aspx and content/ at {0}; stop with Ctrl+C", server.address);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Answers requests one at a time on a background thread.
        /// </summary>
        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    try { Serve(context); }
                    catch (Exception e) { Console.WriteLine(e); }
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        private void Serve(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            byte[] body;
            if (path.StartsWith("/content/"))
            {
                string file = Path.Combine(contentFolder, Path.GetFileName(path));
                if (!File.Exists(file))
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                body = File.ReadAllBytes(file);
            }
            else
            {
                // Parsed by hand: under Mono, System.Web's HttpUtility would put the web configuration in place
                // of the calling program's .config, where the client in the same process reads its address.
                NameValueCollection form = new NameValueCollection();
                foreach (string field in new StreamReader(context.Request.InputStream).ReadToEnd().Split('&'))
                {
                    string[] pair = field.Split(new[] { '=' }, 2);
                    form[WebUtility.UrlDecode(pair[0])] = WebUtility.UrlDecode(pair.Length > 1 ? pair[1] : "");
                }
                object answer = Answer(form);
                XElement response = new XElement("response", new XElement("status", answer == null ? 0 : 1), new XElement("data", answer));
                body = Encoding.UTF8.GetBytes(response.ToString(SaveOptions.DisableFormatting));
            }
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        private static IEnumerable<XmlElement> Children(XmlNode parent, string name)
        {
            return parent.SelectNodes(name).Cast<XmlElement>();
        }

        private IEnumerable<XmlElement> All(string name, string attribute, string value)
        {
            return Children(data.DocumentElement, name).Where(e => e.GetAttribute(attribute) == value);
        }

        /// <summary>
        /// Each element as one of the same name, with a child element for each of the attributes named.
        /// </summary>
        private static IEnumerable<XElement> ToXml(IEnumerable<XmlElement> elements, params string[] attributes)
        {
            return elements.Select(e => new XElement(e.Name, attributes.Select(a => new XElement(a, e.GetAttribute(a)))));
        }

        private static readonly string[] NoteFields = { "id", "contactid", "sceneid", "text" };

        private string NotesJson(string contactid)
        {
            return json.Serialize(All("note", "contactid", contactid).Select(n => NoteFields.ToDictionary(a => a, a => n.GetAttribute(a))));
        }

        private static XElement String(object value)
        {
            return new XElement("string", value);
        }

        /// <summary>
        /// The data of the answer to a request, or null for status 0.
        /// </summary>
        private object Answer(NameValueCollection f)
        {
            if (!All("user", "name", f["u"]).Any(user => user.GetAttribute("key") == f["k"]))
                return null;
            // A request that names a contact (by email "e" or by "id") or a presentation ("pid")
            // that the data lacks is refused.
            XmlElement contact = f["e"] != null ? All("contact", "email", f["e"]).FirstOrDefault() : All("contact", "id", f["id"]).FirstOrDefault();
            XmlElement presentation = All("presentation", "pid", f["pid"]).FirstOrDefault(p => f["sid"] == null || p.GetAttribute("sid") == f["sid"]);
            if ((f["e"] != null || f["id"] != null) && contact == null || f["pid"] != null && presentation == null)
                return null;
            switch (f["action"])
            {
                case "authenticate":
                    return contact.GetAttribute("password") == f["p"] ? new XElement("contact", new XElement("id", contact.GetAttribute("id"))) : null;
                case "PFLManualAccess":
                    contact.SetAttribute("manual", (contact.GetAttribute("manual") != "true").ToString().ToLower());
                    return new XElement("bool", contact.GetAttribute("manual"));
                case "forgotPassword":
                    Console.WriteLine("Mail to {0}: your password is {1}", f["e"], contact.GetAttribute("password"));
                    return String("Your password has been sent to " + f["e"]);
                case "saveNote":
                    XmlElement note = data.CreateElement("note");
                    note.SetAttribute("id", (Children(data.DocumentElement, "note").Count() + 1).ToString());
                    note.SetAttribute("contactid", f["cid"]);
                    note.SetAttribute("sceneid", f["sid"]);
                    note.SetAttribute("text", f["note"]);
                    return ToXml(new[] { (XmlElement)data.DocumentElement.AppendChild(note) }, NoteFields);
                case "getContactNotes":
                    return ToXml(All("note", "contactid", f["cid"]), NoteFields);
                case "getPresentationScenes":
                    return ToXml(Children(presentation, "scene"), "id");
                case "getPresentationAssets":
                    return ToXml(Children(presentation, "asset"), "filename", "type");
                case "getLatestUpdate":
                    return new XElement("date", presentation.GetAttribute("updated"));
                case "getContentURL":
                    return String(address + "content/");
                case "getPresentationLocalDataString":
                    return String(json.Serialize(new
                    {
                        scenes = Children(presentation, "scene").Select(s => int.Parse(s.GetAttribute("id"))),
                        assets = Children(presentation, "asset").Select(a => new { filename = a.GetAttribute("filename"), type = int.Parse(a.GetAttribute("type")) })
                    }));
                case "getPresentationSize":
                    return String(Children(presentation, "asset").Select(a => new FileInfo(Path.Combine(contentFolder, a.GetAttribute("filename"))))
                        .Where(file => file.Exists).Sum(file => file.Length));
                case "getLocalNoteJSONObject":
                    return String(NotesJson(f["cid"]));
                case "getLocalNoteFileString":
                    return String("var notes = " + NotesJson(f["cid"]) + ";");
                case "getPresentationUpdatesString":
                    return String(json.Serialize(new { pid = int.Parse(f["pid"]), updated = presentation.GetAttribute("updated") }));
                default:
                    return null;
            }
        }
    }
}
