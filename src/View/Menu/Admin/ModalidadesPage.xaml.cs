/*
 * Shows the modalidades in a list and opens a game-creation page for the tapped one, passing along
 * the user given to the constructor. Loading runs after InitializeComponent, because the list
 * control must exist first.
 */
using System;
using BrimeVel.Model;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using BrimeVel.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrimeVel.View.Menu.Admin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalidadesPage : ContentPage
    {
        User User;
        public ModalidadesPage(User _user)
        {
            this.User = _user;
            InitializeComponent();
            CarregarModalidades();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            
        }

        private async void CarregarModalidades()
        {
            listViewModalidade.ItemsSource = await ModalidadesViewModel.GetModalidades(this);
           
                // The tap handler is attached only after the awaited items are set.
                listViewModalidade.ItemTapped += (s, e) =>
                {
                    Modalidade item = (Modalidade)((ListView)s).SelectedItem;
                    Navigation.PushAsync(new CriacaoJogosPage(item, this.User));
                    // Clearing the selection keeps the row from staying highlighted.
                    listViewModalidade.SelectedItem = null;
                };
            

        }
    }
}
