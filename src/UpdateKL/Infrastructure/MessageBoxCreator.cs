using System.Drawing;
using System.Windows.Forms;
using Infrastructure.Presentation;

namespace UpdateKL.Infrastructure
{
    public class MessageBoxCreator : IMessageBoxCreator
    {
        /// <summary>
        /// The caption for every overload that takes none.
        /// </summary>
        private const string Caption = "UpdateKL";

        public bool AskUser(string message)
        {
            return AskUser(message, Caption);
        }

        public bool AskUser(string message, string caption)
        {
            // True only for Yes.
            return MessageBox.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        public bool? AskUserWithCancellation(string question)
        {
            return AskUserWithCancellation(question, Caption);
        }

        public bool? AskUserWithCancellation(string message, string caption)
        {
            // Cancel, which closing the box also returns, becomes null.
            return ToAnswer(MessageBox.Show(message, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question));
        }

        /// <summary>
        /// A small dialog like the message box, with the given texts on its yes and no buttons.
        /// </summary>
        public bool? AskUserWithCancellationAdv(string message, string agreeText, string disagreeText)
        {
            // The fixed border keeps the 420 by 120 client area, which holds the label above the
            // button row.
            using (var form = new Form { Text = Caption, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterScreen, ClientSize = new Size(420, 120) })
            {
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
                // Right-to-left flow puts the first button added at the right end, so from the
                // left they read agree, disagree, Cancel.
                buttons.Controls.Add(new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, AutoSize = true });
                buttons.Controls.Add(new Button { Text = disagreeText, DialogResult = DialogResult.No, AutoSize = true });
                buttons.Controls.Add(new Button { Text = agreeText, DialogResult = DialogResult.Yes, AutoSize = true });
                // The label is added before the bottom-docked panel, so the panel is docked first
                // and the label fills what remains.
                form.Controls.Add(new Label { Text = message, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
                form.Controls.Add(buttons);
                // Each button's DialogResult closes the form with that result; closing the window
                // gives Cancel, and so null.
                return ToAnswer(form.ShowDialog());
            }
        }

        public void ShowInfo(string message)
        {
            ShowInfo(message, Caption);
        }

        public void ShowInfo(string message, string caption)
        {
            MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public void ShowError(string message)
        {
            ShowError(message, Caption);
        }

        public void ShowError(string message, string caption)
        {
            MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private static bool? ToAnswer(DialogResult result)
        {
            // Cancel becomes null; any other result is true only for Yes.
            if (result == DialogResult.Cancel)
                return null;
            return result == DialogResult.Yes;
        }
    }
}
