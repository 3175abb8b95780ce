using Act.UI;
using ZenviLia;

namespace re_Assign_TaskList
{
    // The plug-in: the host calls OnLoad, and the dialog's two modes become two commands on its main menu.
    public class TaskListPlugin : IPlugin
    {
        public void OnLoad(ActApplication application)
        {
            application.MainMenuStrip.Items.Add("Reassign Tasks...", null, (s, e) => new toUserform(application, false).ShowDialog(application));
            application.MainMenuStrip.Items.Add("Reassign Selected Tasks...", null, (s, e) => new toUserform(application, true).ShowDialog(application));
        }
    }
}
