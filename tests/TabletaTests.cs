/*
 * Drives the app through Tableta as a person would. Escribir is given either typed text or a
 * control's label in parentheses, such as (ok) or (Probar IP), and Pantalla is read back as text
 * lines such as Etiqueta, Entrada, Botón and Alerta. Saved preferences are shared by every test,
 * so each test starts from the live server's address unless it saves another one. The tests cover
 * known and unknown codes, a dropped connection, the Configuracion keypad, and Probar IP with a
 * server, without one, and with a reply that has no message.
 */
using System.Net;
using System.Text;
using System.Threading;
using Dispositivo;
using Xamarin.Essentials;
using Xunit;

namespace verificador.Tests
{
    /// <summary>The jobs as a person does them, through App as the device stand-in starts it.</summary>
    [Collection("Servidor")]
    public class TabletaTests
    {
        /// <summary>
        /// This is the prompt line without its colour, so a test appends the colour it expects.
        /// </summary>
        const string Indicacion = "Etiqueta \"Escanea el código de barras del producto.\" ";
        readonly Servidor servidor;

        public TabletaTests(Servidor servidor)
        {
            this.servidor = servidor;
            // xUnit builds a new instance for each test, so this resets DIRECCIONIP every time.
            // Without it, an address saved by an earlier test would still be used, because
            // preferences persist in a file.
            Preferences.Set("DIRECCIONIP", servidor.Direccion);
        }

        [Fact]
        public void CodigoConocido_MuestraDescripcionYPrecioEnAzulYLimpiaLaEntrada()
        {
            var tableta = new Tableta();

            tableta.Escribir("7501055300075");
            Assert.Contains("Etiqueta \"REFRESCO COLA 600 ML\" Blue\nEtiqueta \"$12.50\" Blue\n", tableta.Pantalla);
            Assert.Contains("Entrada (Escanea código de barras)", tableta.Pantalla);

            // Of several articles under one code, the last one is shown.
            tableta.Escribir("7501008042953");
            // The screen is kept so the next step can prove that pressing Enter on an empty entry
            // leaves it exactly the same.
            var resultado = tableta.Pantalla;
            Assert.Contains("Etiqueta \"QUESO PANELA LIGHT\" Blue\nEtiqueta \"$139.90\" Blue\n", resultado);

            // Enter on an empty entry changes nothing.
            tableta.Escribir("");
            Assert.Equal(resultado, tableta.Pantalla);
        }

        [Fact]
        public void CodigoDesconocidoOSinServidor_LoDiceEnRojoYDiezSegundosDespuesLaIndicacion()
        {
            var tableta = new Tableta();

            tableta.Escribir("0000000000000");
            // An unknown code turns the description label red and leaves the price label blank.
            Assert.Contains("Etiqueta \"CODIGO NO ENCONTRADO\" Red\nEtiqueta \"\" Blue\n", tableta.Pantalla);

            // With no server to answer, the failure is shown, not an unknown code.
            Preferences.Set("DIRECCIONIP", Servidor.DireccionCerrada());
            tableta.Escribir("7501055300075");
            Assert.EndsWith("Etiqueta \"No se pudo realizar la conexión con el servidor.\" Red\nEtiqueta \"\" Blue\nBotón ()\nEntrada (Escanea código de barras)\n", tableta.Pantalla);

            // The sleep runs half a second past the ten seconds in the test name. After the wait,
            // the prompt returns still red, the colour of the previous message.
            Thread.Sleep(10500);
            tableta.Esperar();
            Assert.Contains(Indicacion + "Red\nEtiqueta \"\" Blue\n", tableta.Pantalla);
        }

        [Fact]
        public void Configuracion_ElTecladoEscribeDelBorraElUltimoYCLimpia()
        {
            var tableta = new Tableta();

            tableta.Escribir("(...)");
            tableta.Escribir("(C)");
            tableta.Escribir("(Del)");
            Assert.Contains("== Configuracion\n", tableta.Pantalla);
            Assert.Contains("Entrada (Dirección IP)", tableta.Pantalla);

            // The keys build "12.#", and (Del) then removes only the last character, leaving
            // "12.".
            foreach (var tecla in new[] { "(1)", "(2)", "(.)", "(#)", "(Del)" })
            {
                tableta.Escribir(tecla);
            }
            Assert.Contains("Entrada \"12.\"\n", tableta.Pantalla);

            tableta.Escribir("(C)");
            Assert.Contains("Entrada (Dirección IP)", tableta.Pantalla);
        }

        [Fact]
        public void ProbarIP_ConElServidor_MuestraSuMensajeBloqueaYGuardaLaDireccion()
        {
            Preferences.Set("DIRECCIONIP", Servidor.DireccionCerrada());
            var tableta = new Tableta();

            ProbarIP(tableta, servidor.Direccion);
            Assert.Contains("Alerta \"Mensaje\": Servidor de inventario en línea: 5 artículos. (ok)", tableta.Pantalla);
            tableta.Escribir("(ok)");
            // After a successful test, both the entry and the button are expected to become
            // inactive.
            Assert.Contains($"Entrada \"{servidor.Direccion}\" inactivo\n", tableta.Pantalla);
            Assert.Contains("Botón (Probar IP) inactivo\n", tableta.Pantalla);
            Assert.Equal(servidor.Direccion, Preferences.Get("DIRECCIONIP", ""));

            // Back on the lookup page, the next scan goes to the saved address.
            tableta.Escribir("(<)");
            // This scan is expected to use the address saved by Probar IP.
            tableta.Escribir("7501055300075");
            Assert.Contains("Etiqueta \"REFRESCO COLA 600 ML\" Blue", tableta.Pantalla);
        }

        [Fact]
        public void ProbarIP_SinServidor_MuestraElErrorYDejaTodoActivo()
        {
            var direccion = Servidor.DireccionCerrada();
            var tableta = new Tableta();

            ProbarIP(tableta, direccion);
            Assert.Contains("Alerta \"Mensaje\": Error: ", tableta.Pantalla);
            tableta.Escribir("(ok)");
            Assert.Contains($"Entrada \"{direccion}\"\n", tableta.Pantalla);
            Assert.Contains("Botón (Probar IP)\n", tableta.Pantalla);
            // The address is expected to be saved even though the test failed, while the controls
            // stay active.
            Assert.Equal(direccion, Preferences.Get("DIRECCIONIP", ""));
        }

        [Fact]
        public void ProbarIP_UnaRespuestaSinMensaje_AvisaQueNoSePudoConectar()
        {
            var direccion = Servidor.DireccionCerrada();
            // On a free port, this answers the first request with an empty JSON object. That reply
            // is a valid response but carries no mensaje.
            using var escucha = new HttpListener();
            escucha.Prefixes.Add($"http://{direccion}/");
            escucha.Start();
            escucha.GetContextAsync().ContinueWith(pedido =>
            {
                pedido.Result.Response.OutputStream.Write(Encoding.UTF8.GetBytes("{}"));
                pedido.Result.Response.Close();
            });
            var tableta = new Tableta();

            ProbarIP(tableta, direccion);
            Assert.Contains("Alerta \"Error\": No se pudo realizar la conexión con el servidor. (ok)", tableta.Pantalla);
            // The loading text must be gone once the error alert is shown.
            Assert.DoesNotContain("Cargando", tableta.Pantalla);
        }

        /// <summary>Opens Configuracion, types the address with # for : and presses Probar IP.</summary>
        static void ProbarIP(Tableta tableta, string direccion)
        {
            tableta.Escribir("(...)");
            tableta.Escribir("(C)");
            tableta.Escribir(direccion.Replace(":", "#"));
            tableta.Escribir("(Probar IP)");
        }
    }
}
