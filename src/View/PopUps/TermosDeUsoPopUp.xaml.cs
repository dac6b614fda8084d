/*
 * Shows a terms-of-use popup whose mode is fixed at construction: when acceptance is required it
 * reveals the accept controls and stays open on background taps; a tap records the accepted terms
 * version through the data-access object and then closes the popup.
 */
using BrimeVel.Model;
using BrimeVel.Services;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrimeVel.View.PopUps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermosDeUsoPopUp
    {
        /// <summary>
        /// Set only by the constructor and read by the visibility and dismissal logic.
        /// </summary>
        private bool Aceitar;

        public TermosDeUsoPopUp(bool _aceitar)
        {
            Aceitar = _aceitar;
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Aceitar)
            {
                frameAceitar.IsVisible = true;
                labelAceitar.IsVisible = true;
            }
        }

        protected override bool OnBackgroundClicked()
        {
            if (!Aceitar)
                Close();

            // Returning false keeps the popup library from closing on its own, so Close above
            // decides.
            return false;
        }

        public async void Close()
        {
            try
            {
                await Navigation.PopPopupAsync();
            }
            catch (Exception)
            {
            }
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The connection is disposed before Close runs, so the version update finishes first.
            using (AcessoDados conexao = new AcessoDados())
            {
                conexao.UpdateVersaoTermoUso();
            }
            Close();
        }
    }
}
