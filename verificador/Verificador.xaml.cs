/*
 * Implements a barcode price-check screen that keeps the device awake and keeps the code entry
 * focused so a scanner can type straight into it. When a code is completed, it asks the service
 * for matching inventory items and shows a description and price, or a red error message. Each
 * lookup then clears the entry, refocuses it after half a second, and starts a fresh 10-second
 * timer. When that timer fires, the labels return to the scan prompt.
 */
using System;
using System.Linq;
using System.Threading;
using System.Globalization;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Newtonsoft.Json;

using System.Net.Http;
using Xamarin.Essentials;
using Acr.UserDialogs;

namespace verificador
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Verificador : ContentPage
    {
        /// <summary>
        /// Holds the pending 10-second reset; only one is kept at a time.
        /// </summary>
        private System.Timers.Timer _timer;
        public Verificador()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            DeviceDisplay.KeepScreenOn = true;
            
            // Deferred half a second so the entry can be focused after the page is built.
            Device.StartTimer(TimeSpan.FromSeconds(0.5), OnTimerTick);
        }

        private void txtCodigo_Unfocused(object sender, FocusEventArgs e)
        {
        }
        private void txtCodigo2_Unfocused(object sender, FocusEventArgs e)
        {

        }
        private bool OnTimerTick()
        {

            Device.BeginInvokeOnMainThread(() =>
            {
                btn_Clicked(btn, EventArgs.Empty);
            });

            // Returning false makes Device.StartTimer run this tick once rather than repeat.
            return false;
        }

        private void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed off the UI thread, so label updates are
            // marshalled to the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                lblDescripcion.TextColor = Color.Red;
                lblDescripcion.Text = "Escanea el código de barras del producto.";
                lblPrecio.Text = "";
            });
        }

        private void StopTimer()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }
        }
        private async void txtCodigo_Completed(object sender, EventArgs e)
        {
            

            // An empty entry makes no request and shows no loading dialog.
            if (string.IsNullOrEmpty(txtCodigo.Text)) { return; }
            UserDialogs.Instance.ShowLoading("Buscando.");
            List<Modelo.clsInventario> Lista = new List<Modelo.clsInventario>();
            Servicio.clsServicio Instance = new Servicio.clsServicio();
            string Mensaje = "CODIGO NO ENCONTRADO";
            try
            {
                Lista = await Instance.DamePrecio(txtCodigo.Text);
            }
            catch (Exception)
            {
                // A failed request is reported as such, not as an unknown code.
                Mensaje = "No se pudo realizar la conexión con el servidor.";
            }


            // After a failed request, Lista is still the empty list created above, so the count is
            // 0 and Mensaje is shown.
            int Contador = Lista.Count();
            UserDialogs.Instance.HideLoading();
            if (Contador > 0)
            {
                // Each item overwrites the same labels, so only the last match stays visible.
                foreach(Modelo.clsInventario Articulo in Lista)
                {
                    lblDescripcion.TextColor = Color.Blue;
                    lblDescripcion.Text = Articulo.Descripcion;
                    lblPrecio.TextColor = Color.Blue;
                    // Uses the en-US currency format whatever the device culture, e.g. 12.5 shows
                    // as "$12.50".
                    lblPrecio.Text = Articulo.Precio.ToString("C", new CultureInfo("en-US"));
                }
                
            }
            else
            {
            
                lblDescripcion.TextColor = Color.Red;
                lblDescripcion.Text = Mensaje;
                lblPrecio.Text = "";
            }

            txtCodigo.Text = "";
            Device.StartTimer(TimeSpan.FromSeconds(0.5), OnTimerTick);

            // Disposing the previous timer keeps an older scan's reset from clearing this result
            // early.
            StopTimer();
            _timer = new System.Timers.Timer(10000);
            _timer.Elapsed += OnTimerElapsed;
            _timer.Start();
        }

        private void btn_Clicked(object sender, EventArgs e)
        {
            txtCodigo.Focus();
        }

        private void btnConfuguracion_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Configuracion());
        }
    }
}
