// Stand-in for Outlook (Microsoft.Office.Interop.Outlook): no Outlook and no COM run here. Its
// state lives in files under the store folder, named by OUTLOOK_STORE (unset: outlook-store in the
// current directory): selection/ and attachments/ make up the active explorer's selection, and
// displayed/ and outbox/ receive the mails shown or sent. Items are kept as JSON item files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public class Application
    {
        internal static string Store
        {
            get { return Path.GetFullPath(Environment.GetEnvironmentVariable("OUTLOOK_STORE") ?? "outlook-store"); }
        }

        /// <summary>The files of a store folder in name order; none when it is missing.</summary>
        internal static IEnumerable<string> Files(string folder)
        {
            string dir = Path.Combine(Store, folder);
            return Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal) : Enumerable.Empty<string>();
        }

        /// <summary>Writes an item file: {"Kind":"MailItem", ...the item's properties}.</summary>
        internal static void Write(object item, string path)
        {
            JObject o = JObject.FromObject(item);
            o.AddFirst(new JProperty("Kind", item.GetType().Name));
            File.WriteAllText(path, o.ToString());
        }

        /// <summary>Writes an item file under a new name into a store folder.</summary>
        internal static void WriteToStore(object item, string folder)
        {
            string dir = Path.Combine(Store, folder);
            Directory.CreateDirectory(dir);
            Write(item, Path.Combine(dir, Guid.NewGuid() + ".msg"));
        }

        /// <summary>Reads an item file back as an item of the kind it names.</summary>
        internal static object Read(string path)
        {
            JObject o = JObject.Parse(File.ReadAllText(path));
            Type kind = typeof(Application).Assembly.GetType(typeof(Application).Namespace + "." + (string)o["Kind"], true);
            return o.ToObject(kind);
        }

        public Explorer ActiveExplorer()
        {
            return new Explorer();
        }

        public NameSpace Session
        {
            get { return new NameSpace(); }
        }

        public MailItem CreateItem(OlItemType ItemType)
        {
            return new MailItem();
        }
    }

    public class NameSpace
    {
        public object OpenSharedItem(string Path)
        {
            return Application.Read(Path);
        }
    }

    public class Explorer
    {
        public Selection Selection
        {
            get { return new Selection(Application.Files("selection").Select(Application.Read).ToList()); }
        }

        public AttachmentSelection AttachmentSelection
        {
            get { return new AttachmentSelection(Application.Files("attachments").Select(f => new Attachment { FileName = Path.GetFileName(f), Source = f }).ToList<object>()); }
        }
    }

    /// <summary>The selected items, 1-based like Outlook's collections.</summary>
    public class Selection
    {
        private readonly List<object> items;

        internal Selection(List<object> items)
        {
            this.items = items;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public object this[int Index]
        {
            get { return items[Index - 1]; }
        }
    }

    /// <summary>The selected attachments, 1-based like Outlook's collections.</summary>
    public class AttachmentSelection : Selection
    {
        internal AttachmentSelection(List<object> items) : base(items)
        {
        }

        public new Attachment this[int Index]
        {
            get { return (Attachment)base[Index]; }
        }
    }
}
