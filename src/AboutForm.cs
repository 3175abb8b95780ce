/*
 * A fixed About dialog showing the assembly's name and version; OK or Enter closes it.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace re_Assign_TaskList
{
    public class AboutForm : Form
    {
        private Label lblProduct;
        private Button btnOK;

        public AboutForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            AssemblyName assemblyName = typeof(AboutForm).Assembly.GetName();
            lblProduct = new Label();
            btnOK = new Button();
            SuspendLayout();
            lblProduct.AutoSize = true;
            lblProduct.Location = new Point(12, 15);
            lblProduct.Name = "lblProduct";
            lblProduct.Text = assemblyName.Name + " " + assemblyName.Version;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(117, 45);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.Text = "OK";
            AcceptButton = btnOK;
            ClientSize = new Size(204, 80);
            Controls.Add(lblProduct);
            Controls.Add(btnOK);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AboutForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "About";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
