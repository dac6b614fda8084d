/*
 * Lets the user page through a carousel of all Atletica items, pick one and continue. The
 * carousel's position-change handler keeps AtleticaSelecionada in step with the current item,
 * recolors the optional navigation bar and sets the arrows; arrow taps move the position, and the
 * continue tap stores the selection on User.Inter, sends it through AtleticaViewModel, then opens
 * MasterDetailPage1 modally.
 */
using BrimeVel.Model;
using BrimeVel.ViewModel;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrimeVel.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InterAtletica : ContentPage
    {
        /// <summary>
        /// Optional; when null, ItemSelected leaves the bar colors untouched.
        /// </summary>
        private NavigationPage NavigationBar;

        //Usuario atribuido
        private User User;
        //Variavel de selecionada da lista
        private BrimeVel.Model.Atletica AtleticaSelecionada;
        //Lista de Atleticas
        private List<BrimeVel.Model.Atletica> Atleticas;

        public InterAtletica(User _user,NavigationPage _navigation=null)
        {
            //Atribui desejados
            InitializeComponent();
            User = _user;
            NavigationBar = _navigation;
            // The same list backs the carousel and the arrow bounds, so list indexes match
            // carousel positions.
            Atleticas = BrimeVel.Model.Atletica.GetAllItens(false);
            Carousel.ItemsSource = Atleticas;

            var continuarGesture = new TapGestureRecognizer();
            continuarGesture.Tapped += async (s, e) =>
            {
                User.Inter = AtleticaSelecionada;
                // The modal page is pushed only after SendAtletica's task completes.
                await AtleticaViewModel.SendAtletica(User,this);
                await Navigation.PushModalAsync(new MasterDetailPage1(_user));
            };
            frameContinuar.GestureRecognizers.Add(continuarGesture);

            var imageSetaBackGesture = new TapGestureRecognizer();
            imageSetaBackGesture.Tapped += (s, e) =>
            {
                // Keeps the position from going below the first item.
                if(Carousel.Position > 0)
                    Carousel.Position--;
            };
            imageSetaBack.GestureRecognizers.Add(imageSetaBackGesture);

            var imageSetaFrontGesture = new TapGestureRecognizer();
            imageSetaFrontGesture.Tapped += (s, e) =>
            {
                // With 3 items the forward arrow stops at position 2.
                if (Carousel.Position < Atleticas.Count-1)
                    Carousel.Position++;
            };
            imageSetaFront.GestureRecognizers.Add(imageSetaFrontGesture);
        }

        //Evento de change de posição na carousel
        public void ItemSelected(object sender, EventArgs e)
        {
            var atletica = (BrimeVel.Model.Atletica)((CarouselView)sender).CurrentItem;
            this.AtleticaSelecionada = atletica;
            if (NavigationBar != null)
            {
                NavigationBar.BarTextColor = atletica.CorTexto;
                NavigationBar.BarBackgroundColor = atletica.CorFundo;
            }
            var position = Atleticas.IndexOf(atletica);
            // The first item hides the back arrow, the last hides the forward arrow, and any other
            // shows both. With a single item, position 0 takes this first branch, so the forward
            // arrow stays visible.
            if (position == 0)
            {
                imageSetaBack.IsVisible = false;
                imageSetaFront.IsVisible = true;
            }
            else if(position == Atleticas.Count-1){
                imageSetaBack.IsVisible = true;
                imageSetaFront.IsVisible = false;
            }
            else
            {
                imageSetaBack.IsVisible = true;
                imageSetaFront.IsVisible = true;
            }
        }
    }
}
