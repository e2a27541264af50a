using System.ServiceProcess;

namespace Quasalia.Komado.KomadoShepherd
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
			{ 
				new KomadoShepherdService() 
			};
            // Blocks until the service stops; must be launched by the service control manager.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
