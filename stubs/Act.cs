// Stand-in for the host CRM program's API (Act.*): not the real product. It keeps users, their
// contacts and activities in memory, with only the members that the plug-in, the example and the
// tests call.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Act.Framework.Activities;
using Act.Framework.CalendarDelegates;
using Act.Framework.Contacts;
using Act.Framework.Users;

namespace Act.UI
{
    // The host's main window.
    public class ActApplication : Form
    {
        public Act.Framework.ActFramework ActFramework { get; set; }
        public string CurrentViewName { get; set; }
    }

    // What the host loads: it calls OnLoad once, handing in its main window.
    public interface IPlugin
    {
        void OnLoad(ActApplication application);
    }
}

namespace Act.Framework
{
    public class ActFramework
    {
        public UserManager Users { get; } = new UserManager();
        public ContactManager Contacts => new ContactManager(Users);
        public CalendarDelegateManager CalendarDelegates => new CalendarDelegateManager(Users);
    }
}

namespace Act.Framework.Users
{
    public class User
    {
        internal bool Active;
        internal Contact Contact = new Contact();
        public string UserLogOn { get; internal set; }
        public Guid ID { get; } = Guid.NewGuid();
    }

    public class UserManager
    {
        private readonly List<User> users = new List<User>();
        public List<Activity> Activities { get; } = new List<Activity>();
        public User[] Users => users.ToArray();
        public User[] ActiveUsers => users.FindAll(u => u.Active).ToArray();
        public User GetUser(string logon) => users.Find(u => u.UserLogOn == logon);
        public User GetUser(Contact contact) => users.Find(u => u.Contact.ID == contact.ID);

        public ActivityList GetReassignableActivities(User user) =>
            new ActivityList(Activities.FindAll(a => a.Organizer.ContactId == user.Contact.ID));

        public User AddUser(string logon, bool active)
        {
            User user = new User { UserLogOn = logon, Active = active };
            users.Add(user);
            return user;
        }

        public Activity AddActivity(string subject, User organizer)
        {
            Activity activity = new Activity { Subject = subject, Organizer = new CalendarDelegateGrantor(organizer) };
            Activities.Add(activity);
            return activity;
        }
    }
}

namespace Act.Framework.Contacts
{
    public class Contact
    {
        public Guid ID { get; } = Guid.NewGuid();
    }

    public class ContactManager
    {
        private readonly UserManager users;
        internal ContactManager(UserManager users) => this.users = users;

        public List<Contact> GetContactsByID(object sortCriteria, Guid[] ids) =>
            new List<Contact>(Array.ConvertAll(ids, id => Array.Find(users.Users, u => u.Contact.ID == id).Contact));
    }
}

namespace Act.Framework.CalendarDelegates
{
    // A user as organizer: its contact. Its text names the grantor; it is not the user's logon.
    public class CalendarDelegateGrantor
    {
        internal readonly string logon;
        internal CalendarDelegateGrantor(User user)
        {
            logon = user.UserLogOn;
            ContactId = user.Contact.ID;
        }
        public Guid ContactId { get; }
        public override string ToString() => "grantor " + logon;
    }

    public class CalendarDelegateManager
    {
        private readonly UserManager users;
        internal CalendarDelegateManager(UserManager users) => this.users = users;

        public CalendarDelegateGrantor GetCalendarDelegateGrantorByAccessorId(Guid userId)
        {
            User user = Array.Find(users.Users, u => u.ID == userId);
            if (user == null) throw new ArgumentException("No user has the id " + userId);
            return new CalendarDelegateGrantor(user);
        }
    }
}

namespace Act.Framework.Activities
{
    public class Activity
    {
        public string Subject { get; set; }
        public CalendarDelegateGrantor Organizer { get; set; }

        // The save: prints what is saved.
        public void Update() => Console.WriteLine("Saved \"" + Subject + "\", organizer " + Organizer.logon);
    }

    public class ActivityList : List<Activity>
    {
        public ActivityList(IEnumerable<Activity> activities) : base(activities) { }
    }
}

namespace Act.Shared.Windows.Forms
{
    // The host's grid of records.
    public class ActFlexGrid : C1.Win.C1FlexGrid.C1FlexGrid { }
}
