/*
 * A client for the presenter.aspx service, plus helpers for caching a presentation's files on
 * local disk. Each request method puts an "action" name and its arguments into a Hashtable. It
 * hands them to makePost with a parser that turns the reply XML into a value, then casts that
 * value out of the Response's Data. The constructor makes one request to fetch ContentURL.
 * GetAssetFullServerPath and downloadFile build their addresses from that value. Asset files are
 * placed in type-named subfolders by GetLocalFilePath, and those folders can be made with
 * CreateAssetFolders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;

using System.Security.Cryptography;

using PresenterAPI.WebServices.Helpers;
using PresenterAPI.WebServices.Components;

using System.Net;
using System.Net.Cache;

namespace PresenterAPI.WebServices
{
    public class PresenterService : ServiceBase
    {
        /// <summary>
        /// Base address for content files, fetched once when the service is built; file names are
        /// appended to it with no separator added.
        /// </summary>
        public string ContentURL { get; set; }

        /// <summary>
        /// The base constructor runs first, so the credentials are in place before the body makes
        /// its getContentURL request.
        /// </summary>
        public PresenterService(string username, string key) : base(username, key)
        {
            this.ContentURL = getContentURL();
        }

        public override string ServiceUrl
        {
            get { return "presenter.aspx"; }
        }

        /// <summary>
        /// Unlike most methods here, this returns the whole Response rather than its cast Data.
        /// </summary>
        public Response authenticate(string username, string password)
        {
            Hashtable parameters = new Hashtable();

            parameters["action"] = "authenticate";
            parameters["e"] = username;
            parameters["p"] = password;
            
            return makePost(parameters, Contact.fromResponseXml);
        }

        public Response saveNote(string contactid, int sceneid, string note)
        {
            Hashtable parameters = new Hashtable();

            parameters["action"] = "saveNote";
            parameters["cid"] = contactid;
            parameters["sid"] = sceneid;
            parameters["note"] = note;

            return makePost(parameters, Note.fromResponseXml);
        }

        public List<Note> getContactNotes(string contactid)
        {
            Hashtable parameters = new Hashtable();

            parameters["action"] = "getContactNotes";
            parameters["cid"] = contactid;

            // The cast assumes Note.fromResponseArray put a List<Note> in Data; any other type
            // throws InvalidCastException.
            return (List<Note>)makePost(parameters, Note.fromResponseArray).Data;
        }

        public List<Scene> getPresentationScenes(int id, int sid)
        {
            Hashtable parameters = new Hashtable();

            parameters["action"]    = "getPresentationScenes";
            parameters["pid"]       = id.ToString();
            parameters["sid"]       = sid.ToString();

            return (List<Scene>)makePost(parameters, Scene.fromResponseArray).Data;
        }

        public List<Asset> getPresentationAssets(int id, int sid)
        {
            Hashtable parameters = new Hashtable();

            parameters["action"] = "getPresentationAssets";
            parameters["pid"] = id.ToString();
            parameters["sid"] = sid.ToString();

            return (List<Asset>)makePost(parameters, Asset.fromResponseArray).Data;
        }

        public DateTime getLatestUpdate(int id)
        {
            Hashtable parameters = new Hashtable();

            parameters["action"] = "getLatestUpdate";
            parameters["pid"] = id.ToString();
            
            // Data is unboxed straight to DateTime, as produced by DatefromResponse.
            return (DateTime)makePost(parameters, DatefromResponse).Data;
        }

        public string getContentURL()
        {
            Hashtable parameters = new Hashtable();

            parameters["action"] = "getContentURL";

            return (String)makePost(parameters, StringfromResponse).Data;
        }

        public string getPresentationDataString(int id, int sid)
        {
            Hashtable parameters = new Hashtable();

            parameters["action"]    = "getPresentationLocalDataString";
            parameters["pid"]       = id.ToString();
            parameters["sid"]       = sid.ToString();

            return (String)makePost(parameters, StringfromResponse).Data;
        }

        public string getPresentationSize(int id, int sid)
        {
            Hashtable parameters = new Hashtable();

            parameters["action"] = "getPresentationSize";
            parameters["pid"]       = id.ToString();
            parameters["sid"]       = sid.ToString();

            return (String)makePost(parameters, StringfromResponse).Data;
        }

        public string getPresenationNotesJSON(string cid)
        {
            Hashtable parameters = new Hashtable();

            parameters["action"] = "getLocalNoteJSONObject";
            parameters["cid"] = cid;

            return (String)makePost(parameters, StringfromResponse).Data;
        }

        public string getPresentationNotesString(string cid)
        {
            Hashtable parameters = new Hashtable();

            parameters["action"]    = "getLocalNoteFileString";
            parameters["cid"]       = cid;

            return (String)makePost(parameters, StringfromResponse).Data;
        }

        public string getPresentationUpdatesString(int id)
        {
            Hashtable parameters = new Hashtable();

            parameters["action"] = "getPresentationUpdatesString";
            parameters["pid"] = id.ToString();

            return (String)makePost(parameters, StringfromResponse).Data;
        }

        /// <summary>
        /// Reads the text of the child element named "string"; if that element is missing,
        /// SelectSingleNode returns null and the InnerText access throws.
        /// </summary>
        public static object StringfromResponse(XmlNode dataNode)
        {
            return dataNode.SelectSingleNode("string").InnerText;
        }

        /// <summary>
        /// Convert.ToDateTime parses the text of the "date" element using the current culture's
        /// date formats.
        /// </summary>
        public static object DatefromResponse(XmlNode dataNode)
        {
            return Convert.ToDateTime(dataNode.SelectSingleNode("date").InnerText);
        }

        /// <summary>
        /// Sorts the given list in place and returns the same instance; List.Sort is not stable, so
        /// scenes with equal ids may change order.
        /// </summary>
        public static List<Scene> SortScenesAscendingID(List<Scene> scenes)
        {
            scenes.Sort(delegate(Scene p1, Scene p2) { return p1.id.CompareTo(p2.id); });
            return scenes;
        }

        /// <summary>
        /// Serialized assets are joined with no separator; an empty list gives an empty string.
        /// </summary>
        public static string GenerateAssetArrayString(List<Asset> assets)
        {

            string data = string.Empty;

            for (int i = 0; i < assets.Count; i++)
            {
                string assetString = Asset.SerializeObject(assets[i]);
                data += assetString;
            }

            return data;
        }

        public static void GenerateDataFile(string filename, string dataStr)
        {
            File.WriteAllText(filename, dataStr);
        }

        /// <summary>
        /// The six folders are made relative to the process's current directory and match the
        /// subfolders chosen in GetLocalFilePath.
        /// </summary>
        public static void CreateAssetFolders()
        {
            if (!Directory.Exists("audio"))
            {
                Directory.CreateDirectory("audio\\");
            }

            if (!Directory.Exists("flash"))
            {
                Directory.CreateDirectory("flash\\");
            }

            if (!Directory.Exists("images"))
            {
                Directory.CreateDirectory("images\\");
            }

            if (!Directory.Exists("media"))
            {
                Directory.CreateDirectory("media\\");
            }

            if (!Directory.Exists("style"))
            {
                Directory.CreateDirectory("style\\");
            }

            if (!Directory.Exists("scripts"))
            {
                Directory.CreateDirectory("scripts\\");
            }

        }

        /// <summary>
        /// localPath must already end with a separator, because parts are joined by plain
        /// concatenation. For example, type 3, localPath "C:\pres\" and filename "intro.mp3" give
        /// "C:\pres\audio\intro.mp3".
        /// </summary>
        public static string GetLocalFilePath(Asset asset, string localPath)
        {
            string asset_path = localPath;

            string asset_name = asset.filename;

            if (asset.type == 1)
                asset_path += "images\\";
            else if (asset.type == 2)
                asset_path += "media\\";
            else if (asset.type == 3)
                asset_path += "audio\\";
            else if (asset.type == 4)
                asset_path += "scripts\\";
            else if (asset.type == 5)
                asset_path += "style\\";
            else if (asset.type == 6)
                asset_path += "flash\\";

            // The name is checked before it is joined, so a rooted name or one containing ".."
            // throws instead of producing a path outside the folder.
            EnsureRelativeFileName(asset_name);

            return asset_path + asset_name;
        }

        /// <summary>
        /// A null or empty name is accepted. Otherwise, a rooted name throws, and so does any
        /// segment, split on either slash and trimmed, that equals "..". For example,
        /// "images/../x.png" is rejected.
        /// </summary>
        private static void EnsureRelativeFileName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return;

            if (Path.IsPathRooted(name))
                throw new ArgumentException("File name must be relative: " + name);

            foreach (string part in name.Split('\\', '/'))
            {
                if (part.Trim() == "..")
                    throw new ArgumentException("File name must not leave its folder: " + name);
            }
        }

        public string GetAssetFullServerPath(Asset asset)
        {
            return ContentURL + asset.filename;
        }

        /// <summary>
        /// A null email is treated as empty. The email is hashed first, and that 47-character hex
        /// text is then prefixed to passwordHash and hashed again.
        /// </summary>
        public static string GetContactCredentialHash(string email, string passwordHash)
        {
            if (email == null)
                email = string.Empty;

            string hashA = Security.StringHash(email);
            return Security.StringHash(hashA + passwordHash);
        }

        /// <summary>
        /// Converts bytes to megabytes. Values that round to zero at one decimal format as an empty
        /// string, so 10240 bytes (about 0.0098) returns "0.1". A value of 0.5 formats as ".5",
        /// because "#" prints no leading zero.
        /// </summary>
        public static string downloadFileSizeString(long size)
        {
            double resultVal = size / 1024.0 / 1024.0;
            if(resultVal.ToString("#.#") != string.Empty)
                return resultVal.ToString("#.#");
            else
                return "0.1";
        }

        /// <summary>
        /// The argument is used as the address itself. Content-Length is read from the response
        /// headers after the stream opens. A missing header converts to 0, and any exception is
        /// swallowed, so failure also yields 0.
        /// </summary>
        public static long downloadFileSize(string filename)
        {
            long filesize = 0;
            try
            {
                using (WebClient wc = new WebClient())
                using (wc.OpenRead(filename))
                    filesize = Convert.ToInt64(wc.ResponseHeaders["Content-Length"]);
            }
            catch (Exception)
            {
            }
            return filesize;
        }

        public void downloadFile(string filename, string localPath)
        {
            // The no-cache policy together with the "?t=" tick suffix below keeps both the local
            // cache and intermediate caches from serving an old copy.
            RequestCachePolicy noCachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);

            // The name is checked before anything is deleted or written, so a name leaving
            // localPath throws without touching disk.
            EnsureRelativeFileName(filename);

            WebClient wc = new WebClient();
            wc.CachePolicy = noCachePolicy;

            // Any existing local copy is removed before the download starts. The file goes
            // directly under localPath, not into a type subfolder.
            if (File.Exists(localPath + filename))
                File.Delete(localPath + filename);

            // The current tick count makes each request address unique.
            string fixedUrl = ContentURL + filename + "?t=" + DateTime.Now.Ticks.ToString();

            wc.DownloadFile(fixedUrl, localPath + filename);
        }

        public void downloadStaticPresentationFiles(int id, string localPath)
        {
            //All content presentations will need these files downloaded for scene functionality/transition

            this.downloadFile("jquery-2.1.0.min.js", localPath);
            // These shared files are fetched for every id. Downloads run one after another, and an
            // exception from any of them stops the rest.
            this.downloadFile("multiviewslide.css", localPath);
            this.downloadFile("multiviewslide.js", localPath);
            this.downloadFile("jquery.transform.js", localPath);
            this.downloadFile("manual.css", localPath);

            // Only id 1 fetches this further set of images, scripts, styles and pages.
            if (id == 1)
            {
                this.downloadFile("client_logo.png", localPath);
                this.downloadFile("client_growth_starts_here.png", localPath);
                this.downloadFile("presentation.png", localPath);
                this.downloadFile("settings.png", localPath);

                this.downloadFile("close_small.png", localPath);
                this.downloadFile("ajax-loader.gif", localPath);

                this.downloadFile("presenter_v2.js", localPath);
                this.downloadFile("style_v5.css", localPath);
                this.downloadFile("ui-script_v5.js", localPath);
                this.downloadFile("index_v6.html", localPath);

                // manual.css was already fetched above for every id, so for id 1 it is downloaded
                // again and overwritten.
                this.downloadFile("manual.css", localPath);

                this.downloadFile("navview.html", localPath);
                this.downloadFile("nav-ui-script.js", localPath);
                this.downloadFile("button-update.png", localPath);

                this.downloadFile("exploring.png", localPath);
                this.downloadFile("reflecting.png", localPath);
                this.downloadFile("protecting.png", localPath);

                this.downloadFile("e_manual.png", localPath);
                this.downloadFile("e_manual-on.png", localPath);

                this.downloadFile("add_note.png", localPath);
                this.downloadFile("notes_inactive.png", localPath);
                this.downloadFile("arrow-left.png", localPath);
                this.downloadFile("arrow-right.png", localPath);
                this.downloadFile("note-edit-pen.png", localPath);
                this.downloadFile("note-delete-button.png", localPath);

                // The last file for id 1; it lands directly under localPath like all the others.
                this.downloadFile("header.jpg", localPath);
            }
        }
    }
}
