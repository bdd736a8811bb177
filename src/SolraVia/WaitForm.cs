using System.Drawing;
using System.Windows.Forms;

namespace SolraVia
{
    /// <summary>
    /// Cửa sổ "Vui lòng chờ" hiển thị trong khi chương trình xử lý
    /// </summary>
    public class WaitForm : Form
    {
        public WaitForm()
        {
            this.Text = "Thông báo";
            this.ClientSize = new Size(260, 70);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            // Without a control box the user cannot close the dialog, so it closes only through
            // CloseWaitForm.
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Controls.Add(new Label { Text = "Vui lòng chờ trong giây lát...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
        }

        public WaitForm(Form parent) : this()
        {
            this.StartPosition = FormStartPosition.Manual;
            // This centers the form over the parent. With parent.Left 100, parent.Width 800 and
            // Width 280, Left = 100 + 520 / 2 = 360.
            this.Location = new Point(parent.Left + (parent.Width - this.Width) / 2, parent.Top + (parent.Height - this.Height) / 2);
        }

        public void CloseWaitForm()
        {
            this.Close();
        }
    }
}
