/*
 * Holds one inventory item as read from the price lookup's JSON answer: code, description, line,
 * stock and price.
 */
namespace verificador.Modelo
{
    public class clsInventario
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public string Linea { get; set; }
        public double Existencia { get; set; }
        public decimal Precio { get; set; }
    }
}
