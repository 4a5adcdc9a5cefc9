/*
 * A barcode price-check page that keeps the screen awake and, half a second after opening, puts
 * focus on the code entry. Each completed entry is looked up through the service, and the result
 * shows as a blue description and price, or as a red message when nothing is found or the request
 * fails. The entry is then cleared and refocused after half a second. A ten-second reset timer,
 * replaced on every scan, sets the labels back to the red scan prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Timers;
using Acr.UserDialogs;
using verificador.Modelo;
using verificador.Servicio;
using verificador.Controls;
using Xamarin.Essentials;

namespace verificador
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Verificador2 : ContentPage
    {
        /// <summary>
        /// The single live reset timer; StopTimer disposes it and sets it to null before a new one
        /// replaces it.
        /// </summary>
        System.Timers.Timer _timer;
        public Verificador2()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false); /// no muestra la barra superior en la pagina activa
                                                             //Mantiene la pantalla encendida
            DeviceDisplay.KeepScreenOn = true;
            DeviceDisplay.KeepScreenOn = true;
            Device.StartTimer(TimeSpan.FromSeconds(0.5), OnTimerTick);//Manda a llamar nuevamente txtCodigo
        }
        private void txtCodigo_Unfocused(object sender, FocusEventArgs e)
        {

        }
        private void txtCodigo2_Unfocused(object sender, FocusEventArgs e)
        {

        }
        /// <summary>
        /// Returning false makes Device.StartTimer run this once; btn_Clicked then returns focus to
        /// txtCodigo.
        /// </summary>
        private bool OnTimerTick()
        {
            Device.BeginInvokeOnMainThread(() => { btn_Clicked(btn, EventArgs.Empty); });
            return false;
        }

        /// <summary>
        /// System.Timers raises Elapsed off the UI thread, hence the main-thread dispatch; with
        /// default AutoReset it repeats every ten seconds until the next scan stops it.
        /// </summary>
        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Cambia el texto del Label aquí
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
            // An empty entry returns before the refocus and reset timer are restarted.
            if (txtCodigo.Text == "")
            {
                return;
            }
            //Buscar descripcion y Precio
            UserDialogs.Instance.ShowLoading("Buscando.");
            List<clsInventario> lstBusqueda = new List<clsInventario>();
            clsServicio Servicio = new clsServicio();
            // Kept unless the request throws; lstBusqueda then stays empty, so the else branch
            // shows the connection message.
            string Mensaje = "CODIGO NO ENCONTRADO";
            try
            {
                lstBusqueda = await Servicio.DamePrecio(txtCodigo.Text);
            }
            catch (Exception)
            {
                // A failed request is reported as such, not as an unknown code.
                Mensaje = "No se pudo realizar la conexión con el servidor.";
            }
            int TotalReg = lstBusqueda.Count();
            UserDialogs.Instance.HideLoading();

            if (TotalReg > 0)
            {
                // With several matches each one overwrites the labels, so the last one stays on
                // screen.
                foreach (clsInventario invent in lstBusqueda)
                {
                    lblDescripcion.TextColor = Color.Blue;
                    lblDescripcion.Text = invent.Descripcion;

                    lblPrecio.TextColor = Color.Blue;
                    // A price of 12.5 is shown as "$12.50".
                    lblPrecio.Text = invent.Precio.ToString("C", new System.Globalization.CultureInfo("en-US"));
                }
            }
            else
            {
                lblDescripcion.TextColor = Color.Red;
                lblDescripcion.Text = Mensaje;
                lblPrecio.Text = "";

            }

            txtCodigo.Text = "";
            Device.StartTimer(TimeSpan.FromSeconds(0.5), OnTimerTick);//Manda a llamar nuevamente txtCodigo

            // Stops the previous countdown so it can't clear the new result early.
            StopTimer();

            // Inicializa y configura el temporizador con un intervalo de 10 segundos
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
