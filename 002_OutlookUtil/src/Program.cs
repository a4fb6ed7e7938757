/*
 * Command-line helper that automates Outlook through its COM interop. Main picks a job from the
 * arguments: count what is selected in the active explorer, save the selected attachments or items
 * to a folder, reread saved .msg files, or build a mail from a JSON file and then display or send
 * it. When items are saved, each one gets its own subfolder. WriteItem sends each item to a save
 * method for its type; that method writes the item's fields to ___params.json through saveParams
 * and, when asked, saves the item itself as a .msg named by getFileName. The outcome comes back as
 * the process exit code: 1 or 0, or a count for the count job.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Outlook;
using Newtonsoft;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace OutlookUtil
{
    class Program
    {

        /// <summary>
        /// Outlook's COM objects are apartment-threaded, so the entry thread is marked
        /// single-threaded apartment before any Outlook object is created.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // This value becomes the process exit code. With no arguments, or with a first
            // argument that is neither "count" nor an existing file or folder, it stays 0.
            int result = 0;
            if (args.Length > 0)
            {
                // Argument words are compared in lower case, so "COUNT" and "count" both select
                // the count job.
                if (args[0].ToLower().Equals("count"))
                {
                    result = CountItem();
                }
                else if (System.IO.Directory.Exists(args[0]) || System.IO.File.Exists(args[0]))
                {
                    // For "properties", args[0] is read as a folder of item subfolders; for
                    // "sendmail" or "displaymail" it is a JSON file; with any other second word,
                    // or none, it is the folder SaveItem writes into. Either kind of path passes
                    // the existence test above, so a path of the wrong kind is only noticed when
                    // the job uses it, and the job's catch then returns 0.
                    if (args.Length > 1 && args[1].ToLower().Equals("properties"))
                        result = GetProperties(args[0]);
                    else if ((args.Length > 1) && (args[1].ToLower().Equals("sendmail") || args[1].ToLower().Equals("displaymail")))
                        result = CreateMailItem(args[0], args[1].ToLower());
                    else result = SaveItem(args[0]);
                }                
                // Each job releases the COM objects it holds. These collect-and-finalize rounds
                // also finalize any runtime callable wrappers that remain, dropping their Outlook
                // references before exit. The second round handles objects that only became
                // unreachable once the first round's finalizers ran.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            return result;
        }
        /// <summary>
        /// Builds a new mail from the JSON object in file and then displays or sends it, depending
        /// on mode. Returns 1 once that last step has run and 0 after any exception. The expected
        /// shape is {"params": {...}}. Inside it, subject, to, cc, bcc, importance, sensitivity and
        /// HTMLBody are optional. attachments and userProperties must be present as arrays, because
        /// they are read without a null check; an empty array is fine.
        /// </summary>
        private static int CreateMailItem(String file, String mode)
        {
            int result = 0;
            Microsoft.Office.Interop.Outlook.Application oApp = null;
            try
            {
                // Console.Write adds no newline, so the log messages of a run follow one another
                // on a single line.
                Console.Write("starting Outlook.Application: DisplayMail");
                oApp = new Microsoft.Office.Interop.Outlook.Application();
                MailItem oItem = oApp.CreateItem(OlItemType.olMailItem);
                Console.Write("Outlook Mail created");
                using (System.IO.StreamReader jsonFile = System.IO.File.OpenText(file))
                {
                    using (JsonTextReader reader = new JsonTextReader(jsonFile))
                    {
                        // The root must be a JSON object; a top-level array fails this cast and
                        // the method ends in the catch.
                        JObject o = (JObject)JToken.ReadFrom(reader);
                        Console.Write("Parameters read");
                        // The "params" object must exist, because every lookup below indexes into
                        // it. Each optional key is copied only when present; otherwise the new
                        // item keeps Outlook's default.
                        if (o["params"]["subject"] != null)
                            oItem.Subject = (String)o["params"]["subject"];
                        if (o["params"]["to"] != null)
                            oItem.To = (String)o["params"]["to"];
                        if (o["params"]["cc"] != null)
                            oItem.CC = (String)o["params"]["cc"];
                        if (o["params"]["bcc"] != null)
                            oItem.BCC = (String)o["params"]["bcc"];
                        // importance and sensitivity are read as integers and cast straight to
                        // OlImportance and OlSensitivity, with no check that the number names a
                        // defined member.
                        if (o["params"]["importance"] != null)
                            oItem.Importance = (OlImportance)((int)o["params"]["importance"]);
                        if (o["params"]["sensitivity"] != null)
                            oItem.Sensitivity = (OlSensitivity)((int)o["params"]["sensitivity"]);
                        // HTMLBody is the only body key applied; there is no key for a plain-text
                        // body.
                        if (o["params"]["HTMLBody"] != null)
                            oItem.HTMLBody = (String)o["params"]["HTMLBody"];
                        Console.Write("Parameters was added to Mail Item");
                        String[] attachments = ((JArray)o["params"]["attachments"]).ToObject<String[]>();
                        // Entries may be files or folders; addAttachments expands each folder into
                        // its files before adding them.
                        addAttachments(oItem, attachments);
                        Console.Write(attachments.Length + " Attachment(s) was added to Mail Item");
                        JArray userProperties = ((JArray)o["params"]["userProperties"]);
                        foreach (JToken userproperty in userProperties)
                        {
                            JObject jsonProperty = (JObject)userproperty;
                            // Every user property is created as a text property and is not added
                            // to the folder's fields. Its value is then set from the entry's
                            // "value" as a string.
                            Microsoft.Office.Interop.Outlook.UserProperty op = oItem.UserProperties.Add(((String)jsonProperty["name"]), OlUserPropertyType.olText, false, 1);
                            op.Value = ((String)jsonProperty["value"]);
                        }
                        Console.Write(userProperties.Count + " UserProperties was added to Mail Item");
                        // Main only passes "displaymail" or "sendmail", so one of these two
                        // branches runs whenever no exception came earlier.
                        if (mode.Equals("displaymail"))
                        {
                            // Type.Missing leaves Display's optional modal argument unset.
                            oItem.Display(Type.Missing);
                            Console.Write("displayed Mail Item");
                            result = 1;
                        }
                        else if (mode.Equals("sendmail"))
                        {
                            oItem.Send();
                            Console.Write("sent Mail Item");
                            result = 1;
                        }
                    }
                }
            }
            catch (System.Exception oError)
            {
                Console.Write("DisplayMail throws the error: {0}", oError.Message);
                result = 0;
            }
            finally
            {
                // Only the Application wrapper is released explicitly here; the mail item's
                // wrapper is left to the garbage collection rounds in Main.
                if (oApp != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(oApp);
                    oApp = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Adds each path as an attachment. A folder is replaced by every file beneath it, at all
        /// subfolder levels, because of the AllDirectories search. The recursive call only receives
        /// file paths, so the recursion goes one level deep. Example: ["a.txt", "docs"], where docs
        /// holds x.pdf and sub\y.pdf, attaches a.txt, x.pdf and y.pdf. Any exception from
        /// Attachments.Add propagates to CreateMailItem's catch.
        /// </summary>
        private static void addAttachments(MailItem oItem, String[] attachments)
        {
            foreach (String attachment in attachments)
            {
                if (System.IO.Directory.Exists(attachment))
                {
                    String[] attachfiles = System.IO.Directory.GetFiles(attachment, "*.*", System.IO.SearchOption.AllDirectories);
                    addAttachments(oItem, attachfiles);
                }
                else oItem.Attachments.Add(attachment, Type.Missing, Type.Missing, Type.Missing);
            }
        }

        /// <summary>
        /// Hands one Outlook item to the save method for its runtime type; each is test asks the
        /// COM object for that item interface in turn. With saveItem false, only ___params.json is
        /// written into itemPath; with true, the item is also saved there as a .msg. An item of any
        /// other kind only produces the log line, and nothing is written for it.
        /// </summary>
        private static void WriteItem (object oItem, string itemPath, bool saveItem)
        {
            if (oItem is MailItem)
            {
                Console.Write("Itemtype: Mail");
                saveMail((MailItem)oItem, itemPath, saveItem);
            }
            else if (oItem is ContactItem)
            {
                Console.Write("Itemtype: Contact");
                saveContact((ContactItem)oItem, itemPath, saveItem);
            }
            else if (oItem is DistListItem)
            {
                Console.Write("Itemtype: DistList");
                saveDistList((DistListItem)oItem, itemPath, saveItem);
            }
            else if (oItem is NoteItem)
            {
                Console.Write("Itemtype: Note");
                saveNote((NoteItem)oItem, itemPath, saveItem);
            }
            else if (oItem is AppointmentItem)
            {
                Console.Write("Itemtype: Appointment");
                saveAppointment((AppointmentItem)oItem, itemPath, saveItem);
            }
            else if (oItem is MeetingItem)
            {
                Console.Write("Itemtype: Meeting");
                saveMeeting((MeetingItem)oItem, itemPath, saveItem);
            }
            else if (oItem is TaskItem)
            {
                Console.Write("Itemtype: Task");
                saveTask((TaskItem)oItem, itemPath, saveItem);
            }
            else if (oItem is TaskRequestItem || oItem is TaskRequestAcceptItem || oItem is TaskRequestDeclineItem || oItem is TaskRequestUpdateItem)
            {
                Console.Write("Itemtype: TaskRequest");
                // All four task request kinds share this branch; they are unrelated types with the
                // same members, so saveTaskRequest binds to them late.
                saveTaskRequest(oItem, itemPath, saveItem);
            }
            else Console.Write("Itemtype: Unbekannt");
        }

        /// <summary>
        /// Reads back a folder laid out as SaveItem leaves it: one subfolder per item. The item
        /// file (*.msg) in each subfolder is opened as a shared item and its ___params.json is
        /// rewritten in place. An exception on any file ends the whole run with 0; files at the top level of
        /// path are not visited.
        /// </summary>
        private static int GetProperties(String path)
        {
            int result = 0;
            Microsoft.Office.Interop.Outlook.Application oApp = null;
            try
            {
                Console.Write("starting Outlook.Application: GetProperties");
                oApp = new Microsoft.Office.Interop.Outlook.Application();
                // Only direct subfolders are searched, and within each only *.msg files lying
                // directly inside it; deeper folders are not visited.
                foreach(String subdir in System.IO.Directory.GetDirectories(path))
                {
                    foreach(String file in System.IO.Directory.GetFiles(subdir, "*.msg"))
                    {
                        // OpenSharedItem loads the .msg file as an item object; its runtime type
                        // decides which save method WriteItem picks.
                        object oItem = oApp.Session.OpenSharedItem(file);
                        Console.Write("getting properties: " + file);
                        // saveItem is false because the .msg is already on disk, so only the
                        // params file next to it is rewritten.
                        WriteItem(oItem, subdir, false);
                        // Each opened item is released right away, so item references do not pile
                        // up across a large folder.
                        System.Runtime.InteropServices.Marshal.FinalReleaseComObject(oItem);
                    }
                }
                result = 1;
            }
            catch (System.Exception oError)
            {
                Console.Write("GetProperties throws the error: {0}", oError.Message);
                result = 0;
            }
            finally
            {
                if (oApp != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(oApp);
                    oApp = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Reports how many things are selected in Outlook's active explorer window: the selected
        /// attachments if there are any, otherwise the selected items, otherwise 0. This is the
        /// same precedence SaveItem uses. The count becomes the exit code; an exception is logged
        /// and yields 0.
        /// </summary>
        private static int CountItem()
        {
            int result = 0;
            Microsoft.Office.Interop.Outlook.Application oApp = null;
            Microsoft.Office.Interop.Outlook.Explorer oExplorer = null;
            Microsoft.Office.Interop.Outlook.AttachmentSelection oAttachmentSelection = null;
            Microsoft.Office.Interop.Outlook.Selection oSelection = null;
            try
            {
                Console.Write("starting Outlook.Application: CountItem");
                oApp = new Microsoft.Office.Interop.Outlook.Application();
                Console.Write("getting Outlook.ActiveExplorer");
                // ActiveExplorer gives null when no explorer window is open; the next member
                // access then throws, and the catch leaves the result at 0.
                oExplorer = oApp.ActiveExplorer();
                Console.Write("getting Outlook.ActiveExplorer.AttachmentSelection.Count");
                oAttachmentSelection = oExplorer.AttachmentSelection;
                // The attachment selection is empty when items rather than attachments are
                // selected; only then is the item selection consulted.
                if (oAttachmentSelection != null && oAttachmentSelection.Count > 0)
                {
                    result = oAttachmentSelection.Count;
                }
                else
                {
                    oSelection = oExplorer.Selection;
                    if (oSelection != null && oSelection.Count > 0)
                    {
                        result = oSelection.Count;
                    }
                }
            }
            catch (System.Exception oError)
            {
                Console.Write("CountItem throws the error: {0}", oError.Message);
            }
            finally
            {
                // The wrappers are released in reverse order of acquisition, from the selection
                // down to the Application.
                if (oSelection != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(oSelection);
                    oSelection = null;
                }
                if (oAttachmentSelection != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(oAttachmentSelection);
                    oAttachmentSelection = null;
                }
                if (oExplorer != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(oExplorer);
                    oExplorer = null;
                }
                if (oApp != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(oApp);
                    oApp = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Saves what is selected in the active explorer into the folder path. Returns 1 after the
        /// whole selection has been processed, and 0 when nothing was selected or an exception
        /// occurred. Selected attachments take precedence: each is written straight into path under
        /// its own cleaned-up file name, with no params file. Otherwise every selected item gets a
        /// new subfolder named by a fresh GUID. WriteItem writes ___params.json and the .msg file
        /// into it, and the unique folder stops the fixed params file name from colliding between
        /// items.
        /// </summary>
        private static int SaveItem(String path)
        {
            int result = 0;
            Microsoft.Office.Interop.Outlook.Application oApp = null;
            Microsoft.Office.Interop.Outlook.Explorer oExplorer = null;
            Microsoft.Office.Interop.Outlook.AttachmentSelection oAttachmentSelection = null;
            Microsoft.Office.Interop.Outlook.Selection oSelection = null;
            try
            {
                Console.Write("starting Outlook.Application: SaveItem");
                oApp = new Microsoft.Office.Interop.Outlook.Application();
                Console.Write("getting Outlook.ActiveExplorer");
                oExplorer = oApp.ActiveExplorer();
                Console.Write("getting Outlook.ActiveExplorer.AttachmentSelection");
                oAttachmentSelection = oExplorer.AttachmentSelection;
                Console.Write("getting Outlook.ActiveExplorer.AttachmentSelection.Count");
                if (oAttachmentSelection != null && oAttachmentSelection.Count > 0)
                {
                    Console.Write("AttachmentSelection.Count: " + oAttachmentSelection.Count);
                    // Outlook collections are 1-based, so the loop runs from 1 through Count
                    // inclusive.
                    for (int i = 1; i <= oAttachmentSelection.Count; i++)
                    {
                        Attachment oAttachment = oAttachmentSelection[i];
                        Console.Write("Attachment Name: " + oAttachment.FileName);
                        // An attachment's FileName already carries its extension, so no extension
                        // is passed.
                        String filename = getFileName(oAttachment.FileName, path, null);
                        Console.Write("saving to: " + filename);
                        oAttachment.SaveAsFile(filename);
                        // Each attachment wrapper is released inside the loop instead of being
                        // left for Main's collection rounds.
                        System.Runtime.InteropServices.Marshal.FinalReleaseComObject(oAttachment);
                    }
                    result = 1;
                }
                else
                {
                    Console.Write("Outlook.ActiveExplorer.AttachmentSelection is null or empty.");
                    Console.Write("getting Outlook.ActiveExplorer.Selection");
                    oSelection = oExplorer.Selection;
                    if (oSelection != null && oSelection.Count > 0)
                    {
                        Console.Write("Selection.Count: " + oSelection.Count);
                        for (int i = 1; i <= oSelection.Count; i++)
                        {
                            // Each item gets its own folder, path\<new guid>; GetProperties later
                            // reads exactly this one-folder-per-item layout.
                            String itemPath = path + "\\" + System.Guid.NewGuid().ToString();
                            System.IO.Directory.CreateDirectory(itemPath);
                            // The element is typed object because a selection can mix item kinds;
                            // WriteItem works out which kind it is.
                            object oItem = oSelection[i];
                            // saveItem is true, so the params file and the .msg are both written.
                            WriteItem(oItem, itemPath, true);
                            System.Runtime.InteropServices.Marshal.FinalReleaseComObject(oItem);
                        }
                        result = 1;
                    }
                    else
                    {
                        Console.Write("Outlook.ActiveExplorer.Selection is null or empty.");
                    }
                }
            }
            catch (System.Exception oError)
            {
                Console.Write("SaveItem throws the error: {0}", oError.Message);
                result = 0;
            }
            finally
            {
                if (oSelection != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(oSelection);
                    oSelection = null;
                }
                if (oAttachmentSelection != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(oAttachmentSelection);
                    oAttachmentSelection = null;
                }
                if (oExplorer != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(oExplorer);
                    oExplorer = null;
                }
                if (oApp != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(oApp);
                    oApp = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Turns a subject or file name into a full path inside path. Each of the nine characters
        /// Windows forbids in file names becomes a space, names that are too long are shortened,
        /// and extension is appended unless it is null.
        /// </summary>
        private static String getFileName(String value, String path, String extension)
        {
            string[] invalidChars = { @"\", "/", ":", "*", "?", "<", ">", "|", "\"" };
            // string.Join puts a backslash before every element except the first, and the first
            // element is itself a backslash. The pattern therefore comes out as
            // [\\/\:\*\?\<\>\|\"]: a character class in which the leading \\ matches a literal
            // backslash and the other characters are escaped.
            var escapedInvalidChars = @"[" + string.Join("\\", invalidChars) + "]";
            // Example: "Re: Q1/Q2?" becomes "Re  Q1 Q2 ". Each forbidden character turns into
            // exactly one space, so spaces can double.
            String replaceResult = Regex.Replace(value, escapedInvalidChars, " ");
            // A name over 80 characters is cut to its first 77 and followed by " ... ", which is
            // five characters. A 100-character subject therefore becomes 82 characters before the
            // extension, while a name of 80 or fewer is kept whole.
            replaceResult = replaceResult.Length > 80 ? replaceResult.Substring(0, 77) + " ... " : replaceResult;
            // path is joined with a literal backslash rather than Path.Combine, so a path that
            // ends in a separator gives a doubled backslash.
            return path + "\\" + replaceResult + (extension!=null?extension:"");
        }
        /// <summary>
        /// Writes items as an indented JSON object {"params": {key: value, ...}} to ___params.json
        /// in path, replacing any existing file. Keys follow the dictionary's enumeration order. A
        /// null value is written as an empty string, so every key is present with a string value.
        /// These OTL_* keys and string values do not match the lowercase keys and numeric
        /// importance and sensitivity that CreateMailItem reads.
        /// </summary>
        private static void saveParams(Dictionary<String,String> items, String path)
        {
            using (StreamWriter file = System.IO.File.CreateText(System.IO.Path.Combine(path, "___params.json")))
            {
                using (JsonTextWriter writer = new JsonTextWriter(file))
                {
                    writer.Formatting = Formatting.Indented;
                    writer.WriteStartObject();
                    writer.WritePropertyName("params");
                    writer.WriteStartObject();
                    foreach (KeyValuePair<string, string> entry in items)
                    {
                        writer.WritePropertyName(entry.Key);
                        writer.WriteValue(entry.Value != null ? entry.Value : "");
                    }
                    // WriteEnd closes the inner params object and WriteEndObject closes the outer
                    // one. Leaving the using blocks flushes and closes the file.
                    writer.WriteEnd();
                    writer.WriteEndObject();
                }
            }
        }

        /// <summary>
        /// Records the mail's fields as strings and, with saveItem, saves the mail as a .msg named
        /// after its subject. Enum values go through ToString, so they appear as member names
        /// rather than numbers. Dates are formatted by the current culture, and booleans as True or
        /// False.
        /// </summary>
        private static void saveMail(MailItem oMail, String path, bool saveItem)
        {
            // Each key may appear only once in these initializers. A repeated key makes
            // Dictionary.Add throw ArgumentException before anything is written.
            saveParams(new Dictionary<string, string>()
                {
                    {"OTL_MSG_BCC", oMail.BCC},
                    {"OTL_MSG_BODY", oMail.Body},
                    {"OTL_MSG_CATEGORIES", oMail.Categories},
                    {"OTL_MSG_CLASS", oMail.MessageClass},
                    {"OTL_MSG_COMPANIES", oMail.Companies},
                    {"OTL_MSG_CC", oMail.CC},
                    {"OTL_MSG_FLAGDUEBY", oMail.FlagDueBy.ToString()},
                    {"OTL_MSG_FLAGREQUEST", oMail.FlagRequest},
                    {"OTL_MSG_FLAGSTATUS", oMail.FlagStatus.ToString()},
                    {"OTL_MSG_HTMLBODY", oMail.HTMLBody},
                    {"OTL_MSG_IMPORTANCE", oMail.Importance.ToString()},
                    {"OTL_MSG_MILAGE", oMail.Mileage},
                    {"OTL_MSG_SENSITIVITY", oMail.Sensitivity.ToString()},
                    {"OTL_MSG_SUBJECT", oMail.Subject},
                    {"OTL_MSG_SUBMITTED", oMail.Submitted.ToString()},
                    {"OTL_MSG_TO", oMail.To},
                    {"OTL_MSG_UNREAD", oMail.UnRead.ToString()},
                    {"OTL_MSG_SENDERNAME", oMail.SenderName},
                    {"OTL_MSG_RECEIVEDTIME", oMail.ReceivedTime.ToString()}
                }, path);
            if (saveItem)
            {
                Console.Write("Mail: " + oMail.Subject);
                // Only a null subject falls back to "Mail". An empty subject passes straight
                // through and gives a file named just ".msg" in path.
                String filename = getFileName(oMail.Subject != null ? oMail.Subject : "Mail", path, ".msg");
                Console.Write("saving to: " + filename);
                // Type.Missing leaves the save format to SaveAs's default.
                oMail.SaveAs(filename, System.Type.Missing);
            }
        }

        /// <summary>
        /// Follows the same pattern for contacts, with the file named after FullName, or "Contact"
        /// when it is null. The message class goes under the shared OTL_MSG_CLASS key, as for every
        /// item kind here; the other keys carry the OTL_CONTACT_ prefix.
        /// </summary>
        private static void saveContact(ContactItem oContact, String path, bool saveItem)
        {
            saveParams(new Dictionary<string, string>()
                {
                    {"OTL_CONTACT_ASSISTANTNAME", oContact.AssistantName},
                    {"OTL_CONTACT_ACCOUNT", oContact.Account},
                    {"OTL_CONTACT_ANNIVERSARY", oContact.Anniversary.ToString()},
                    {"OTL_CONTACT_BIRTHDAY", oContact.Birthday.ToString()},
                    {"OTL_CONTACT_BODY", oContact.Body},
                    {"OTL_CONTACT_BUSINESSADDRESS", oContact.BusinessAddress},
                    {"OTL_CONTACT_BUSINESSADDRESSCOUNTRY", oContact.BusinessAddressCountry},
                    {"OTL_CONTACT_BUSINESSADDRESSPOSTALCODE", oContact.BusinessAddressPostalCode},
                    {"OTL_CONTACT_BUSINESSADDRESSSTATE", oContact.BusinessAddressState},
                    {"OTL_CONTACT_BUSINESSADDRESSSTREET", oContact.BusinessAddressStreet},
                    {"OTL_CONTACT_BUSINESSFAXNUMBER", oContact.BusinessFaxNumber},
                    {"OTL_CONTACT_BUSINESSHOMEPAGE", oContact.BusinessHomePage},
                    {"OTL_CONTACT_BUSINESSTELEPHONENUMBER", oContact.BusinessTelephoneNumber},
                    {"OTL_CONTACT_CATEGORIES", oContact.Categories},
                    {"OTL_MSG_CLASS", oContact.MessageClass},
                    {"OTL_CONTACT_COMPANIES", oContact.Companies},
                    {"OTL_CONTACT_DEPARTMENT", oContact.Department},
                    {"OTL_CONTACT_EMAIL1ADDRESS", oContact.Email1Address},
                    {"OTL_CONTACT_EMAIL2ADDRESS", oContact.Email2Address},
                    {"OTL_CONTACT_EMAIL3ADDRESS", oContact.Email3Address},
                    {"OTL_CONTACT_FIRSTNAME", oContact.FirstName},
                    {"OTL_CONTACT_FULLNAME", oContact.FullName},
                    {"OTL_CONTACT_GENDER", oContact.Gender.ToString()},
                    {"OTL_CONTACT_INITIALS", oContact.Initials},
                    {"OTL_CONTACT_JOBTITLE", oContact.JobTitle},
                    {"OTL_CONTACT_LANGUAGE", oContact.Language},
                    {"OTL_CONTACT_LASTNAME", oContact.LastName},
                    {"OTL_CONTACT_MILAGE", oContact.Mileage},
                    {"OTL_CONTACT_NICKNAME", oContact.NickName}
                }, path);
            if (saveItem)
            {
                Console.Write("Contact: " + oContact.FullName);
                String filename = getFileName(oContact.FullName != null ? oContact.FullName : "Contact", path, ".msg");
                Console.Write("saving to: " + filename);
                oContact.SaveAs(filename, System.Type.Missing);
            }
        }

        private static void saveDistList(DistListItem oDistList, String path, bool saveItem)
        {
            // For distribution lists only the message class is recorded.
            saveParams(new Dictionary<string, string>()
                {
                    { "OTL_MSG_CLASS", oDistList.MessageClass }
                }, path);
            if (saveItem)
            {
                Console.Write("DistList: " + oDistList.Subject);
                // A distribution list is named after its Subject, or "DistList" when that is null.
                String filename = getFileName(oDistList.Subject != null ? oDistList.Subject : "DistList", path, ".msg");
                Console.Write("saving to: " + filename);
                oDistList.SaveAs(filename, System.Type.Missing);
            }
        }

        /// <summary>
        /// Notes use the OTL_STICKYNOTE_ key prefix, and the file is named after the subject, or
        /// "Note" when it is null.
        /// </summary>
        private static void saveNote(NoteItem oNote, String path, bool saveItem)
        {
            saveParams(new Dictionary<string, string>()
                {
                    {"OTL_STICKYNOTE_BODY", oNote.Body},
                    {"OTL_STICKYNOTE_CATEGORIES", oNote.Categories},
                    {"OTL_MSG_CLASS", oNote.MessageClass},
                    {"OTL_STICKYNOTE_SUBJECT", oNote.Subject}
                }, path);
            if (saveItem)
            {
                Console.Write("Note: " + oNote.Subject);
                String filename = getFileName(oNote.Subject != null ? oNote.Subject : "Note", path, ".msg");
                Console.Write("saving to: " + filename);
                oNote.SaveAs(filename, System.Type.Missing);
            }
        }

        /// <summary>
        /// Start and end are taken from StartUTC and EndUTC, so both are written in UTC. The file
        /// is named after the subject, or "Appointment" when it is null.
        /// </summary>
        private static void saveAppointment(AppointmentItem oAppointment, String path, bool saveItem)
        {
            saveParams(new Dictionary<string, string>()
                {
                    { "OTL_APPOINTMENT_BODY" , oAppointment.Body },
                    { "OTL_APPOINTMENT_BUSYSTATUS" , oAppointment.BusyStatus.ToString() },
                    { "OTL_APPOINTMENT_CATEGORIES" , oAppointment.Categories },
                    { "OTL_MSG_CLASS" , oAppointment.MessageClass },
                    { "OTL_APPOINTMENT_COMPANIES" , oAppointment.Companies },
                    { "OTL_APPOINTMENT_DURATION" , oAppointment.Duration.ToString() },
                    { "OTL_APPOINTMENT_END" , oAppointment.EndUTC.ToString() },
                    { "OTL_APPOINTMENT_ISONLINEMEETING" , oAppointment.IsOnlineMeeting.ToString() },
                    { "OTL_APPOINTMENT_IMPORTANCE" , oAppointment.Importance.ToString() },
                    { "OTL_APPOINTMENT_LOCATION" , oAppointment.Location },
                    { "OTL_APPOINTMENT_MEETINGSTATUS" , oAppointment.MeetingStatus.ToString() },
                    { "OTL_APPOINTMENT_RESOURCES" , oAppointment.Resources },
                    { "OTL_APPOINTMENT_REQUIREDATTENDEES" , oAppointment.RequiredAttendees },
                    { "OTL_APPOINTMENT_SENSITIVITY" , oAppointment.Sensitivity.ToString() },
                    { "OTL_APPOINTMENT_START" , oAppointment.StartUTC.ToString() },
                    { "OTL_APPOINTMENT_SUBJECT" , oAppointment.Subject },
                    { "OTL_APPOINTMENT_UNREAD" , oAppointment.UnRead.ToString() }
                }, path);
            if (saveItem)
            {
                Console.Write("Appointment: " + oAppointment.Subject);
                String filename = getFileName(oAppointment.Subject != null ? oAppointment.Subject : "Appointment", path, ".msg");
                Console.Write("saving to: " + filename);
                oAppointment.SaveAs(filename, System.Type.Missing);
            }
        }

        /// <summary>
        /// Besides the shared fields, a meeting records its sender, sent and received times, expiry
        /// time and reminder flag. The file is named after the subject, or "Meeting" when it is
        /// null.
        /// </summary>
        private static void saveMeeting(MeetingItem oMeeting, String path, bool saveItem)
        {
            saveParams(new Dictionary<string, string>()
                {
                    { "OTL_MEETING_BODY", oMeeting.Body },
                    { "OTL_MEETING_CATEGORIES", oMeeting.Categories },
                    { "OTL_MSG_CLASS", oMeeting.MessageClass },
                    { "OTL_MEETING_COMPANIES", oMeeting.Companies },
                    { "OTL_MEETING_EXPIRYTIME", oMeeting.ExpiryTime.ToString() },
                    { "OTL_MEETING_FLAGDUEBY", oMeeting.FlagDueBy.ToString() },
                    { "OTL_MEETING_FLAGREQUEST", oMeeting.FlagRequest },
                    { "OTL_MEETING_FLAGSTATUS", oMeeting.FlagStatus.ToString() },
                    { "OTL_MEETING_IMPORTANCE", oMeeting.Importance.ToString() },
                    { "OTL_MEETING_SUBJECT", oMeeting.Subject },
                    { "OTL_MEETING_UNREAD", oMeeting.UnRead.ToString() },
                    { "OTL_MEETING_SENSITIVITY", oMeeting.Sensitivity.ToString() },
                    { "OTL_MEETING_SENT", oMeeting.Sent.ToString() },
                    { "OTL_MEETING_SENTON", oMeeting.SentOn.ToString() },
                    { "OTL_MEETING_SENDERNAME", oMeeting.SenderName },
                    { "OTL_MEETING_RECEIVEDTIME", oMeeting.ReceivedTime.ToString() },
                    { "OTL_MEETING_REMINDERSET", oMeeting.ReminderSet.ToString() },

                }, path);
            if (saveItem)
            {
                Console.Write("Meeting: " + oMeeting.Subject);
                String filename = getFileName(oMeeting.Subject != null ? oMeeting.Subject : "Meeting", path, ".msg");
                Console.Write("saving to: " + filename);
                oMeeting.SaveAs(filename, System.Type.Missing);
            }
        }

        /// <summary>
        /// A task records its dates, progress fields such as PercentComplete and TotalWork, and its
        /// owner. The file is named after the subject, or "Task" when it is null.
        /// </summary>
        private static void saveTask(TaskItem oTask, String path, bool saveItem)
        {
            saveParams(new Dictionary<string, string>()
                {
                    { "OTL_TASK_BODY" , oTask.Body },
                    { "OTL_TASK_CATEGORIES", oTask.Categories },
                    { "OTL_MSG_CLASS", oTask.MessageClass },
                    { "OTL_TASK_COMPANIES", oTask.Companies },
                    { "OTL_TASK_DATECOMPLETED", oTask.DateCompleted.ToString() },
                    { "OTL_TASK_DUEDATE", oTask.DueDate.ToString() },
                    { "OTL_TASK_IMPORTANCE", oTask.Importance.ToString() },
                    { "OTL_TASK_ORDINAL", oTask.Ordinal.ToString() },
                    { "OTL_TASK_OWNER", oTask.Owner },
                    { "OTL_TASK_PERCENTCOMPLETE", oTask.PercentComplete.ToString() },
                    { "OTL_TASK_REMINDERTIME", oTask.ReminderTime.ToString() },
                    { "OTL_TASK_STARTDATE", oTask.StartDate.ToString() },
                    { "OTL_TASK_STATUS", oTask.Status.ToString() },
                    { "OTL_TASK_SUBJECT", oTask.Subject },
                    { "OTL_TASK_TEAMTASK", oTask.TeamTask.ToString() },
                    { "OTL_TASK_TOTALWORK", oTask.TotalWork.ToString() },
                    { "OTL_TASK_UNREAD", oTask.UnRead.ToString() }
                }, path);
            if (saveItem)
            {
                Console.Write("Task: " + oTask.Subject);
                String filename = getFileName(oTask.Subject != null ? oTask.Subject : "Task", path, ".msg");
                Console.Write("saving to: " + filename);
                oTask.SaveAs(filename, System.Type.Missing);
            }
        }

        /// <summary>
        /// Because the parameter is dynamic, each member access, and each call that uses its
        /// results, is bound at run time. A member the actual object lacks therefore throws only
        /// when that line runs, and the exception reaches the caller's catch. Only the message
        /// class is recorded, and the file is named after the subject, or "TaskRequest" when it is
        /// null.
        /// </summary>
        private static void saveTaskRequest(dynamic oTaskRequest, String path, bool saveItem)
        {
            saveParams(new Dictionary<string, string>()
                {
                    { "OTL_MSG_CLASS", oTaskRequest.MessageClass }
                }, path);
            if (saveItem)
            {
                Console.Write("TaskRequest: " + oTaskRequest.Subject);
                String filename = getFileName(oTaskRequest.Subject != null ? oTaskRequest.Subject : "TaskRequest", path, ".msg");
                Console.Write("saving to: " + filename);
                oTaskRequest.SaveAs(filename, System.Type.Missing);
            }
        }
    }
}
