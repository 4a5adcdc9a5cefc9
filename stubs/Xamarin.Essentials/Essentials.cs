// Stand-in for the device side of Xamarin.Essentials, whose netstandard assembly throws off the
// device: only the members that the pages and clsServicio call. Preferences are kept in a plain
// file beside the program, one key=value a line, so that a saved address lasts from one run to
// the next as it does on the device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly string Archivo = Path.Combine(AppContext.BaseDirectory, "preferencias.txt");

        static Dictionary<string, string> Leer() =>
            File.Exists(Archivo)
                ? File.ReadAllLines(Archivo).Select(l => l.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1])
                : new Dictionary<string, string>();

        public static string Get(string key, string defaultValue) =>
            Leer().TryGetValue(key, out var valor) ? valor : defaultValue;

        public static void Set(string key, string value)
        {
            var valores = Leer();
            valores[key] = value;
            File.WriteAllLines(Archivo, valores.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class DeviceDisplay
    {
        public static bool KeepScreenOn { get; set; }
    }
}
