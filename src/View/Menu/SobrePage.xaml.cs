/*
 * Shows the about page, tinting the terms-of-use frame and label with the user's Inter colors and
 * opening the terms-of-use popup over the page when it is tapped.
 */
using System;
using BrimeVel.Model;
using Xamarin.Forms;
using BrimeVel.View.PopUps;
using BrimeVel.View.Customs;
using BrimeVel.ViewModel;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms.Xaml;

namespace BrimeVel.View.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SobrePage : ContentPage
    {
        public SobrePage(User _user)
        {
            InitializeComponent();

            // Both the user and its Inter are read directly here, so neither may be null.
            frameTermosDeUso.BackgroundColor = _user.Inter.CorFundo;
            labelTermosDeUso.TextColor = _user.Inter.CorTexto;

        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new TermosDeUsoPopUp(false));
        }

    }

}
