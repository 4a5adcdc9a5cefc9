/*
 * Settings page where the user enters a server address on an on-screen keypad, then saves and
 * tests it. The constructor restores the saved address and starts a half-second, one-shot timer
 * that focuses the entry. Testing saves and shows the address, calls the service, shows its reply,
 * and locks the controls unless the reply begins with "Error".
 */
using Acr.UserDialogs;
using System;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace verificador
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Configuracion : ContentPage
    {
        HttpClient cliente=new HttpClient();

        public Configuracion()
        {
            
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            DeviceDisplay.KeepScreenOn = true;

            // Falls back to an empty field when no address has been saved yet.
            txtDireccionIP.Text = Preferences.Get("DIRECCIONIP", "");

            Device.StartTimer(TimeSpan.FromSeconds(0.5), OnTimerTick);

        }
        private void btnProbarIP_Clicked(object sender, EventArgs e)
        {
            ProbarIP(txtDireccionIP.Text);
        }
        private async void ProbarIP(string IP)
        {           
        IP = IP.Replace("#", ":");
        // Saved before the test runs, so an address that fails the test is still kept.
        Preferences.Set("DIRECCIONIP", IP);
        txtDireccionIP.Text= IP;
        Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Probando cónexion.");
        Modelo.clsResultadoAPI resultadoAPIIP = new Modelo.clsResultadoAPI();

            try
            {
                Servicio.clsServicio servicio = new Servicio.clsServicio();
                resultadoAPIIP = await servicio.EstadoIP(IP);
                string mError = resultadoAPIIP.mensaje;

                // A message shorter than five characters, or a null one, throws here and ends in
                // the catch's connection-error alert.
                mError = mError.Substring(0, 5);
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();

                await DisplayAlert("Mensaje", resultadoAPIIP.mensaje, "ok");


                // Any reply not starting with "Error" counts as success and locks the address.
                if (mError != "Error")
                {
                    btnProbarIP.IsEnabled = false;
                    txtDireccionIP.IsEnabled = false;
                }

            }
            catch
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                await DisplayAlert("Error", "No se pudo realizar la conexión con el servidor.", "ok");
            }

    }       


        private bool OnTimerTick()
        {
            // Focus must be set on the UI thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                this.txtDireccionIP.Focus();
            });

            // Returning false will kill the timer
            return false;
        }

        void OnNumberButtonClicked(object sender, EventArgs e)
        {
            string currentEntry = ((Button)sender).Text;
            // Appends the pressed key's label.
            txtDireccionIP.Text += currentEntry;
        }

        private void Button_Clicked(object sender, EventArgs e)
        {

        }



        private void btnC_Clicked(object sender, EventArgs e)
        {
            txtDireccionIP.Text = "";
        }

        private void btnDel_Clicked(object sender, EventArgs e)
        {
            // Guard against Substring with length -1 on an empty field.
            if (txtDireccionIP.Text != "")
            {
                txtDireccionIP.Text = txtDireccionIP.Text.Substring(0, txtDireccionIP.Text.Length - 1);
            }

        }
    }
}
