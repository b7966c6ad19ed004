/*
 * Runs each job of ContactService and PresenterService over HTTP against one PresenterServer,
 * which the static constructor starts at the PresenterApiUrl of the test configuration with
 * presenter.xml and the content folder of the output directory. Each test builds its own
 * PresenterService, but all of them share that one server, whose data keeps in memory what earlier
 * calls changed, such as the manual-access flag and saved notes, so tests that read such data are
 * written not to depend on a fixed count.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using DraraRix;
using PresenterAPI.WebServices;
using PresenterAPI.WebServices.Components;
using Stubs;
using Xunit;

/// <summary>
/// The jobs of ContactService and PresenterService, against the stand-in server at the tests' PresenterApiUrl.
/// </summary>
public class JobTests
{
    /// <summary>
    /// The server serves this folder, and the tests also read it directly to compare downloaded
    /// bytes and sizes against the files on disk.
    /// </summary>
    private static readonly string Content = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "content");
    private readonly PresenterService presenter;

    /// <summary>
    /// A static constructor runs once before the class is first used, so a single listener on the
    /// configured prefix serves every test.
    /// </summary>
    static JobTests()
    {
        new PresenterServer(ConfigurationManager.AppSettings["PresenterApiUrl"],
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "presenter.xml"), Content).Start();
    }

    public JobTests()
    {
        presenter = new PresenterService("YOUR_API_USER", "YOUR_API_KEY");
    }

    private static string NewFolder()
    {
        // The trailing separator lets callers append a file name directly, as in NewFolder() +
        // "assets.xml".
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
        Directory.CreateDirectory(folder);
        return folder;
    }

    [Fact]
    public void SignIn()
    {
        Assert.Equal("C1", ContactService.Authenticate("ann@example.com", "secret").ContactID);
        Assert.Null(ContactService.Authenticate("ann@example.com", "wrong"));
        Assert.Equal("C1", ((Contact)presenter.authenticate("ann@example.com", "secret").Data).ContactID);
        // With a wrong key the server finds no matching user and answers status 0, which the test
        // reads straight off the Response.
        Assert.Equal(0, new Contacts("YOUR_API_USER", "wrong key").authenticate("ann@example.com", "secret").Status);
    }

    [Fact]
    public void ManualAccessFlips()
    {
        Contact contact = ContactService.Authenticate("ann@example.com", "secret");
        // The server flips "manual" on each call and keeps it, so the first call is expected to
        // give true and the second false; this needs the contact's flag to start as something
        // other than "true".
        Assert.True(ContactService.NORTENEXManualAccess(contact));
        Assert.False(ContactService.NORTENEXManualAccess(contact));
    }

    [Fact]
    public void ForgottenPassword()
    {
        Assert.Contains("bob@example.com", ContactService.ForgotPassword("bob@example.com"));
        // An email that is not in the data makes the server refuse the request, and ForgotPassword
        // is expected to give null.
        Assert.Null(ContactService.ForgotPassword("nobody@example.com"));
    }

    [Fact]
    public void Notes()
    {
        // The server numbers a new note as the count of notes plus one, for example 3 when two are
        // stored, so the later check matches by id rather than by a fixed number.
        Note note = (Note)presenter.saveNote("C2", 11, "Call back on Monday").Data;
        Assert.Equal("C2", note.contactid);
        Assert.Equal(11, note.sceneid);
        Assert.Equal("Call back on Monday", note.text);
        Assert.Contains(presenter.getContactNotes("C2"), n => n.id == note.id && n.text == note.text);
        Assert.Contains("Call back on Monday", presenter.getPresenationNotesJSON("C2"));
        Assert.StartsWith("var notes = ", presenter.getPresentationNotesString("C2"));
        Assert.Contains("Call back on Monday", presenter.getPresentationNotesString("C2"));
    }

    [Fact]
    public void ScenesSortAscending()
    {
        List<Scene> scenes = PresenterService.SortScenesAscendingID(presenter.getPresentationScenes(1, 1));
        Assert.Equal(new[] { 1, 2, 3 }, scenes.Select(s => s.id));
    }

    [Fact]
    public void AssetsGoToADataFile()
    {
        List<Asset> assets = presenter.getPresentationAssets(1, 1);
        string file = NewFolder() + "assets.xml";
        PresenterService.GenerateDataFile(file, PresenterService.GenerateAssetArrayString(assets));
        // Expected as the assets' elements joined with no separator or XML declaration, in the
        // order the presentation lists them.
        Assert.Equal("<asset><filename>client_logo.png</filename><type>1</type></asset>"
            + "<asset><filename>presenter_v2.js</filename><type>4</type></asset>"
            + "<asset><filename>style_v5.css</filename><type>5</type></asset>", File.ReadAllText(file));
        Assert.Contains("\"client_logo.png\"", presenter.getPresentationDataString(1, 1));
    }

    [Fact]
    public void Updates()
    {
        // getLatestUpdate is expected to parse the server's date text into a DateTime, and the
        // next line looks for the same moment in ISO form.
        Assert.Equal(new DateTime(2026, 11, 2, 9, 30, 0), presenter.getLatestUpdate(1));
        Assert.Contains("2026-11-02T09:30:00", presenter.getPresentationUpdatesString(1));
    }

    [Fact]
    public void ContentAndSizes()
    {
        Assert.Equal(ConfigurationManager.AppSettings["PresenterApiUrl"] + "content/", presenter.ContentURL);
        string url = presenter.GetAssetFullServerPath(new Asset { filename = "client_logo.png", type = 1 });
        Assert.Equal(presenter.ContentURL + "client_logo.png", url);
        // The server sets ContentLength64 to the body length, so the reported size should equal
        // the file's bytes on disk.
        Assert.Equal(new FileInfo(Path.Combine(Content, "client_logo.png")).Length, PresenterService.downloadFileSize(url));
        long size = new[] { "client_logo.png", "presenter_v2.js", "style_v5.css" }.Sum(f => new FileInfo(Path.Combine(Content, f)).Length);
        // The server wraps the byte sum in a string element, so the result is compared as text;
        // assets that are missing on disk add nothing to the sum.
        Assert.Equal(size.ToString(), presenter.getPresentationSize(1, 1));
    }

    [Fact]
    public void Downloads()
    {
        string folder = NewFolder();
        presenter.downloadFile("header.jpg", folder);
        Assert.Equal(File.ReadAllBytes(Path.Combine(Content, "header.jpg")), File.ReadAllBytes(folder + "header.jpg"));
        presenter.downloadStaticPresentationFiles(1, folder);
        // The folder already holds header.jpg, so after the static download it must hold as many
        // files as the content folder.
        Assert.Equal(Directory.GetFiles(Content).Length, Directory.GetFiles(folder).Length);
        Directory.Delete(folder, true);
    }
}
