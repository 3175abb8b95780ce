/*
 * Moves activities from one user to another by setting each activity's organizer to the
 * calendar-delegate grantor found for the target user's ID. On load, both combo boxes are filled
 * with every user's logon. In whole-list mode the Reassign button takes all reassignable
 * activities of the source user. In selected-only mode the source box is hidden, and the
 * activities come from the selected rows of a search grid found by walking the application's
 * control tree. A progress bar shows while activities are updated, and the form closes after a
 * finished run or when no selected activities are found.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Act.Framework.Activities;
using Act.Framework.CalendarDelegates;
using Act.Framework.Contacts;
using Act.Framework.Users;
using Act.Shared.Windows.Forms;
using Act.UI;
using C1.Win.C1FlexGrid;

namespace ZenviLia
{
    public partial class toUserform : Form
    {
        /// <summary>
        /// Every user from the user manager, in the order that fills both combo boxes, so an item
        /// index in either box matches an index here.
        /// </summary>
        private User[] usersList;
        private User[] activeUsers;
        private ActApplication actApp;
        private UserManager userManager;
        /// <summary>
        /// True when only the activities selected in the task search grid are to be moved; the
        /// constructor sets it once, before the form loads.
        /// </summary>
        private bool partMode;
        private IContainer components;
        private Label label1;
        private ComboBox cmbUsers1;
        private Button btnClose;
        private Button btnReassign;
        private ComboBox cmbUsers2;
        private Label label2;
        private ProgressBar pb_Reassign;
        private Label lblProcessing;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem1;

        public ActApplication _actApp
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => actApp;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => actApp = value;
        }

        public bool isPart
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => partMode;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => partMode = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public toUserform(ActApplication application, bool selectedOnly)
        {
            dl(this);
            // Stored before InitializeComponent so that the Load handler, which runs only when the
            // form is shown, already sees the mode.
            isPart = selectedOnly;
            _actApp = application;
            InitializeComponent();
        }

        // What dl does is not known; it is left empty, so the form behaves as it does without it.
        private static void dl(toUserform form)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void toUserform_Load(object sender, EventArgs e)
        {
            // In selected-only mode the source user comes from each activity's organizer, so the
            // source box and its label are hidden; the box is still filled below, but only the
            // whole-list branch of the Reassign handler reads it.
            if (isPart)
            {
                cmbUsers1.Hide();
                cmbUsers1.Text = "";
                label1.Hide();
            }
            userManager = _actApp.ActFramework.Users;
            usersList = userManager.Users;
            activeUsers = userManager.ActiveUsers;
            foreach (User user in usersList)
            {
                cmbUsers1.Items.Add(user.UserLogOn);
                cmbUsers2.Items.Add(user.UserLogOn);
            }
            // Defaults to the first user as source and the second as target; with fewer than two
            // users the Items[1] lookup throws ArgumentOutOfRangeException.
            cmbUsers1.SelectedItem = cmbUsers1.Items[0];
            cmbUsers2.SelectedItem = cmbUsers2.Items[1];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnReassign_Click(object sender, EventArgs e)
        {
            pb_Reassign.Visible = true;
            lblProcessing.Visible = true;
            // The boxes hold only logon strings, so the User objects are fetched again through
            // GetUser.
            string sourceLogOn = cmbUsers1.SelectedItem.ToString();
            string targetLogOn = cmbUsers2.SelectedItem.ToString();
            User sourceUser = userManager.GetUser(sourceLogOn);
            Guid targetId = userManager.GetUser(targetLogOn).ID;
            int processed = 0;
            bool result = false;
            try
            {
                // The grantor found for the target user's ID becomes the new organizer of every
                // moved activity; a failure here is caught by the outer handler, before any
                // activity is changed.
                CalendarDelegateGrantor grantor = _actApp.ActFramework.CalendarDelegates.GetCalendarDelegateGrantorByAccessorId(targetId);
                try
                {
                    if (!isPart)
                    {
                        // Compares the two IDs as strings; choosing the same user in both boxes
                        // stops here with a warning and no change.
                        if (!targetId.ToString().Equals(sourceUser.ID.ToString()))
                        {
                            ActivityList activities = userManager.GetReassignableActivities(sourceUser);
                            foreach (Activity activity in activities)
                            {
                                // Integer progress before each update: with the default Maximum of
                                // 100 and 4 activities the bar reads 0, 25, 50, 75. With no
                                // activities the loop body never runs, so there is no division by
                                // zero.
                                pb_Reassign.Value = processed * pb_Reassign.Maximum / activities.Count;
                                activity.Organizer = grantor;
                                activity.Update();
                                processed++;
                            }
                            result = true;
                        }
                        else
                        {
                            MessageBox.Show("You can't reassign the task to yourself.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }
                    else
                    {
                        List<Activity> selectedActivities = findSelected();
                        if (selectedActivities.Count > 0)
                        {
                            foreach (Activity selectedActivity in selectedActivities)
                            {
                                // Resolves the activity's current organizer contact to a user so
                                // that its logon can be compared with the target logon by string
                                // equality.
                                Contact organizerContact = _actApp.ActFramework.Contacts.GetContactsByID(null, new Guid[]
                                {
                                    selectedActivity.Organizer.ContactId
                                })[0];
                                // A match ends the handler at once; activities earlier in the list
                                // keep the organizer and update already applied to them.
                                if (userManager.GetUser(organizerContact).UserLogOn.Equals(targetLogOn))
                                {
                                    MessageBox.Show("You can't reassign the task to yourself.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    return;
                                }
                                pb_Reassign.Value = processed * pb_Reassign.Maximum / selectedActivities.Count;
                                selectedActivity.Organizer = grantor;
                                selectedActivity.Update();
                                processed++;
                            }
                            result = true;
                        }
                        else
                        {
                            // findSelected returns an empty list when the current view is not the
                            // task search or no row is selected, and either case ends here and
                            // closes the form.
                            MessageBox.Show("No Tasks found", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            Close();
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception inside the loop leaves the activities updated so far changed
                    // and result false, so the form stays open after the message.
                    MessageBox.Show("The reassignment process has halted due to some exception \n" + ex.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            catch (Exception ex2)
            {
                MessageBox.Show("The reassignment process has halted due to some exception \n" + ex2.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            pb_Reassign.Visible = false;
            lblProcessing.Visible = false;
            // Only a finished run closes the form; after an error the user can pick other users
            // and try again.
            if (result)
            {
                Close();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActFlexGrid FindGrid(Control parent)
        {
            // Matches on the full type name string rather than a type test, so only that exact
            // type counts and a subclass is not returned.
            if (parent.GetType().ToString() == "Act.Shared.Windows.Forms.ActFlexGrid")
            {
                return (ActFlexGrid)parent;
            }
            // Depth-first: each child's subtree is searched fully before the next sibling, and the
            // first grid found is returned.
            foreach (Control control in parent.Controls)
            {
                ActFlexGrid actFlexGrid = FindGrid(control);
                if (actFlexGrid != null)
                {
                    return actFlexGrid;
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Activity> findSelected()
        {
            List<Activity> list = new List<Activity>();
            // Rows are read only in the view with this name; any other view yields an empty list
            // with no message.
            if (_actApp.CurrentViewName.Equals("actTask_Search"))
            {
                ActFlexGrid actFlexGrid = FindGrid(_actApp);
                if (actFlexGrid != null)
                {
                    // Each selected row's DataSource is cast to Activity, so a row bound to
                    // another type throws InvalidCastException, which the Reassign handler
                    // catches.
                    foreach (Row row in actFlexGrid.Rows.Selected)
                    {
                        list.Add((Activity)row.DataSource);
                    }
                }
                else
                {
                    MessageBox.Show("Please Search grid is required on this view", "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cmbUsers1_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cmbUsers2_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new re_Assign_TaskList.AboutForm().ShowDialog();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose, not on the finalizer
            // path.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires the Click, SelectedIndexChanged and Load handlers; the
        /// progress bar and processing label start hidden until a reassignment begins.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(toUserform));
            label1 = new Label();
            cmbUsers1 = new ComboBox();
            btnClose = new Button();
            btnReassign = new Button();
            cmbUsers2 = new ComboBox();
            label2 = new Label();
            pb_Reassign = new ProgressBar();
            lblProcessing = new Label();
            menuStrip1 = new MenuStrip();
            aboutToolStripMenuItem = new ToolStripMenuItem();
            aboutToolStripMenuItem1 = new ToolStripMenuItem();
            menuStrip1.SuspendLayout();
            SuspendLayout();
            label1.AutoSize = true;
            label1.Location = new Point(17, 41);
            label1.Name = StringResources.kr(1290);
            label1.Size = new Size(36, 13);
            label1.TabIndex = 0;
            label1.Text = "Reassign";
            cmbUsers1.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbUsers1.FormattingEnabled = true;
            cmbUsers1.Location = new Point(54, 38);
            cmbUsers1.Name = "cmbUsers1";
            cmbUsers1.Size = new Size(226, 21);
            cmbUsers1.TabIndex = 1;
            cmbUsers1.SelectedIndexChanged += cmbUsers1_SelectedIndexChanged;
            btnClose.Location = new Point(205, 135);
            btnClose.Name = StringResources.kr(1350);
            btnClose.Size = new Size(75, 23);
            btnClose.TabIndex = 2;
            btnClose.Text = "&Close";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += btnClose_Click;
            btnReassign.Location = new Point(123, 135);
            btnReassign.Name = "btnReassign";
            btnReassign.Size = new Size(75, 23);
            btnReassign.TabIndex = 3;
            btnReassign.Text = "&Reassign";
            btnReassign.UseVisualStyleBackColor = true;
            btnReassign.Click += btnReassign_Click;
            cmbUsers2.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbUsers2.FormattingEnabled = true;
            cmbUsers2.Location = new Point(54, 65);
            cmbUsers2.Name = "cmbUsers2";
            cmbUsers2.Size = new Size(226, 21);
            cmbUsers2.TabIndex = 4;
            cmbUsers2.SelectedIndexChanged += cmbUsers2_SelectedIndexChanged;
            label2.AutoSize = true;
            label2.Location = new Point(25, 68);
            label2.Name = StringResources.kr(1448);
            label2.Size = new Size(23, 13);
            label2.TabIndex = 5;
            label2.Text = "Assign to";
            pb_Reassign.Location = new Point(54, 117);
            pb_Reassign.Name = "pb_Reassign";
            pb_Reassign.Size = new Size(225, 12);
            pb_Reassign.TabIndex = 6;
            pb_Reassign.Visible = false;
            lblProcessing.AutoSize = true;
            lblProcessing.Location = new Point(51, 93);
            lblProcessing.Name = StringResources.kr(1502);
            lblProcessing.Size = new Size(54, 13);
            lblProcessing.TabIndex = 7;
            lblProcessing.Text = "Processing";
            lblProcessing.Visible = false;
            menuStrip1.Items.AddRange(new ToolStripItem[]
            {
                aboutToolStripMenuItem
            });
            menuStrip1.Location = new Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Size = new Size(314, 24);
            menuStrip1.TabIndex = 8;
            menuStrip1.Text = "menuStrip1";
            aboutToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
            {
                aboutToolStripMenuItem1
            });
            aboutToolStripMenuItem.Name = StringResources.kr(1570);
            aboutToolStripMenuItem.Size = new Size(52, 20);
            aboutToolStripMenuItem.Text = "&Help";
            aboutToolStripMenuItem1.Name = "aboutToolStripMenuItem1";
            aboutToolStripMenuItem1.Size = new Size(209, 22);
            aboutToolStripMenuItem1.Text = "&About";
            aboutToolStripMenuItem1.Click += aboutToolStripMenuItem_Click;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(314, 173);
            Controls.Add(lblProcessing);
            Controls.Add(pb_Reassign);
            Controls.Add(label2);
            Controls.Add(cmbUsers2);
            Controls.Add(btnReassign);
            Controls.Add(btnClose);
            Controls.Add(cmbUsers1);
            Controls.Add(label1);
            Controls.Add(menuStrip1);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
            MainMenuStrip = menuStrip1;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(0, 182);
            Name = "toUserform";
            StartPosition = FormStartPosition.CenterParent;
            Text = StringResources.kr(1820);
            Load += toUserform_Load;
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
