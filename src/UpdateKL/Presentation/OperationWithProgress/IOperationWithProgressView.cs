using Infrastructure.Presentation;

namespace UpdateKL.Presentation.OperationWithProgress
{
    public interface IOperationWithProgressView : IView
    {
        /// <summary>
        /// Replaces the text shown to the user while the operation runs.
        /// </summary>
        void SetMessage(string message);
    }
}
