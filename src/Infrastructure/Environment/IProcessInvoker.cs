namespace Infrastructure.Environment
{
    public interface IProcessInvoker
    {
        /// <summary>
        /// The arguments are passed as one string, not as a list.
        /// </summary>
        void Start(string name, string arguments);
    }
}
