// Stand-in for Microsoft.WindowsMobile.PocketOutlook (the Windows Mobile managed POOM assembly), which gives the
// program the device's contacts and tasks and can't be had here. It keeps contacts and tasks in one XML file:
// the path is the setting POCKETOUTLOOK_STORE (environment), else PocketOutlook.xml next to the program.
//   <pocketoutlook>
//     <contact firstname="Anna" lastname="Nowak" birthday="1985-03-21" anniversary="2010-06-12"
//              mobile="+48600100200" home="" business="" picture="anna.png" />
//     <task subject="Buy a gift" duedate="2026-12-20" importance="High" reminder="true" complete="false" />
//   </pocketoutlook>
// Dates are yyyy-MM-dd; a missing date reads as Pocket Outlook's "no date" (4501-01-01); picture is a file path
// (relative to the store's folder). Update() and Delete() write the whole store back; a contact whose birthday
// or anniversary changed raises BirthdayChanged / AnniversaryChanged. ShowDialog() stands in for the device's
// contact or task card: it re-reads the item from the file (as edited by the user) and returns OK.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    /// <summary>
    /// Unlike the real assembly, which works on the device's PIM store, this stub loads every
    /// contact and task once, when the session is built, and keeps them in lists. It finds an
    /// item's stored element again only by the item's position among items of its kind. Changes
    /// made to the file after that are seen only through ShowDialog.
    /// </summary>
    public enum Importance
    {
        Low = 0,
        Normal = 1,
        High = 2
    }

    public class OutlookSession : IDisposable
    {
        internal static readonly DateTime NoDate = new DateTime(4501, 1, 1);
        private const string DateFormat = "yyyy-MM-dd";

        private readonly string path;
        private readonly ContactFolder contacts = new ContactFolder();
        private readonly TaskFolder tasks = new TaskFolder();

        public OutlookSession()
        {
            this.path = Environment.GetEnvironmentVariable("POCKETOUTLOOK_STORE");
            if (string.IsNullOrEmpty(this.path))
            {
                this.path = Path.Combine(Path.GetDirectoryName(typeof(OutlookSession).Assembly.Location), "PocketOutlook.xml");
            }
            foreach (XmlElement element in this.ReadElements())
            {
                if (element.Name == "contact")
                {
                    this.contacts.Items.List.Add(new Contact(this, element));
                }
                else if (element.Name == "task")
                {
                    this.tasks.Items.List.Add(new Task(this, element));
                }
            }
        }

        public ContactFolder Contacts
        {
            get { return this.contacts; }
        }

        public TaskFolder Tasks
        {
            get { return this.tasks; }
        }

        /// <summary>
        /// This does nothing in this stub, whereas the real session releases its link to the
        /// device's store here.
        /// </summary>
        public void Dispose()
        {
        }

        internal string StoreFolder
        {
            get { return Path.GetDirectoryName(Path.GetFullPath(this.path)); }
        }

        /// <summary>The item elements of the store file, in file order (none when there is no file).</summary>
        internal List<XmlElement> ReadElements()
        {
            List<XmlElement> list = new List<XmlElement>();
            if (!File.Exists(this.path) || new FileInfo(this.path).Length == 0)
            {
                return list;
            }
            XmlDocument document = new XmlDocument();
            document.Load(this.path);
            foreach (XmlNode node in document.DocumentElement.ChildNodes)
            {
                if (node is XmlElement)
                {
                    list.Add((XmlElement)node);
                }
            }
            return list;
        }

        /// <summary>Writes every contact and task of this session back to the store file.</summary>
        internal void Write()
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("pocketoutlook");
            document.AppendChild(root);
            foreach (Contact contact in this.contacts.Items)
            {
                root.AppendChild(contact.ToElement(document));
            }
            foreach (Task task in this.tasks.Items)
            {
                root.AppendChild(task.ToElement(document));
            }
            document.Save(this.path);
        }

        internal void Remove(Task task)
        {
            this.tasks.Items.List.Remove(task);
        }

        /// <summary>The element of the store file that holds the item at the given place among its kind.</summary>
        internal XmlElement ReadElement(string name, int index)
        {
            int i = 0;
            foreach (XmlElement element in this.ReadElements())
            {
                if (element.Name == name && i++ == index)
                {
                    return element;
                }
            }
            return null;
        }

        internal static DateTime ReadDate(XmlElement element, string name)
        {
            string value = element.GetAttribute(name);
            if (string.IsNullOrEmpty(value))
            {
                return NoDate;
            }
            return DateTime.ParseExact(value, DateFormat, CultureInfo.InvariantCulture);
        }

        internal static void WriteDate(XmlElement element, string name, DateTime value)
        {
            if (value.Date != NoDate && value != DateTime.MinValue)
            {
                element.SetAttribute(name, value.ToString(DateFormat, CultureInfo.InvariantCulture));
            }
        }

        internal static bool ReadBool(XmlElement element, string name)
        {
            return string.Compare(element.GetAttribute(name), "true", StringComparison.OrdinalIgnoreCase) == 0;
        }
    }

    public class ContactFolder
    {
        private readonly ContactCollection items = new ContactCollection();

        public ContactCollection Items
        {
            get { return this.items; }
        }
    }

    public class TaskFolder
    {
        private readonly TaskCollection items = new TaskCollection();

        public TaskCollection Items
        {
            get { return this.items; }
        }
    }

    public class PimItemCollection<T> : IEnumerable<T>
    {
        internal readonly List<T> List = new List<T>();

        public int Count
        {
            get { return this.List.Count; }
        }

        public T this[int index]
        {
            get { return this.List[index]; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.List.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.List.GetEnumerator();
        }
    }

    public class ContactCollection : PimItemCollection<Contact>
    {
    }

    public class TaskCollection : PimItemCollection<Task>
    {
    }

    public class Contact
    {
        private readonly OutlookSession session;
        private DateTime storedBirthday;
        private DateTime storedAnniversary;
        private string picturePath;
        private Bitmap picture;

        public string FirstName;
        public string LastName;
        public DateTime Birthday;
        public DateTime Anniversary;
        public string MobileTelephoneNumber;
        public string HomeTelephoneNumber;
        public string BusinessTelephoneNumber;

        public event EventHandler BirthdayChanged;
        public event EventHandler AnniversaryChanged;

        internal Contact(OutlookSession session, XmlElement element)
        {
            this.session = session;
            this.Read(element);
            this.storedBirthday = this.Birthday;
            this.storedAnniversary = this.Anniversary;
        }

        /// <summary>The contact's photo (the file the store names), or null.</summary>
        public Bitmap Picture
        {
            get
            {
                if (this.picture == null && !string.IsNullOrEmpty(this.picturePath))
                {
                    string file = Path.Combine(this.session.StoreFolder, this.picturePath);
                    if (File.Exists(file))
                    {
                        this.picture = new Bitmap(file);
                    }
                }
                return this.picture;
            }
        }

        public void Update()
        {
            this.session.Write();
            this.RaiseDateChanges();
        }

        public DialogResult ShowDialog()
        {
            Console.WriteLine("Pocket Outlook: contact card of {0} {1}", this.FirstName, this.LastName);
            XmlElement element = this.session.ReadElement("contact", this.session.Contacts.Items.List.IndexOf(this));
            if (element != null)
            {
                this.Read(element);
                this.picture = null;
            }
            this.RaiseDateChanges();
            return DialogResult.OK;
        }

        private void RaiseDateChanges()
        {
            bool birthday = this.Birthday != this.storedBirthday;
            bool anniversary = this.Anniversary != this.storedAnniversary;
            this.storedBirthday = this.Birthday;
            this.storedAnniversary = this.Anniversary;
            if (birthday && this.BirthdayChanged != null)
            {
                this.BirthdayChanged(this, EventArgs.Empty);
            }
            if (anniversary && this.AnniversaryChanged != null)
            {
                this.AnniversaryChanged(this, EventArgs.Empty);
            }
        }

        private void Read(XmlElement element)
        {
            this.FirstName = element.GetAttribute("firstname");
            this.LastName = element.GetAttribute("lastname");
            this.Birthday = OutlookSession.ReadDate(element, "birthday");
            this.Anniversary = OutlookSession.ReadDate(element, "anniversary");
            this.MobileTelephoneNumber = element.GetAttribute("mobile");
            this.HomeTelephoneNumber = element.GetAttribute("home");
            this.BusinessTelephoneNumber = element.GetAttribute("business");
            this.picturePath = element.GetAttribute("picture");
        }

        internal XmlElement ToElement(XmlDocument document)
        {
            XmlElement element = document.CreateElement("contact");
            element.SetAttribute("firstname", this.FirstName);
            element.SetAttribute("lastname", this.LastName);
            OutlookSession.WriteDate(element, "birthday", this.Birthday);
            OutlookSession.WriteDate(element, "anniversary", this.Anniversary);
            element.SetAttribute("mobile", this.MobileTelephoneNumber);
            element.SetAttribute("home", this.HomeTelephoneNumber);
            element.SetAttribute("business", this.BusinessTelephoneNumber);
            element.SetAttribute("picture", this.picturePath);
            return element;
        }
    }

    public class Task
    {
        private readonly OutlookSession session;

        public string Subject;
        public DateTime DueDate;
        public Importance Importance;
        public bool ReminderSet;
        public bool Complete;

        internal Task(OutlookSession session, XmlElement element)
        {
            this.session = session;
            this.Read(element);
        }

        public void Update()
        {
            this.session.Write();
        }

        public void Delete()
        {
            this.session.Remove(this);
            this.session.Write();
        }

        public DialogResult ShowDialog()
        {
            Console.WriteLine("Pocket Outlook: task card of {0}", this.Subject);
            // A task that has been deleted has index -1, which ReadElement never matches. The task
            // then keeps its fields unchanged.
            XmlElement element = this.session.ReadElement("task", this.session.Tasks.Items.List.IndexOf(this));
            if (element != null)
            {
                this.Read(element);
            }
            return DialogResult.OK;
        }

        private void Read(XmlElement element)
        {
            this.Subject = element.GetAttribute("subject");
            this.DueDate = OutlookSession.ReadDate(element, "duedate");
            string importance = element.GetAttribute("importance");
            this.Importance = string.IsNullOrEmpty(importance) ? Importance.Normal : (Importance)Enum.Parse(typeof(Importance), importance, true);
            this.ReminderSet = OutlookSession.ReadBool(element, "reminder");
            this.Complete = OutlookSession.ReadBool(element, "complete");
        }

        internal XmlElement ToElement(XmlDocument document)
        {
            XmlElement element = document.CreateElement("task");
            element.SetAttribute("subject", this.Subject);
            OutlookSession.WriteDate(element, "duedate", this.DueDate);
            element.SetAttribute("importance", this.Importance.ToString());
            element.SetAttribute("reminder", this.ReminderSet ? "true" : "false");
            element.SetAttribute("complete", this.Complete ? "true" : "false");
            return element;
        }
    }
}
