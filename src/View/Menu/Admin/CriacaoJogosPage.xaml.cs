/*
 * Lists the Jogo entries of one Modalidade and, only for two fixed user emails, opens JogoPopup to
 * create or edit one. The page passes itself to the popup and to GetJogosAdmin, and CarregarJogos
 * can be called again to refresh the list.
 */
using BrimeVel.Model;
using BrimeVel.View.PopUps;
using BrimeVel.ViewModel;
using Rg.Plugins.Popup.Extensions;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrimeVel.View.Menu.Admin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CriacaoJogosPage : ContentPage
    {
        Modalidade Modalidade;
        User User;
        public CriacaoJogosPage(Modalidade _modalidade, User _user)
        {
            Modalidade = _modalidade;
            User = _user;
            // Must run before CarregarJogos and buttonCriarJogo are used, because it creates those
            // controls.
            InitializeComponent();
            // CarregarJogos is async void, so the constructor returns before the list is filled.
            CarregarJogos(_modalidade);
            if(User.Email == "admin1@mail.example" || User.Email == "admin2@mail.example")
            {
                buttonCriarJogo.IsVisible = true;
                buttonCriarJogo.Clicked += async (s, e) => {
                    // The new Jogo carries only the modalidade id.
                    await Navigation.PushPopupAsync(new JogoPopup(new Jogo() { id_modalidade = Modalidade.Id }, Modalidade, this));
                }; 
            }
            
        }
        public async void CarregarJogos(Modalidade _modalidade)
        {
            // Nulling first leaves the list empty while the await runs.
            listViewJogos.ItemsSource = null;
            List<Model.Jogo> jogos = await JogosViewModel.GetJogosAdmin(_modalidade, this);
            listViewJogos.ItemsSource = jogos;
        }

        private async void EditarJogo(object sender, ItemTappedEventArgs e)
        {
            if (User.Email == "admin1@mail.example" || User.Email == "admin2@mail.example")
            {
                Jogo jogo = (Jogo)listViewJogos.SelectedItem;
                await Navigation.PushPopupAsync(new JogoPopup(jogo, Modalidade, this));
            }

            // Runs for every user, so no row stays selected after a tap.
            listViewJogos.SelectedItem = null;
        }
    }
}
