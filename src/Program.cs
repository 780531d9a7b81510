/*
 * Console host that creates the configured log folder, opens a WCF ServiceHost for
 * AXProvidentService, prints its first base address, then blocks the main thread forever.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Threading;
using TELMEVIK.Facade.WS.Timbrado.Properties;

namespace TELMEVIK.Facade.WS.Timbrado
{
    class Program
    {
        static void Main()
        {
            Directory.CreateDirectory(Settings.Default.LogPath);
            ServiceHost Host = new ServiceHost(typeof(AXProvidentService));
            Host.Open();
            Console.WriteLine("AXProvidentService escuchando en " + Host.BaseAddresses[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
