/*
 * Runs the client jobs in order: the static ContactService calls sign a contact in, toggle its
 * manual access and ask for a forgotten password, then a PresenterService built with an API user
 * and key lists the sorted scenes and the assets of presentation 1, saves a note for the signed-in
 * contact and lists that contact's notes, so the contact ID from the sign-in feeds the note calls.
 */
using System;
using DraraRix;
using PresenterAPI.WebServices;
using PresenterAPI.WebServices.Components;

/// <summary>
/// Signs in a contact of the stand-in server's presenter.xml and goes through the jobs of ContactService and PresenterService.
/// </summary>
public class Program
{
    public static void Main()
    {
        Contact contact = ContactService.Authenticate("ann@example.com", "secret");
        Console.WriteLine("Signed in: " + contact.ContactID);
        Console.WriteLine("Manual access: " + ContactService.NORTENEXManualAccess(contact));
        Console.WriteLine("Forgotten password: " + ContactService.ForgotPassword("ann@example.com"));

        PresenterService presenter = new PresenterService("YOUR_API_USER", "YOUR_API_KEY");
        foreach (Scene scene in PresenterService.SortScenesAscendingID(presenter.getPresentationScenes(1, 1)))
            Console.WriteLine("Scene " + scene.id);
        foreach (Asset asset in presenter.getPresentationAssets(1, 1))
            Console.WriteLine("Asset " + asset.filename + " (type " + asset.type + ")");

        // saveNote hands back the whole Response, so its Data is cast to Note; ResponseParser
        // leaves Data null whenever the status is 0.
        Note saved = (Note)presenter.saveNote(contact.ContactID, 1, "Call back on Monday").Data;
        Console.WriteLine("Saved note " + saved.id);
        foreach (Note note in presenter.getContactNotes(contact.ContactID))
            Console.WriteLine("Note " + note.id + " on scene " + note.sceneid + ": " + note.text);
    }
}
