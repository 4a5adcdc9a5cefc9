/*
 * Carries one message text: the server's status answer or a local error text.
 */
namespace verificador.Modelo
{
    public class clsResultadoAPI
    {
        public string mensaje { get; set; }
    }
}
