using System;
using System.Xml;

namespace PresenterAPI.WebServices.Components
{
    /// <summary>
    /// A contact of the Presenter API.
    /// </summary>
    public class Contact
    {
        public string ContactID { get; set; }

        /// <summary>
        /// Reads a contact from a data node holding &lt;contact&gt;&lt;id/&gt;&lt;/contact&gt;.
        /// </summary>
        public static object fromResponseXml(XmlNode dataNode)
        {
            Contact contact = new Contact();
            contact.ContactID = dataNode.SelectSingleNode("contact/id").InnerText;
            return contact;
        }

        /// <summary>
        /// Reads the &lt;bool&gt; of a data node, such as a contact's new manual-access value.
        /// </summary>
        public static object fromResponseBoolXml(XmlNode dataNode)
        {
            return Convert.ToBoolean(dataNode.SelectSingleNode("bool").InnerText);
        }
    }
}
