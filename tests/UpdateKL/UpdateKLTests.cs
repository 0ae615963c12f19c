using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using DorsaRia.FiscalStorage.Protocol;
using Infrastructure.Environment;
using Infrastructure.IoC.Impl;
using Infrastructure.Presentation;
using UpdateKL;
using UpdateKL.Infrastructure.Environment;
using UpdateKL.Presentation.OperationWithProgress;
using Xunit;

namespace Tests.UpdateKL
{
    /// <summary>
    /// Plays the UI thread: what is posted to it runs while the modal view is shown, until it closes.
    /// </summary>
    public class RecordingView : SynchronizationContext, IOperationWithProgressView
    {
        public readonly List<string> Calls = new List<string>();
        private readonly BlockingCollection<Action> posted = new BlockingCollection<Action>();
        private bool closed;
        public event EventHandler Closed { add { } remove { } }
        /// <summary>
        /// Posts are queued instead of run, so callbacks from the work run on the test thread
        /// inside ShowModalView, as they would on a UI thread.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state) { posted.Add(() => d(state)); }
        public void SetMessage(string message) { Calls.Add("message:" + message); }
        public void ShowView() { Calls.Add("show"); }
        public void CloseView() { Calls.Add("close"); closed = true; }

        public void ShowModalView()
        {
            Calls.Add("modal");
            Action next;
            // Stops once CloseView has run, or after 5000 ms with nothing posted, so a presenter
            // that never closes cannot hang the test.
            while (!closed && posted.TryTake(out next, 5000))
                next();
        }
    }

    public class RecordingBoxes : IMessageBoxCreator
    {
        public readonly List<string> Shown = new List<string>();
        public bool AskUser(string message) { return true; }
        public bool AskUser(string message, string caption) { return true; }
        public bool? AskUserWithCancellation(string question) { return true; }
        public bool? AskUserWithCancellation(string message, string caption) { return true; }
        public bool? AskUserWithCancellationAdv(string message, string agreeText, string disagreeText) { return true; }
        public void ShowInfo(string message) { Shown.Add("info:" + message); }
        public void ShowInfo(string message, string caption) { ShowInfo(message); }
        public void ShowError(string message) { Shown.Add("error:" + message); }
        public void ShowError(string message, string caption) { ShowError(message); }
    }

    public class UpdateKLTests
    {
        private static Container CreateContainer()
        {
            var container = new Container();
            container.AddRegistry<UpdateKLRegistry>();
            return container;
        }

        private static string Run(Action action, RecordingView view)
        {
            var container = CreateContainer();
            var boxes = new RecordingBoxes();
            container.Inject<IOperationWithProgressView>(view);
            container.Inject<IMessageBoxCreator>(boxes);

            // The view is the current context for the length of Execute, so posts land in its
            // queue. Clearing it afterwards keeps later code on this thread from posting into a
            // finished view.
            SynchronizationContext.SetSynchronizationContext(view);
            container.GetInstance<OperationWithProgressPresenter>().Execute(action, "Обновление", "Готово");
            SynchronizationContext.SetSynchronizationContext(null);

            // Each run must show exactly one box; none or several fails here.
            return Assert.Single(boxes.Shown);
        }

        [Fact]
        public void UpdateRunsBehindTheProgressView()
        {
            // A log left by an earlier run would make the File.Exists check below meaningless.
            File.Delete("Error.log");
            var view = new RecordingView();
            var uiThread = Thread.CurrentThread;
            var ranElsewhere = false;

            Assert.Equal("info:Готово", Run(() => ranElsewhere = Thread.CurrentThread != uiThread, view));
            Assert.Equal(new[] { "message:Обновление", "modal", "close" }, view.Calls);
            Assert.True(ranElsewhere);

            // A device error is shown by its own message and is not written to the log.
            var unitError = new FSErrorException(0x30, 3, "Ошибка ФН");
            Assert.Equal("error:" + unitError.Message, Run(() => { throw unitError; }, new RecordingView()));
            Assert.False(File.Exists("Error.log"));

            // Any other exception gets the generic prefix and is logged as UTF-16, hence
            // Encoding.Unicode when reading.
            var shown = Run(() => { throw new IOException("порт не отвечает"); }, new RecordingView());
            Assert.StartsWith("error:Неожиданная ошибка", shown);
            Assert.Contains("порт не отвечает", shown);
            Assert.Contains("System.IO.IOException: порт не отвечает", File.ReadAllText("Error.log", Encoding.Unicode));
        }

        [Fact]
        public void ErrorLogEntriesAreSeparated()
        {
            var path = Path.GetFullPath("Error.log");
            ErrorLogger.WriteError(new Exception("первая"));
            ErrorLogger.WriteError(new Exception("вторая"));

            // Entries are appended, each ending in a newline, so the next starts on its own line
            // with the exception's ToString.
            Assert.Contains("первая" + Environment.NewLine + "System.Exception: вторая" + Environment.NewLine, File.ReadAllText(path, Encoding.Unicode));
        }

        [Fact]
        public void ProcessInvokerStartsInTheProgramFolder()
        {
            var output = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pwd.txt");
            File.Delete(output);

            // Assumes /bin/sh exists. The relative pwd.txt lands in the program folder only if the
            // process starts there.
            CreateContainer().GetInstance<IProcessInvoker>().Start("/bin/sh", "-c \"pwd > pwd.txt\"");

            // Start does not wait for the process, so the file is polled for up to 5 seconds.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(output) && new FileInfo(output).Length > 0, 5000));
            // BaseDirectory ends with a slash and pwd prints none.
            Assert.Equal(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'), File.ReadAllText(output).Trim());
        }
    }
}
