using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.Net;
using System.Text;

namespace PresenterAPI.WebServices
{
    /// <summary>
    /// Base of the API services: posts requests in the name of an API user and parses the replies.
    /// </summary>
    public abstract class ServiceBase
    {
        protected Credentials credentials;

        /// <summary>
        /// Keeps the API user and key that every request of this service sends.
        /// </summary>
        /// <param name="username">Presenter Username</param>
        /// <param name="key">Presenter API key</param>
        public ServiceBase(string username, string key)
        {
            credentials = new Credentials(username, key);
        }

        /// <summary>
        /// The URL of the service, relative to the server's address (appSettings key PresenterApiUrl).
        /// </summary>
        public abstract string ServiceUrl { get; }

        /// <summary>
        /// Posts the parameters with the API user and key as form fields, and parses the reply.
        /// </summary>
        /// <param name="post_params">The form fields of the request.</param>
        /// <param name="parser">Reads the data node of the reply.</param>
        /// <returns>The status and parsed data of the reply.</returns>
        protected Response makePost(Hashtable post_params, ResponseParser.DataParser parser)
        {
            NameValueCollection form = new NameValueCollection();
            foreach (DictionaryEntry entry in post_params)
                form[(string)entry.Key] = entry.Value.ToString();
            form["u"] = credentials.Username;
            form["k"] = credentials.Key;

            using (WebClient wc = new WebClient())
            {
                byte[] reply = wc.UploadValues(ConfigurationManager.AppSettings["PresenterApiUrl"] + ServiceUrl, form);
                return ResponseParser.Parse(Encoding.UTF8.GetString(reply), parser);
            }
        }
    }
}
