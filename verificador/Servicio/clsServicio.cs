/*
 * Queries an HTTP inventory service and parses its JSON answers with Newtonsoft.Json. DamePrecio
 * looks up items by code at the address saved in preferences. EstadoIP checks the status endpoint
 * at an address the caller passes in. Both share one static HttpClient. DamePrecio lets request
 * failures and timeouts reach the caller, while EstadoIP turns any failure into a message.
 */
using System;
using System.Net.Http.Headers;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Acr.UserDialogs;
using System.Net.Http;
using Xamarin.Essentials;
using System.Xml.Serialization;
using Newtonsoft.Json;
using verificador.Modelo;

namespace verificador.Servicio
{
    public class clsServicio
    {
        /// <summary>
        /// Shared by all instances, so repeated lookups reuse one client and its connections.
        /// </summary>
        static HttpClient cliente = new HttpClient();
        public clsServicio()
        {

        }

        /// <summary>
        /// Returns an empty list, never null, when the answer can't be read, so callers can check
        /// Count without a null test. A failed request throws, so callers can report it.
        /// </summary>
        public async System.Threading.Tasks.Task<List<clsInventario>> DamePrecio(string Codigo)
        {
            List<clsInventario> Lista = new List<clsInventario>();

            // Host and port come from the DIRECCIONIP preference, with a built-in default when
            // none is saved.
            var Direccion = Preferences.Get("DIRECCIONIP", "192.168.3.123:81");
            var Modo = Preferences.Get("MODO", "");

            // Escaping keeps reserved characters in a code from breaking the query string, so
            // "A&B" is sent as "A%26B".
            var url = "http://" + Direccion+ "/api/inventario/DamePrecio?Codigo="+Uri.EscapeDataString(Codigo);
            try
            {
                var respuesta = await cliente.GetStringAsync(url);
                // If the body is the JSON literal null, ToList throws, and the filter below leaves
                // Lista empty.
                Lista = JsonConvert.DeserializeObject<IEnumerable<clsInventario>>(respuesta).ToList();

            }
            catch (Exception ex) when (!(ex is HttpRequestException || ex is System.Threading.Tasks.TaskCanceledException))
            {
            }


            return Lista;
        }

        public async System.Threading.Tasks.Task<clsResultadoAPI> EstadoIP(string IP)
        {
            clsResultadoAPI mensaje = new clsResultadoAPI();

            // IP is inserted as given, so it may carry a port, as in host:81.
            var url = "http://" + IP + "/api/inventario";
            url = url + "/EstadoIP";

            try
            {
                var respuesta = await cliente.GetStringAsync(url);
                mensaje = JsonConvert.DeserializeObject<clsResultadoAPI>(respuesta);
            }
            catch (Exception ex)
            {
                // Failures of any kind, timeouts and bad JSON included, end up here as text
                // starting with "Error:".
                mensaje.mensaje = "Error: " + ex.Message;
            }


            return mensaje;
        }
    }
}
