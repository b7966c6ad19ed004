using System;
using System.Xml;

namespace PresenterAPI.WebServices
{
    /// <summary>
    /// Parses the server's replies: &lt;response&gt;&lt;status/&gt;&lt;data/&gt;&lt;/response&gt;.
    /// </summary>
    public class ResponseParser
    {
        /// <summary>
        /// Reads the data node of a reply into an object.
        /// </summary>
        public delegate object DataParser(XmlNode dataNode);

        /// <summary>
        /// Reads the status of a reply and, unless it is 0, its data through the parser.
        /// </summary>
        /// <param name="xml">The reply of the server.</param>
        /// <param name="parser">Reads the data node.</param>
        /// <returns>The status and parsed data of the reply.</returns>
        public static Response Parse(string xml, DataParser parser)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);

            Response response = new Response();
            response.Status = Convert.ToInt32(doc.SelectSingleNode("/response/status").InnerText);
            if (response.Status != 0)
                response.Data = parser(doc.SelectSingleNode("/response/data"));
            return response;
        }
    }
}
