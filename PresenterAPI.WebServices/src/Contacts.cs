using System;
using System.Xml;
using System.Collections;
using PresenterAPI.WebServices.Components;

namespace PresenterAPI.WebServices {
    /// <summary>
    /// This class handles all API requests regarding the Contacts service.
    /// </summary>
    public class Contacts : ServiceBase {
        /// <summary>
        /// Constructor for the Contacts calls class.  Calls must be made to this service in the context of a specific username and API key.
        /// </summary>
        /// <param name="username">Presenter Username</param>
        /// <param name="key">Presenter API key</param>
        public Contacts(string username, string key) : base(username, key) { }

        /// <summary>
        /// The URL for this service.
        /// </summary>
        public override string ServiceUrl { get { return "contacts.aspx"; } }

        /// <summary>
        /// Switches PFL manual access for a contact.
        /// </summary>
        /// <param name="contactid">The id of the contact.</param>
        /// <returns>A response object returned from the server containing the new value for the contact.</returns>
        public Response PFLManualAccess(string contactid) {
            Hashtable post_params = new Hashtable();
            post_params["action"] = "PFLManualAccess";
            post_params["id"] = contactid;

            // The bool-specific Contact parser is used here, unlike authenticate, which uses
            // fromResponseXml.
            return makePost(post_params, Contact.fromResponseBoolXml);
        }

        // authenticate
        /// <summary>
        /// Returns all information on a contact based on login credentials. Can be used for an authentication scheme.
        /// </summary> 
        /// <param name="username">The username or email of the user to be authenticated.</param>
        /// <param name="password">The password of the user to be authenticated.</param>
        /// <returns>A response object returned from the server containing the information of the contact.</returns>
        public Response authenticate(string username, string password)
        {
            Hashtable post_params = new Hashtable();
            post_params["action"] = "authenticate";
            // The login name goes under "e", the key forgotPassword uses for an email, so either
            // form fits here.
            post_params["e"] = username;
            post_params["p"] = password;

            return makePost(post_params, Contact.fromResponseXml);
        }

        /// <summary>
        /// Sends an email to an existing contact with the their password contained in it.
        /// </summary> 
        /// <param name="email">The email of the user having their password emailed out.</param>
        /// <returns>The string returned from the server.</returns>
        public String forgotPassword(string email)
        {
            Hashtable post_params = new Hashtable();
            post_params["action"] = "forgotPassword";
            post_params["e"] = email;
            

            // The cast holds because StringfromResponse only returns a string; callers get the
            // text alone, not the Response.
            return (String)makePost(post_params, StringfromResponse).Data;
        }

        /// <summary>
        /// Static with an XmlNode argument so it can be wrapped in a ResponseParser.DataParser.
        /// </summary>
        public static Object StringfromResponse(XmlNode dataNode) {
            // The data node must have a child element named "string"; without one,
            // SelectSingleNode returns null and reading InnerText throws.
            return dataNode.SelectSingleNode("string").InnerText;
        }
    }
}
