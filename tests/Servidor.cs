using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using Xunit;

// The tests share the saved preferences and Xamarin.Forms' Device, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace verificador.Tests
{
    /// <summary>The inventory stand-in, started once on a free loopback port.</summary>
    public class Servidor : IDisposable
    {
        readonly WebApplication app = ServidorInventario.Program.Crear(new[] { "--urls", "http://127.0.0.1:0" });

        public string Direccion { get; }

        public Servidor()
        {
            app.StartAsync().Wait();
            Direccion = new Uri(app.Urls.First()).Authority;
        }

        public void Dispose() => app.StopAsync().Wait();

        /// <summary>An address on this machine where nothing listens.</summary>
        public static string DireccionCerrada()
        {
            var escucha = new TcpListener(IPAddress.Loopback, 0);
            escucha.Start();
            var puerto = ((IPEndPoint)escucha.LocalEndpoint).Port;
            escucha.Stop();
            return "127.0.0.1:" + puerto;
        }
    }

    [CollectionDefinition("Servidor")]
    public class ColeccionServidor : ICollectionFixture<Servidor>
    {
    }
}
