using System.Drawing;
using System.Windows.Forms;

namespace UpdateKL.Presentation.OperationWithProgress
{
    /// <summary>
    /// The message over a running marquee bar; the user cannot close it while the operation runs.
    /// </summary>
    public class OperationWithProgressView : Form, IOperationWithProgressView
    {
        private readonly Label message = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };

        public OperationWithProgressView()
        {
            Text = "UpdateKL";
            ClientSize = new Size(400, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // With no control box the window has no close button; CloseView is the way to close
            // it.
            ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            // The label is added before the bottom-docked bar, so the bar is laid out first and
            // the label fills the rest.
            Controls.Add(message);
            Controls.Add(new ProgressBar { Dock = DockStyle.Bottom, Style = ProgressBarStyle.Marquee });
        }

        public void SetMessage(string text)
        {
            message.Text = text;
        }

        public void ShowView()
        {
            Show();
        }

        public void ShowModalView()
        {
            // Blocks the caller until the form closes.
            ShowDialog();
        }

        public void CloseView()
        {
            Close();
        }
    }
}
