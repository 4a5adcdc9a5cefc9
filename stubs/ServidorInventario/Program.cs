// Stand-in for the store's inventory web API, which is another program: it answers the app's two
// calls, DamePrecio and EstadoIP, from the articles in inventario.json beside it.
// Start: dotnet run --project stubs/ServidorInventario -- --urls http://127.0.0.1:5080
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace ServidorInventario
{
    public record Articulo(string Codigo, string Descripcion, string Linea, double Existencia, decimal Precio);

    public class Program
    {
        public static void Main(string[] args) => Crear(args).Run();

        public static WebApplication Crear(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            // The app reads the fields under the names of Modelo/clsInventario and clsResultadoAPI.
            builder.Services.ConfigureHttpJsonOptions(opciones => opciones.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();

            var articulos = JsonSerializer.Deserialize<List<Articulo>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "inventario.json")));

            app.MapGet("/api/inventario/DamePrecio", (string Codigo) => articulos.Where(articulo => articulo.Codigo == Codigo));
            app.MapGet("/api/inventario/EstadoIP", () => new { mensaje = $"Servidor de inventario en línea: {articulos.Count} artículos." });
            return app;
        }
    }
}
