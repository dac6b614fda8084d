/*
 * Xamarin.Forms page that checks the app version and refreshes chat data when it is built, then
 * runs a delayed check each time it appears. That check handles the terms of use, probes the
 * user's photo URL and wires a tap on imageInter that opens either InterAtletica or
 * MasterDetailPage1. The User passed in at construction is shared by every handler, and a
 * confirmed logout opens a LoginPage with an empty User.
 */
using BrimeVel.Model;
using BrimeVel.Services;
using BrimeVel.View.PopUps;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Net;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrimeVel.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventosPage : ContentPage
    {
        /// <summary>
        /// Holds the user given to the constructor; the tap handler reads AppBloqueado and Inter
        /// from it, and the photo check reads Foto.
        /// </summary>
        User User;

        public EventosPage(User _user)
        {
            InitializeComponent();
            User = _user;
            Versao.VerificarVersao(User, this);
            using (var conexao = new AcessoDados())
            {
                conexao.UpdateChat();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            VerificarTermosDeUso();
        }

        private void VerificarTermosDeUso()
        {
            // The callback returns false, so the timer fires only once per appearance, one second
            // after OnAppearing.
            Device.StartTimer(new TimeSpan(0, 0, 1), () =>
            {
                using (var conexao = new AcessoDados())
                {
                    // When the terms have not been accepted, the popup is shown; otherwise a
                    // version change shows an alert and records the new version. The alert is not
                    // awaited, so the version is stored before the user dismisses it.
                    if (!conexao.GetTermoAceito())
                    {
                        TermosDeUsoPopUp popUp = new TermosDeUsoPopUp(true);
                        Navigation.PushPopupAsync(popUp);
                    }
                    else if (conexao.VersaoDiferenteTermoUso())
                    {
                        DisplayAlert("Novidade", "Atualizamos nossos termos de uso!", "Ok");
                        conexao.UpdateVersaoTermoUso();
                    }
                    // Async void, so the photo check runs on its own while the gesture setup below
                    // continues.
                    VerificarFoto();
                    TapGestureRecognizer TGR = new TapGestureRecognizer();
                    TGR.Tapped += delegate
                    {
                        if (User.AppBloqueado)
                        {
                            Versao.MensagemAtualizacao(this);
                            return;
                        }
                        // Disabled before navigating so a second tap cannot push the same modal
                        // twice; the next appearance of this page enables it again.
                        imageInter.IsEnabled = false;
                        NavigationPage NP = new NavigationPage();
                        // A user with no Inter first goes through InterAtletica, which receives
                        // the new NavigationPage so it can push onto it; otherwise
                        // MasterDetailPage1 opens directly.
                        if (User.Inter == null)
                        {
                            NP.PushAsync(new InterAtletica(User, NP));
                            Navigation.PushModalAsync(NP);
                        }
                        else
                        {
                            Navigation.PushModalAsync(new MasterDetailPage1(User));
                        }
                    };
                    // OnAppearing runs on every return to this page, so the old recognizer is
                    // cleared first and the image enabled again.
                    imageInter.GestureRecognizers.Clear();
                    imageInter.GestureRecognizers.Add(TGR);
                    imageInter.IsEnabled = true;
                }
                return false;
            });
        }

        private async void VerificarFoto()
        {
            try
            {
                using (HttpClient HC = new HttpClient())
                {
                    // Any status other than 200 opens FacebookPopUp; any exception, such as a
                    // failed request, is ignored and no popup appears.
                    if ((await HC.GetAsync(User.Foto)).StatusCode != HttpStatusCode.OK)
                        await Navigation.PushPopupAsync(new FacebookPopUp(User));
                }
            }
            catch (Exception) { }
        }
        private async void Sair(object sender, EventArgs e)
        {
            // Only on "Sim" is the stored session cleared and a modal LoginPage pushed with a
            // fresh, empty User.
            if (await DisplayAlert("Sair", "Deseja sair da sua conta?", "Sim", "Não"))
            {
                using (var conexao = new AcessoDados())
                {
                    conexao.Logout();
                }

                User limpo = new User();
                NavigationPage NP = new NavigationPage(new LoginPage(limpo))
                {
                    BarBackgroundColor = Color.FromHex("#4CAF50"),
                    BarTextColor = Color.White
                };
                await Navigation.PushModalAsync(NP);
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning false leaves the back press unhandled here, so the default back behaviour
            // still applies.
            return false;
        }
    }
}
