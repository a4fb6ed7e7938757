using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class OutlookUtilTests
{
    // A store for the Outlook stand-in in a temporary folder, and a target folder beside it.
    readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
    string Store { get { return Path.Combine(root, "store"); } }
    /// <summary>
    /// Creates the folder on every access, so the program always finds it present.
    /// </summary>
    string Out { get { return Directory.CreateDirectory(Path.Combine(root, "out")).FullName; } }

    public OutlookUtilTests()
    {
        // This is process-wide, so a test running at the same time would redirect this one's
        // store. The assembly attribute in ClipTests keeps tests sequential.
        Environment.SetEnvironmentVariable("OUTLOOK_STORE", Store);
    }

    static int OutlookUtil(params string[] args)
    {
        return (int)typeof(Microsoft.Office.Interop.Outlook.Application).Assembly.EntryPoint.Invoke(null, new object[] { args });
    }

    void Put(string folder, string name, string content)
    {
        Directory.CreateDirectory(Path.Combine(Store, folder));
        File.WriteAllText(Path.Combine(Store, folder, name), content);
    }

    void SelectMailAndContact()
    {
        // Json.NET accepts the single quotes here. Importance 2 is olImportanceHigh and Gender 1
        // is olFemale in the enums.
        Put("selection", "1.msg", "{'Kind':'MailItem','Subject':'Budget','To':'bob@example.org','Importance':2}");
        Put("selection", "2.msg", "{'Kind':'ContactItem','FullName':'Anna Muster','Gender':1}");
    }

    static JObject Params(string folder)
    {
        // The item's values sit under the "params" key of ___params.json.
        return (JObject)JObject.Parse(File.ReadAllText(Path.Combine(folder, "___params.json")))["params"];
    }

    [Fact]
    public void CountGivesAttachmentsBeforeItems()
    {
        Assert.Equal(0, OutlookUtil("count"));
        SelectMailAndContact();
        Assert.Equal(2, OutlookUtil("count"));
        Put("attachments", "a.pdf", "a");
        // Once any attachment is selected, count reports the 1 attachment instead of the 2 items.
        Assert.Equal(1, OutlookUtil("count"));
    }

    [Fact]
    public void SaveWritesEachItemIntoItsOwnFolder()
    {
        SelectMailAndContact();
        Put("selection", "3.msg", "{'Kind':'DistListItem','Subject':'Team','MessageClass':'IPM.DistList'}");
        Put("selection", "4.msg", "{'Kind':'TaskRequestAcceptItem','Subject':'Done','MessageClass':'IPM.TaskRequest.Accept'}");

        // The exit code is 1 on success, not the number of items saved.
        Assert.Equal(1, OutlookUtil(Out));
        string[] folders = Directory.GetDirectories(Out);
        Assert.Equal(4, folders.Length);
        // The mail is told apart by being the only params with a subject. Importance is written as
        // the enum name, not as 2.
        JObject mail = folders.Select(Params).Single(p => p["OTL_MSG_SUBJECT"] != null);
        Assert.Equal("olImportanceHigh", (string)mail["OTL_MSG_IMPORTANCE"]);
        JObject contact = folders.Select(Params).Single(p => p["OTL_CONTACT_FULLNAME"] != null);
        Assert.Equal("olFemale", (string)contact["OTL_CONTACT_GENDER"]);
        // Each .msg is named by the item's subject, or by FullName for the contact. This holds for
        // the distribution list and the task response too.
        Assert.Equal(new[] { "Anna Muster.msg", "Budget.msg", "Done.msg", "Team.msg" },
            folders.SelectMany(f => Directory.GetFiles(f, "*.msg")).Select(Path.GetFileName).OrderBy(n => n));
    }

    [Fact]
    public void SaveNamesTheItemFileBySubject()
    {
        // The subject is 98 characters long.
        string subject = "Re: a/b?" + new string('x', 90);
        Put("selection", "1.msg", new JObject { ["Kind"] = "NoteItem", ["Subject"] = subject }.ToString());

        Assert.Equal(1, OutlookUtil(Out));
        string name = Path.GetFileName(Directory.GetFiles(Directory.GetDirectories(Out).Single(), "*.msg").Single());
        // ':', '/' and '?' become spaces, and the name keeps the first 77 characters ("Re  a b "
        // plus 69 x), followed by " ...".
        Assert.Equal("Re  a b " + new string('x', 69) + " ... .msg", name);
    }

    [Fact]
    public void SaveCopiesSelectedAttachmentsFlat()
    {
        SelectMailAndContact();
        Put("attachments", "report.pdf", "report");

        // With attachments selected, only they are saved, even though two items are selected too.
        Assert.Equal(1, OutlookUtil(Out));
        Assert.Equal("report", File.ReadAllText(Path.Combine(Out, "report.pdf")));
        // Attachments are copied straight into the target, with no per-item folder.
        Assert.Empty(Directory.GetDirectories(Out));
    }

    [Fact]
    public void PropertiesRewritesParamsFromTheSavedItems()
    {
        SelectMailAndContact();
        OutlookUtil(Out);
        // The contact's folder is found by its file name.
        string contactFolder = Directory.GetDirectories(Out).Single(f => File.Exists(Path.Combine(f, "Anna Muster.msg")));
        File.Delete(Path.Combine(contactFolder, "___params.json"));
        // With the params and the selected item both gone, the new params can only come from the
        // .msg already saved in the folder.
        File.Delete(Path.Combine(Store, "selection", "2.msg"));

        Assert.Equal(1, OutlookUtil(Out, "properties"));
        Assert.Equal("Anna Muster", (string)Params(contactFolder)["OTL_CONTACT_FULLNAME"]);
    }

    [Theory]
    [InlineData("displaymail", "displayed")]
    [InlineData("sendmail", "outbox")]
    public void MailFromJsonIsShownOrSent(string mode, string folder)
    {
        // CreateDirectory returns "sub", so Parent gives the "files" folder that holds both test
        // files.
        string files = Directory.CreateDirectory(Path.Combine(root, "files", "sub")).Parent.FullName;
        File.WriteAllText(Path.Combine(files, "one.txt"), "1");
        File.WriteAllText(Path.Combine(files, "sub", "two.txt"), "2");
        string json = Path.Combine(root, "mail.json");
        // The attachment entry is a folder. The check below expects both its files, including the
        // one in its subfolder.
        File.WriteAllText(json, new JObject { ["params"] = new JObject {
            ["subject"] = "Hello", ["to"] = "a@example.org", ["importance"] = 2, ["sensitivity"] = 3,
            ["attachments"] = new JArray(files), ["userProperties"] = JArray.Parse("[{'name':'Ticket','value':'42'}]") } }.ToString());

        Assert.Equal(1, OutlookUtil(json, mode));
        JObject mail = JObject.Parse(File.ReadAllText(Directory.GetFiles(Path.Combine(Store, folder)).Single()));
        Assert.Equal("Hello", (string)mail["Subject"]);
        Assert.Equal(3, (int)mail["Sensitivity"]);
        Assert.Equal(new[] { "one.txt", "two.txt" }, mail["Attachments"]["Items"].Select(a => (string)a["FileName"]).OrderBy(n => n));
        Assert.Equal("42", (string)mail["UserProperties"]["Items"].Single()["Value"]);
    }

    [Fact]
    public void BadInputGivesZero()
    {
        string json = Path.Combine(root, "mail.json");
        File.WriteAllText(json, "{}");

        // JSON without "params" gives 0, and no mail reaches the outbox.
        Assert.Equal(0, OutlookUtil(json, "sendmail"));
        Assert.False(Directory.Exists(Path.Combine(Store, "outbox")));
        // A target path that does not exist also gives 0.
        Assert.Equal(0, OutlookUtil(Path.Combine(root, "missing")));
    }
}
