/*
 * Static helpers around the PresenterAPI contacts web service; each method creates its own
 * Contacts client with fixed API credentials, makes one call and returns the unwrapped result.
 */
using PresenterAPI.WebServices.Components;
using System.Windows.Forms;

namespace DraraRix
{
    public class ContactService
    {
        public static Contact Authenticate(string email, string password)
        {
            var contactService = new PresenterAPI.WebServices.Contacts("YOUR_API_USER", "YOUR_API_KEY");

            var response = contactService.authenticate(email, password);
            // A Status of zero means sign-in failed, so callers get null instead of a Contact.
            if (response.Status == 0)
                return null;
            return (Contact)response.Data;
        }

        public static bool NORTENEXManualAccess(Contact contact)
        {
            var contactService = new PresenterAPI.WebServices.Contacts("YOUR_API_USER", "YOUR_API_KEY");

            // Reads contact.ContactID, so contact must not be null.
            var response = contactService.PFLManualAccess(contact.ContactID);
            return (bool)response.Data;
           
        }

        public static string ForgotPassword(string email)
        {
            var contactService = new PresenterAPI.WebServices.Contacts("YOUR_API_USER", "YOUR_API_KEY");

            return contactService.forgotPassword(email);
        }


    }
}
