using BrimeVel.Model;
using BrimeVel.View.Customs;
using BrimeVel.ViewModel;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrimeVel.View
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        User User;
        public HomePage(User _user)
        {
            InitializeComponent();

            User = _user;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs each time the page is shown, not only the first time, so the news is fetched
            // again on every return to this page.
            CarregarNoticias();
        }

        private async void CarregarNoticias()
        {
            // The list is built and added only after the ViewModel call completes, in place of the
            // one an earlier appearance added.
            stackNoticias.Children.Clear();
            stackNoticias.Children.Add(NoticiasListView.GetList(await NoticiasViewModel.GetNoticias(this, 2)));
        }
    }
}
