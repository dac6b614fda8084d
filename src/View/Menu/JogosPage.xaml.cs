/*
 * Shows a horizontal strip of athletics-club images and, below it, the games of the selected club,
 * filtered by whether they are in progress or finished. Each time the page appears, OnAppearing
 * rebuilds the strip, preselects the club whose id is User.Inter.Id and loads its games.
 * PedirJogos fetches the games through JogosViewModel using the shared EmAndamento flag. The two
 * tap handlers switch that flag and reload the games for whichever club is selected.
 */
using System;
using System.Collections.Generic;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BrimeVel.Model;
using BrimeVel.ViewModel;

namespace BrimeVel.View.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JogosPage : ContentPage
    {
        SfListView SfListView;
        User User;
        /// <summary>
        /// Passed to every games request; true asks for games in progress, false for finished ones.
        /// </summary>
        bool EmAndamento = true;

        public JogosPage(User _user)
        {
            this.User = _user;
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            List<Atletica> listAtleticas = Atletica.GetAllItens(false);

            SfListView = new SfListView
            {
                HeightRequest = 70,
                SelectionBackgroundColor = Color.FromHex("#F0F0F0"),
                LayoutManager = new Syncfusion.ListView.XForms.LinearLayout(),
                ItemsSource = listAtleticas,
                ItemSize = 60,
                Orientation = Orientation.Horizontal,
                ItemTemplate = new DataTemplate(() => {
                    StackLayout stackLayout = new StackLayout
                    {
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center
                    };

                    Image imageAtletica = new Image
                    {
                        WidthRequest = 60,
                        HeightRequest = 60,
                        VerticalOptions = LayoutOptions.Center
                    };

                    imageAtletica.SetBinding(Image.SourceProperty, "Imagem");

                    stackLayout.Children.Add(imageAtletica);

                    return stackLayout;
                })
            };
            // OnAppearing runs on every appearance, so the old strip is removed first; otherwise
            // each return to the page would stack another copy.
            stackListAtleticas.Children.Clear();
            stackListAtleticas.Children.Add(SfListView);

            SfListView.SelectionChanged += (s, e) =>
            {
                Atletica AtleticaSelecionada = (Atletica)((SfListView)s).SelectedItem;

                PedirJogos(AtleticaSelecionada.Id);
            };

            // Relies on GetAllIds listing ids in the same order as the items from GetAllItens. If
            // User.Inter.Id is absent, IndexOf yields -1 and the list indexer throws.
            SfListView.SelectedItem = listAtleticas[Atletica.GetAllIds().IndexOf(User.Inter.Id)];
            PedirJogos(User.Inter.Id);
        }

        async void PedirJogos(int _id)
        {
            // A null result means no games: the list is emptied and hidden, and the no-games label
            // is shown instead.
            List<Jogo> list = await JogosViewModel.GetJogos(_id, EmAndamento, this);
            if (list != null)
            {
                sfListViewJogos.ItemsSource = list;
                sfListViewJogos.IsVisible = true;
                labelSemJogos.IsVisible = false;
            }
            else
            {
                sfListViewJogos.ItemsSource = new List<Jogo>();
                sfListViewJogos.IsVisible = false;
                labelSemJogos.IsVisible = true;
            }
        }

        void TapEmAndamento(System.Object sender, System.EventArgs e)
        {
            labelEmAndamento.TextColor = Color.Black;
            labelJogosEncerrados.TextColor = Color.Gray;
            EmAndamento = true;
            // Reloads the currently selected club, so the strip must already have a selection,
            // which OnAppearing sets.
            PedirJogos(((Atletica)SfListView.SelectedItem).Id);
        }

        void TapJogosEncerrados(System.Object sender, System.EventArgs e)
        {
            labelEmAndamento.TextColor = Color.Gray;
            labelJogosEncerrados.TextColor = Color.Black;
            EmAndamento = false;
            PedirJogos(((Atletica)SfListView.SelectedItem).Id);
        }
    }
}
