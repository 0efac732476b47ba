using System.Windows;
using BraviVio;

namespace EMailIDFarmerNS
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        internal Preferences Preferences { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Loaded first: StatefulWindow reads it once, when that class is first used.
            this.Preferences = Preferences.Load();

            MainWindow mainWindow = new MainWindow();
            ProgressWindowProxy proxy = new ProgressWindowProxy(mainWindow);
            OutputLogger logger = new OutputLogger();
            Exporter exporter = new Exporter(proxy, proxy, logger);
            proxy.Cancelable = exporter;
            mainWindow.Exporter = exporter;
            mainWindow.Logger = logger;
            // Shows the window and runs its dispatcher loop until the application shuts down.
            proxy.ShowProgressWindow();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            this.Preferences.Save();
            MAPIInit.Uninitialize();
            base.OnExit(e);
        }
    }
}
