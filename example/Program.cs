using System;
using System.IO;
using System.Windows.Forms;
using Act.Framework;
using Act.Framework.Users;
using Act.Shared.Windows.Forms;
using Act.UI;
using re_Assign_TaskList;

// Does the host program's part: fills the stand-in host from the text file named on the command line,
// shows its tasks on the view "actTask_Search", loads the plug-in and runs the main window.
public static class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        ActFramework framework = new ActFramework();
        UserManager users = framework.Users;
        foreach (string line in File.ReadAllLines(args[0]))
        {
            // user,LOGON[,inactive] or task,ORGANIZER,SUBJECT
            string[] fields = line.Split(new[] { ',' }, 3);
            if (fields[0] == "user")
                users.AddUser(fields[1], fields.Length < 3);
            else if (fields[0] == "task")
                users.AddActivity(fields[2], users.GetUser(fields[1]));
        }
        Application.Run(MainWindow(framework));
    }

    public static ActApplication MainWindow(ActFramework framework)
    {
        ActApplication application = new ActApplication
        {
            ActFramework = framework,
            CurrentViewName = "actTask_Search",
            MainMenuStrip = new MenuStrip(),
            Text = "Tasks",
            Width = 480,
        };
        application.Controls.Add(new ActFlexGrid { DataSource = framework.Users.Activities, Dock = DockStyle.Fill });
        application.Controls.Add(application.MainMenuStrip);
        IPlugin plugin = new TaskListPlugin();
        plugin.OnLoad(application);
        return application;
    }
}
