using System;
using System.Drawing;
using System.Windows.Forms;
using FensaTec;
using SolraVia.Model;

namespace SolraVia
{
    /// <summary>
    /// Cửa sổ chính: danh sách số serial các token đang cắm vào máy
    /// </summary>
    public class frmBegin : Form
    {
        DataGridView dgvToken;
        WaitFormFunc waitForm = new WaitFormFunc();

        public frmBegin()
        {
            this.Text = "Danh sách token";
            this.ClientSize = new Size(420, 260);
            this.StartPosition = FormStartPosition.CenterScreen;
            // Named so that tests can find the grid through Controls["dgvToken"].
            dgvToken = new DataGridView
            {
                Name = "dgvToken",
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            TextAndImageColumn colSerial = new TextAndImageColumn { HeaderText = "Số serial token" };
            dgvToken.Columns.Add(colSerial);
            colSerial.Image = new Bitmap(16, 16);
            this.Controls.Add(dgvToken);
            // Readers are listed on Shown rather than in the constructor, so the form is already
            // visible behind the wait form. Handlers added after construction run after this one
            // and find the rows filled.
            this.Shown += frmBegin_Shown;
        }

        private void frmBegin_Shown(object sender, EventArgs e)
        {
            waitForm.Show(this);
            // Rows come in library order V2 to V6, and within each library in the order
            // GetAllReader returns them.
            foreach (string serial in new FeitianLibV2().GetAllReader()) dgvToken.Rows.Add(serial);
            foreach (string serial in new FeitianLibV3().GetAllReader()) dgvToken.Rows.Add(serial);
            foreach (string serial in new FeitianLibV4().GetAllReader()) dgvToken.Rows.Add(serial);
            foreach (string serial in new FeitianLibV5().GetAllReader()) dgvToken.Rows.Add(serial);
            foreach (string serial in new FeitianLibV6().GetAllReader()) dgvToken.Rows.Add(serial);
            waitForm.Close(this);
        }
    }
}
