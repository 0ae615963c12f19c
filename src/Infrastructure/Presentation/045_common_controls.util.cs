/*
 * UI helper contracts: running a command with an exception callback and an in-progress flag,
 * message boxes for questions, information and errors, and a file dialog whose chosen name is read
 * back through FileName.
 */
using System;
using System.Windows.Forms;

namespace Infrastructure.Presentation
{
    public interface ICommandExecutor
    {
        bool IsInProgress { get; }

        void Execute(Func<Action> action, Action<Exception> onException);
    }

    public interface IMessageBoxCreator
    {
        bool AskUser(string message);
        bool AskUser(string message, string caption);

        /// <summary>
        /// The nullable result gives a third outcome besides yes and no.
        /// </summary>
        bool? AskUserWithCancellation(string question);
        bool? AskUserWithCancellation(string message, string caption);
        bool? AskUserWithCancellationAdv(string message, string agreeText, string disagreeText);

        void ShowInfo(string message);
        void ShowInfo(string message, string caption);

        void ShowError(string message);
        void ShowError(string message, string caption);
    }

    public interface IFileDialog
    {
        bool ShowDialog();
        string Title { get; set; }
        string Filter { get;  set; }
        string FileName { get; }
    }
}
