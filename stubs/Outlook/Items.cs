// Stand-in for Outlook's item types (Microsoft.Office.Interop.Outlook), with the properties that
// OutlookUtil reads or sets. SaveAs writes an item file (see Application.cs) in place of a .msg.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Microsoft.Office.Interop.Outlook
{
    public class MailItem
    {
        public string BCC { get; set; }
        public string Body { get; set; }
        public string Categories { get; set; }
        public string MessageClass { get; set; }
        public string Companies { get; set; }
        public string CC { get; set; }
        public DateTime FlagDueBy { get; set; }
        public string FlagRequest { get; set; }
        public OlFlagStatus FlagStatus { get; set; }
        public string HTMLBody { get; set; }
        public OlImportance Importance { get; set; }
        public string Mileage { get; set; }
        public OlSensitivity Sensitivity { get; set; }
        public string Subject { get; set; }
        public bool Submitted { get; set; }
        public string To { get; set; }
        public bool UnRead { get; set; }
        public string SenderName { get; set; }
        public DateTime ReceivedTime { get; set; }
        public Attachments Attachments { get; } = new Attachments();
        public UserProperties UserProperties { get; } = new UserProperties();

        /// <summary>
        /// Type is ignored, whereas Outlook picks the saved file format by it.
        /// </summary>
        public void SaveAs(string Path, object Type) { Application.Write(this, Path); }

        /// <summary>
        /// Nothing is shown on screen and Modal is ignored. The mail is only written, under a new
        /// name, into the store's displayed folder.
        /// </summary>
        public void Display(object Modal) { Application.WriteToStore(this, "displayed"); }

        /// <summary>
        /// Nothing leaves the machine. The mail is written, under a new name, into the store's
        /// outbox folder.
        /// </summary>
        public void Send() { Application.WriteToStore(this, "outbox"); }
    }

    public class Attachment
    {
        public string FileName { get; set; }

        /// <summary>The file whose content the attachment holds.</summary>
        [JsonProperty]
        internal string Source { get; set; }

        public void SaveAsFile(string Path) { File.Copy(Source, Path, true); }
    }

    public class Attachments
    {
        [JsonProperty("Items")]
        private readonly List<Attachment> items = new List<Attachment>();

        /// <summary>
        /// Type, Position and DisplayName are ignored, and Source has to be a path string.
        /// </summary>
        public Attachment Add(object Source, object Type, object Position, object DisplayName)
        {
            // Only the full path is kept, not the file's content, so SaveAsFile needs that file to
            // still exist. Outlook stores the content in the item.
            Attachment attachment = new Attachment { FileName = Path.GetFileName((string)Source), Source = Path.GetFullPath((string)Source) };
            items.Add(attachment);
            return attachment;
        }
    }

    public class UserProperty
    {
        [JsonProperty]
        internal string Name { get; set; }

        public object Value { get; set; }
    }

    public class UserProperties
    {
        [JsonProperty("Items")]
        private readonly List<UserProperty> items = new List<UserProperty>();

        /// <summary>
        /// Type, AddToFolderFields and DisplayFormat are ignored, whereas Outlook uses Type to set
        /// the property's type.
        /// </summary>
        public UserProperty Add(string Name, OlUserPropertyType Type, bool AddToFolderFields, object DisplayFormat)
        {
            UserProperty property = new UserProperty { Name = Name };
            items.Add(property);
            return property;
        }
    }

    public class ContactItem
    {
        public string AssistantName { get; set; }
        public string Account { get; set; }
        public DateTime Anniversary { get; set; }
        public DateTime Birthday { get; set; }
        public string Body { get; set; }
        public string BusinessAddress { get; set; }
        public string BusinessAddressCountry { get; set; }
        public string BusinessAddressPostalCode { get; set; }
        public string BusinessAddressState { get; set; }
        public string BusinessAddressStreet { get; set; }
        public string BusinessFaxNumber { get; set; }
        public string BusinessHomePage { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string Categories { get; set; }
        public string MessageClass { get; set; }
        public string Companies { get; set; }
        public string Department { get; set; }
        public string Email1Address { get; set; }
        public string Email2Address { get; set; }
        public string Email3Address { get; set; }
        public string FirstName { get; set; }
        public string FullName { get; set; }
        public OlGender Gender { get; set; }
        public string Initials { get; set; }
        public string JobTitle { get; set; }
        public string Language { get; set; }
        public string LastName { get; set; }
        public string Mileage { get; set; }
        public string NickName { get; set; }

        public void SaveAs(string Path, object Type) { Application.Write(this, Path); }
    }

    public class NoteItem
    {
        public string Body { get; set; }
        public string Categories { get; set; }
        public string MessageClass { get; set; }
        public string Subject { get; set; }

        public void SaveAs(string Path, object Type) { Application.Write(this, Path); }
    }

    public class AppointmentItem
    {
        public string Body { get; set; }
        public OlBusyStatus BusyStatus { get; set; }
        public string Categories { get; set; }
        public string MessageClass { get; set; }
        public string Companies { get; set; }
        public int Duration { get; set; }
        public DateTime EndUTC { get; set; }
        public bool IsOnlineMeeting { get; set; }
        public OlImportance Importance { get; set; }
        public string Location { get; set; }
        public OlMeetingStatus MeetingStatus { get; set; }
        public string Resources { get; set; }
        public string RequiredAttendees { get; set; }
        public OlSensitivity Sensitivity { get; set; }
        public DateTime StartUTC { get; set; }
        public string Subject { get; set; }
        public bool UnRead { get; set; }

        public void SaveAs(string Path, object Type) { Application.Write(this, Path); }
    }

    public class MeetingItem
    {
        public string Body { get; set; }
        public string Categories { get; set; }
        public string MessageClass { get; set; }
        public string Companies { get; set; }
        public DateTime ExpiryTime { get; set; }
        public DateTime FlagDueBy { get; set; }
        public string FlagRequest { get; set; }
        public OlFlagStatus FlagStatus { get; set; }
        public OlImportance Importance { get; set; }
        public string Subject { get; set; }
        public bool UnRead { get; set; }
        public OlSensitivity Sensitivity { get; set; }
        public bool Sent { get; set; }
        public DateTime SentOn { get; set; }
        public string SenderName { get; set; }
        public DateTime ReceivedTime { get; set; }
        public bool ReminderSet { get; set; }

        public void SaveAs(string Path, object Type) { Application.Write(this, Path); }
    }

    public class TaskItem
    {
        public string Body { get; set; }
        public string Categories { get; set; }
        public string MessageClass { get; set; }
        public string Companies { get; set; }
        public DateTime DateCompleted { get; set; }
        public DateTime DueDate { get; set; }
        public OlImportance Importance { get; set; }
        public int Ordinal { get; set; }
        public string Owner { get; set; }
        public int PercentComplete { get; set; }
        public DateTime ReminderTime { get; set; }
        public DateTime StartDate { get; set; }
        public OlTaskStatus Status { get; set; }
        public string Subject { get; set; }
        public bool TeamTask { get; set; }
        public int TotalWork { get; set; }
        public bool UnRead { get; set; }

        public void SaveAs(string Path, object Type) { Application.Write(this, Path); }
    }

    /// <summary>
    /// The members that task requests, their responses and distribution lists share. In Outlook
    /// each of these is a type of its own, so none casts to another.
    /// </summary>
    public abstract class MessageClassItem
    {
        public string MessageClass { get; set; }
        public string Subject { get; set; }

        public void SaveAs(string Path, object Type) { Application.Write(this, Path); }
    }

    public class TaskRequestItem : MessageClassItem { }
    public class TaskRequestAcceptItem : MessageClassItem { }
    public class TaskRequestDeclineItem : MessageClassItem { }
    public class TaskRequestUpdateItem : MessageClassItem { }
    public class DistListItem : MessageClassItem { }
}
