/*
 * Wizard contracts: each step supplies a header, a UserControl view and a CanClose check. Through
 * IWizardContext a step sets button text and click actions, disables buttons, closes the wizard
 * and casts events. IWizardView receives the header, content and each button's visibility, text
 * and enabled state, and is given its IWizardPresenter through SetPresenter.
 */
using System;
using System.Windows.Forms;

namespace Infrastructure.Presentation.SimpleWizard
{
    public interface ISupportTransiotionOn<T>
    {
        void TransitionOn(T e, IWizardContext wizardContext);
    }

    public interface IWizardPresenter
    {
        /// <summary>
        /// Cancel on the passed data is settable, so the presenter can write a cancel decision
        /// back.
        /// </summary>
        void OnClosing(IViewClosingEventData eventData);

        void OnBack();
        void OnForward();
        void OnCancel();
    }

    public interface IWizardStep
    {
        string Header { get; }
        UserControl View { get; }
        bool CanClose();
    }

    public interface IWizardContext
    {
        void EnableCancelButton(string text, Action onClick);
        void EnableForwardButton(string text, Action onClick);
        void EnableBackButton(string text, Action onClick);


        void DisableCancelButton();
        void DisableForwardButton();
        void DisableBackButton();

        void Close();

        void CastEvent<T>() where T : new();
        void CastEvent<T>(T e);
    }

    public interface IWizardView : IView
    {
        void SetStepHeader(string name);
        void SetContent(UserControl content);

        void SetCancelVisibilityTo(bool value);
        void SetCancelTextAndAction(string text);
        void SetCancelEnablinessTo(bool value);

        void SetBackVisibilityTo(bool value);
        void SetBackTextAndAction(string text);
        void SetBackEnablinessTo(bool value);

        void SetForwardVisibilityTo(bool value);
        void SetForwardTextAndAction(string text);
        void SetForwardEnablinessTo(bool value);

        void SetPresenter(IWizardPresenter presenter);
    }
}
