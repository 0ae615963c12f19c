/*
 * Runs a device operation behind a modal progress view and reports its outcome in a message box.
 * Execute sets the message, hands the work to the command executor and then shows the view. The
 * work returns a UI action that closes the view and shows either the success text or the device
 * error text. Other exceptions go to OnUnhandledException instead.
 */
using System;
using Device.Driver;
using Infrastructure.Presentation;
using LinqBridge;
using DorsaRia.FiscalStorage.Protocol;
using Action = System.Action;

namespace UpdateKL.Presentation.OperationWithProgress
{
    public class OperationWithProgressPresenter
    {
        private readonly IMessageBoxCreator msgCreator;
        private readonly ICommandExecutor commandExecutor;
        private readonly IOperationWithProgressView view;

        public OperationWithProgressPresenter(IMessageBoxCreator msgCreator, ICommandExecutor commandExecutor, IOperationWithProgressView view)
        {
            this.msgCreator = msgCreator;
            this.commandExecutor = commandExecutor;
            this.view = view;
        }

        public void Execute(Action action, string screenMessage, string operationSuccessText)
        {
            view.SetMessage(screenMessage);
            // InitEklz runs the action and returns the follow-up action, while any exception other
            // than a device error escapes it to the second callback.
            commandExecutor.Execute(() => InitEklz(action, operationSuccessText),
                OnUnhandledException);
            view.ShowModalView();
        }

        private void OnUnhandledException(Exception exc)
        {
            view.CloseView();
            msgCreator.ShowError(string.Format("Неожиданная ошибка:{0}{1}.{0}Смотрите лог для деталей.", Environment.NewLine, exc.Message));
        }

        private Action InitEklz(Action action, string operationSuccessText)
        {
            try
            {
                action();

                return () =>
                {
                    view.CloseView();
                    msgCreator.ShowInfo(operationSuccessText);
                };
            }
            catch (FSErrorException exc)
            {
                // Device errors are caught here, so only their own message is shown, without the
                // unexpected-error wording.
                return () =>
                {
                    view.CloseView();
                    msgCreator.ShowError(exc.Message);
                };
            }
        }
    }
}
