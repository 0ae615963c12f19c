using System;
using System.Windows.Forms;
using Device;
using DorsaRia.Settings;
using Infrastructure.AppController;
using Infrastructure.EventAggregator;
using Infrastructure.IoC;
using Infrastructure.IoC.Impl;
using UpdateKL.Presentation.OperationWithProgress;

namespace UpdateKL
{
    public class UpdateKLRegistry : Registry
    {
        public UpdateKLRegistry()
        {
            Scan(x =>
            {
                x.TheCallingAssembly();
                x.WithDefaultConventions();
            });
            ForSingletonOf<IEventPublisher>().Use<EventPublisher>();
            For<IApplicationController>().Use<ApplicationController>();
            For<IDependencyResolver>().Use<DependencyResolver>();
            RegisterInterceptor(new EventAggregatorInterceptor());
        }
    }

    /// <summary>
    /// UpdateKL PORT [BAUDRATE]: runs the fiscal-storage unit's update on the port.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// WinForms dialogs need a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            var settings = new SerialPortSettings();
            // Without arguments the port and rate keep the values SerialPortSettings starts with.
            if (args.Length > 0)
                settings.PortName = args[0];
            if (args.Length > 1)
                settings.BaudRate2 = int.Parse(args[1]);

            var container = new Container();
            container.AddRegistry<UpdateKLRegistry>();
            var presenter = container.GetInstance<OperationWithProgressPresenter>();
            // Created just before the try, so the finally disposes it whether the update succeeds
            // or throws.
            var driver = settings.CreateDriver();
            try
            {
                presenter.Execute(() => driver.SendUpdateEFNB1Command(), "Идёт обновление ФН, не выключайте питание...", "Обновление ФН успешно завершено");
            }
            finally
            {
                ((IDisposable) driver).Dispose();
            }
        }
    }
}
