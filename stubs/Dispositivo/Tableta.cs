// Stand-in for the Android tablet and the Xamarin.Forms renderer, which don't run here: a console
// program that starts the real verificador.App as MainActivity does, runs its UI thread, prints
// the screen each time it changes and takes the scanner's lines and the touches from standard
// input. A line is typed into the focused entry and Enter pressed, as the barcode scanner does;
// (TEXT) presses the button with that text, or the open alert's button; (<) is the back key.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Dispositivo
{
    public class Tableta : IPlatformServices, ISystemResourcesProvider, IUserDialogs
    {
        static void Main()
        {
            var tableta = new Tableta();
            string linea;
            while ((linea = Console.ReadLine()) != null)
            {
                tableta.Escribir(linea);
            }
            tableta.Esperar();
        }

        readonly BlockingCollection<Action> cola = new BlockingCollection<Action>();
        readonly Dictionary<Page, Entry> foco = new Dictionary<Page, Entry>();
        readonly HashSet<Entry> entradas = new HashSet<Entry>();
        readonly Thread hiloUI;
        int pendientes;
        string cargando;
        AlertArguments alerta;
        Exception falla;
        verificador.App app;

        /// <summary>What the screen shows now, as it was last printed.</summary>
        public string Pantalla { get; private set; }

        public Tableta()
        {
            hiloUI = new Thread(Ciclo) { IsBackground = true };
            hiloUI.Start();
            // In place of Forms.Init and UserDialogs.Init(this) in MainActivity.
            Device.PlatformServices = this;
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(this);
            UserDialogs.Instance = this;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (pagina, argumentos) => alerta = argumentos);
            BeginInvokeOnMainThread(() => app = new verificador.App());
            Esperar();
        }

        void Ciclo()
        {
            SynchronizationContext.SetSynchronizationContext(new ContextoUI(this));
            foreach (var accion in cola.GetConsumingEnumerable())
            {
                try
                {
                    accion();
                    Dibujar();
                }
                catch (Exception ex)
                {
                    falla = ex;
                }
                Interlocked.Decrement(ref pendientes);
            }
        }

        /// <summary>
        /// Waits until the UI thread and its timers are idle and no loading box is open; an
        /// exception that the app left unhandled ends it, as it does on the device.
        /// </summary>
        public void Esperar()
        {
            var limite = DateTime.Now.AddSeconds(30);
            while (Volatile.Read(ref pendientes) > 0 || cargando != null)
            {
                if (falla != null) break;
                if (DateTime.Now > limite) throw new TimeoutException("La tableta sigue ocupada.");
                Thread.Sleep(10);
            }
            if (falla != null) throw new InvalidOperationException("La app se cerró por un error.", falla);
        }

        public void Escribir(string linea)
        {
            Esperar();
            BeginInvokeOnMainThread(() =>
            {
                var pagina = ((NavigationPage)app.MainPage).CurrentPage;
                if (alerta != null)
                {
                    // The alert is modal: only its own button answers.
                    if (linea == "(" + alerta.Cancel + ")")
                    {
                        var abierta = alerta;
                        alerta = null;
                        abierta.SetResult(false);
                    }
                }
                else if (linea == "(<)")
                {
                    pagina.Navigation.PopAsync();
                }
                else if (linea.StartsWith("(") && linea.EndsWith(")"))
                {
                    var boton = EnOrden(pagina).OfType<Button>().FirstOrDefault(b => "(" + b.Text + ")" == linea);
                    ((IButtonController)boton)?.SendClicked();
                }
                else if (foco.TryGetValue(pagina, out var entrada) && entrada.IsEnabled)
                {
                    entrada.Text += linea;
                    entrada.SendCompleted();
                }
            });
            Esperar();
        }

        void Dibujar()
        {
            if (!(app?.MainPage is NavigationPage navegacion)) return;
            var pagina = navegacion.CurrentPage;
            pagina.IsPlatformEnabled = true;
            var texto = new StringBuilder("== " + pagina.GetType().Name + "\n");
            foreach (var elemento in EnOrden(pagina))
            {
                var inactivo = elemento is VisualElement vista && !vista.IsEnabled ? " inactivo" : "";
                switch (elemento)
                {
                    case Label etiqueta:
                        texto.AppendLine($"Etiqueta \"{etiqueta.Text}\" {NombreColor(etiqueta.TextColor)}");
                        break;
                    case Entry entrada:
                        if (entradas.Add(entrada))
                        {
                            entrada.FocusChangeRequested += (s, e) => { foco[pagina] = entrada; e.Result = true; };
                        }
                        texto.AppendLine(string.IsNullOrEmpty(entrada.Text) ? $"Entrada ({entrada.Placeholder}){inactivo}" : $"Entrada \"{entrada.Text}\"{inactivo}");
                        break;
                    case Button boton:
                        texto.AppendLine($"Botón ({boton.Text}){inactivo}");
                        break;
                }
            }
            if (cargando != null) texto.AppendLine("Cargando: " + cargando);
            if (alerta != null) texto.AppendLine($"Alerta \"{alerta.Title}\": {alerta.Message} ({alerta.Cancel})");
            if (texto.ToString() != Pantalla)
            {
                Pantalla = texto.ToString();
                Console.WriteLine(Pantalla);
            }
        }

        /// <summary>The page's views in the order that they stand on the screen.</summary>
        static IEnumerable<Element> EnOrden(Element elemento) =>
            elemento.LogicalChildren.SelectMany(hijo => new[] { hijo }.Concat(EnOrden(hijo)));

        static string NombreColor(Color color) =>
            typeof(Color).GetFields(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(campo => campo.FieldType == typeof(Color) && (Color)campo.GetValue(null) == color)?.Name ?? color.ToHex();

        public void ShowLoading(string title) => cargando = title;

        public void HideLoading() => cargando = null;

        public bool IsInvokeRequired => Thread.CurrentThread != hiloUI;

        public void BeginInvokeOnMainThread(Action action)
        {
            Interlocked.Increment(ref pendientes);
            cola.Add(action);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Interlocked.Increment(ref pendientes);
            Task.Delay(interval).ContinueWith(t => BeginInvokeOnMainThread(() =>
            {
                if (callback()) StartTimer(interval, callback);
                Interlocked.Decrement(ref pendientes);
            }));
        }

        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        /// <summary>
        /// Every named size is 14 here, whatever the size or element, whereas the Android platform
        /// gives a different size for Micro, Small, Medium, Large and the rest.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

        /// <summary>
        /// Any color name gives Color.Default here, whereas Android looks the name up among the
        /// device's color resources.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// Every view measures 100 by 20 here, whatever its text and the constraints, whereas
        /// Android measures the native view, so sizes and layout are not those of the tablet.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// The theme is always Light here, whereas Android follows the system's dark mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        /// <summary>
        /// A ticker, which Xamarin.Forms uses for animations, throws here, so any animation fails
        /// where on Android it runs.
        /// </summary>
        public Ticker CreateTicker() => throw new NotSupportedException();

        public string GetHash(string input) => throw new NotSupportedException();

        public string GetMD5Hash(string input) => throw new NotSupportedException();

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        /// <summary>
        /// Opening a link throws here, whereas Android starts an activity for the URI.
        /// </summary>
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();

        public void QuitApplication() => throw new NotSupportedException();

        /// <summary>Lets the pages' awaits resume on the UI thread, as they do on the device.</summary>
        class ContextoUI : SynchronizationContext
        {
            readonly Tableta tableta;

            public ContextoUI(Tableta tableta) => this.tableta = tableta;

            public override void Post(SendOrPostCallback d, object state) => tableta.BeginInvokeOnMainThread(() => d(state));
        }
    }
}
