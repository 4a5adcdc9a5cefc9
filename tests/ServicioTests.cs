/*
 * Checks clsServicio against the inventory server that the shared Servidor fixture starts, and
 * against a loopback port with nothing listening. Each test saves DIRECCIONIP before building the
 * service. DamePrecio takes only a code, so it reaches whichever address was saved last. EstadoIP
 * is given its address directly.
 */
using System.Net.Http;
using System.Threading.Tasks;
using verificador.Servicio;
using Xamarin.Essentials;
using Xunit;

namespace verificador.Tests
{
    [Collection("Servidor")]
    public class ServicioTests
    {
        readonly Servidor servidor;

        public ServicioTests(Servidor servidor) => this.servidor = servidor;

        [Fact]
        public async Task SinServidor_EstadoIPDaErrorYDamePrecioFalla()
        {
            var direccion = Servidor.DireccionCerrada();
            Preferences.Set("DIRECCIONIP", direccion);
            var servicio = new clsServicio();

            // A failed connection is expected to come back from EstadoIP as a message starting
            // "Error: ". The same failure is expected to escape DamePrecio as an
            // HttpRequestException.
            Assert.StartsWith("Error: ", (await servicio.EstadoIP(direccion)).mensaje);
            await Assert.ThrowsAsync<HttpRequestException>(() => servicio.DamePrecio("7501055300075"));
        }

        [Fact]
        public async Task DamePrecio_TraeElArticuloConTodosSusCamposYNadaDeUnCodigoDesconocido()
        {
            Preferences.Set("DIRECCIONIP", servidor.Direccion);
            var servicio = new clsServicio();

            var articulo = Assert.Single(await servicio.DamePrecio("7501055300075"));
            // The tuple checks all five fields in one assertion. 48d and 12.50m match the double
            // and decimal types of the server's Existencia and Precio.
            Assert.Equal(("7501055300075", "REFRESCO COLA 600 ML", "BEBIDAS", 48d, 12.50m),
                (articulo.Codigo, articulo.Descripcion, articulo.Linea, articulo.Existencia, articulo.Precio));
            Assert.Empty(await servicio.DamePrecio("0000000000000"));
        }

        [Fact]
        public async Task EstadoIP_DevuelveElMensajeDelServidor()
        {
            var resultado = await new clsServicio().EstadoIP(servidor.Direccion);

            // The count comes from the server's loaded article list, so this expects five entries.
            Assert.Equal("Servidor de inventario en línea: 5 artículos.", resultado.mensaje);
        }
    }
}
