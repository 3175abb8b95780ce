/*
 * Drives the plug-in's menu commands end to end, using timers that tick inside the modal dialog's
 * message loop to act on the dialog and to dismiss every other window. Results are read back three
 * ways: the organizer logons of the four tasks, the lines Activity.Update wrote to the captured
 * console, and the type names of the dismissed windows. Parallel runs are off because the tests
 * swap Console.Out and read Application.OpenForms, both shared by the whole process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Act.Framework;
using Act.Framework.Activities;
using Act.Framework.Users;
using Act.Shared.Windows.Forms;
using Act.UI;
using Xunit;
using ZenviLia;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The plug-in as the example host loads it: its menu commands open toUserform over a grid of four tasks.
public class ReassignTests : IDisposable
{
    private readonly ActFramework framework = new ActFramework();
    private readonly Activity[] tasks;
    private readonly ActApplication application;
    private readonly ActFlexGrid grid;
    private readonly List<string> shown = new List<string>();
    private readonly StringWriter saves = new StringWriter();
    private readonly TextWriter console = Console.Out;

    /// <summary>
    /// xUnit builds a new instance for each test, so each test starts with alice and bob active,
    /// carol inactive, and tasks a1, b1, a2, c1 in grid rows 0 to 3. Console is redirected only
    /// after setup, so saves holds just what the test causes.
    /// </summary>
    public ReassignTests()
    {
        UserManager users = framework.Users;
        User alice = users.AddUser("alice", true), bob = users.AddUser("bob", true), carol = users.AddUser("carol", false);
        tasks = new[] { users.AddActivity("a1", alice), users.AddActivity("b1", bob), users.AddActivity("a2", alice), users.AddActivity("c1", carol) };
        application = Program.MainWindow(framework);
        application.Show();
        grid = application.Controls.OfType<ActFlexGrid>().Single();
        Console.SetOut(saves);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        application.Dispose();
    }

    /// <summary>
    /// Reads a private instance field of toUserform by name, so renaming a dialog control breaks
    /// these tests only at run time.
    /// </summary>
    private static T Field<T>(toUserform dialog, string name) =>
        (T)typeof(toUserform).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);

    /// <summary>
    /// Maps each organizer's contact id to its contact, then to its user, giving logons in the
    /// order a1,b1,a2,c1; before any change this is alice,bob,alice,carol.
    /// </summary>
    private string Organizers() =>
        string.Join(",", tasks.Select(t => framework.Users.GetUser(framework.Contacts.GetContactsByID(null, new[] { t.Organizer.ContactId })[0]).UserLogOn));

    private void Select(params int[] rows)
    {
        grid.ClearSelection();
        foreach (int row in rows)
            ((DataGridView)grid).Rows[row].Selected = true;
    }

    // Clicks the menu command and drives the dialog once it is open; every other window opened meanwhile
    // (message boxes, About) is noted in shown and closed. Tells whether the dialog stayed open.
    private bool Run(string command, Action<toUserform> drive)
    {
        bool closed = false, stayedOpen = false;
        Exception failure = null;
        Timer closer = new Timer { Interval = 20 }, driver = new Timer { Interval = 20 };
        closer.Tick += (s, e) =>
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f != application && !(f is toUserform)).ToArray())
            {
                shown.Add(form.GetType().Name);
                form.Close();
            }
        };
        driver.Tick += (s, e) =>
        {
            toUserform dialog = Application.OpenForms.OfType<toUserform>().FirstOrDefault();
            if (dialog == null)
                return;
            // Stopping first matters: a window opened by drive runs its own message loop, which
            // would tick this timer again and drive the dialog twice.
            driver.Stop();
            // Hooked before drive so a close that drive causes is seen; a dialog still open
            // afterwards is closed so that ShowDialog returns.
            dialog.FormClosing += (_, __) => closed = true;
            try
            {
                drive(dialog);
            }
            catch (Exception ex)
            {
                failure = ex;
            }
            stayedOpen = !closed;
            if (stayedOpen)
                dialog.Close();
        };
        closer.Start();
        driver.Start();
        // ShowDialog blocks inside this click while its loop ticks both timers; if no toUserform
        // ever opens, drive never runs and Run returns false.
        application.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == command).PerformClick();
        closer.Dispose();
        driver.Dispose();
        Assert.Null(failure);
        return stayedOpen;
    }

    private static void Reassign(toUserform dialog) => Field<Button>(dialog, "btnReassign").PerformClick();

    [Fact]
    public void ReassignTasksMovesEveryTaskOfTheFirstUserToTheSecond()
    {
        string[] sources = null, targets = null;
        object source = null, target = null;
        bool open = Run("Reassign Tasks...", dialog =>
        {
            ComboBox from = Field<ComboBox>(dialog, "cmbUsers1"), to = Field<ComboBox>(dialog, "cmbUsers2");
            sources = from.Items.Cast<string>().ToArray();
            targets = to.Items.Cast<string>().ToArray();
            source = from.SelectedItem;
            target = to.SelectedItem;
            Reassign(dialog);
        });
        // Both lists hold every user's logon, the inactive carol too, with the first user as
        // default source and the second as target.
        Assert.Equal(new[] { "alice", "bob", "carol" }, sources);
        Assert.Equal(sources, targets);
        Assert.Equal("alice", source);
        Assert.Equal("bob", target);
        // a1 and a2 move from alice to bob, b1 and c1 keep their organizers, and only the two
        // moved tasks are saved.
        Assert.Equal("bob,bob,bob,carol", Organizers());
        Assert.Equal("Saved \"a1\", organizer bob\nSaved \"a2\", organizer bob\n", saves.ToString());
        Assert.False(open);
        Assert.Empty(shown);
    }

    [Fact]
    public void ReassignSelectedTasksMovesJustTheSelectedRows()
    {
        bool sourceHidden = false;
        // Rows 0 and 3 are a1 of alice and c1 of the inactive carol; with the target left at bob
        // both move, while a2 stays with alice.
        Select(0, 3);
        bool open = Run("Reassign Selected Tasks...", dialog =>
        {
            sourceHidden = !Field<ComboBox>(dialog, "cmbUsers1").Visible && !Field<Label>(dialog, "label1").Visible;
            Reassign(dialog);
        });
        Assert.True(sourceHidden);
        Assert.Equal("bob,bob,alice,bob", Organizers());
        // Two saves end in two newlines, so the split gives three parts.
        Assert.Equal(2, saves.ToString().Split('\n').Length - 1);
        Assert.False(open);
        Assert.Empty(shown);
    }

    [Fact]
    public void HelpAboutOpensTheAboutDialogAndCloseClosesTheDialog()
    {
        bool open = Run("Reassign Tasks...", dialog =>
        {
            Field<ToolStripMenuItem>(dialog, "aboutToolStripMenuItem1").PerformClick();
            Field<Button>(dialog, "btnClose").PerformClick();
        });
        Assert.Equal(new[] { "AboutForm" }, shown);
        Assert.False(open);
    }

    [Fact]
    public void TheSameUserAsSourceAndTargetChangesNothingAndStaysOpen()
    {
        bool open = Run("Reassign Tasks...", dialog =>
        {
            // Index 0 makes the target alice, the same as the default source.
            Field<ComboBox>(dialog, "cmbUsers2").SelectedIndex = 0;
            Reassign(dialog);
        });
        Assert.True(open);
        Assert.Equal(new[] { "MessageBoxForm" }, shown);
        Assert.Equal("alice,bob,alice,carol", Organizers());
        Assert.Empty(saves.ToString());
    }

    [Fact]
    public void ASelectedTaskOfTheTargetIsRefused()
    {
        // Row 1 is b1, which bob already organizes, and bob is the default target.
        Select(1);
        Assert.True(Run("Reassign Selected Tasks...", Reassign));
        Assert.Equal(new[] { "MessageBoxForm" }, shown);
        Assert.Empty(saves.ToString());
    }

    [Theory]
    [InlineData("actTask_Search", false)]
    [InlineData("actContact_Detail", true)]
    public void NoSelectedRowOrAnotherViewFindsNoTasksAndCloses(string view, bool rowSelected)
    {
        // Both cases find no tasks: the task view with nothing selected, and a selected row while
        // the host reports the contact detail view.
        application.CurrentViewName = view;
        if (rowSelected)
            Select(0);
        else
            Select();
        Assert.False(Run("Reassign Selected Tasks...", Reassign));
        Assert.Equal(new[] { "MessageBoxForm" }, shown);
        Assert.Equal("alice,bob,alice,carol", Organizers());
    }

    [Fact]
    public void TheTaskViewWithoutAGridSaysSoAndFindsNoTasks()
    {
        application.Controls.Remove(grid);
        Assert.False(Run("Reassign Selected Tasks...", Reassign));
        Assert.Equal(new[] { "MessageBoxForm", "MessageBoxForm" }, shown);
    }

    [Fact]
    public void ASelectedRowWithoutAnActivityHaltsAndStaysOpen()
    {
        // Rebinding the grid to the users makes each row's bound item a User instead of an
        // Activity.
        grid.DataSource = framework.Users.Users;
        Select(0);
        Assert.True(Run("Reassign Selected Tasks...", Reassign));
        Assert.Equal(new[] { "MessageBoxForm" }, shown);
        Assert.Equal("alice,bob,alice,carol", Organizers());
    }
}
