/*
 * The side menu of a master-detail layout, built from a user and the root MasterDetailPage1. Each
 * time it appears, OnAppearing fills the header with the user's photo, first name, athletic image
 * and the Inter colours, binds a new view model holding the menu items, and attaches tap handlers.
 * Tapping the photo or name puts a PerfilPage, which receives this page, into the root's Detail.
 * Tapping the athletic image or its label puts an InterAtletica page there instead, and the back
 * frame opens EventosPage modally. AtualizarFoto changes the header photo and saves it through
 * AcessoDados.
 */
using System;
using System.Collections.Generic;
using BrimeVel.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrimeVel.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        /// <summary>
        /// Set in the constructor and read later by OnAppearing and the tap handlers, so both must
        /// be non-null by the time the page appears.
        /// </summary>
        BrimeVel.Model.User User;
        MasterDetailPage1 Root;
        /// <summary>
        /// Stays null until OnAppearing first runs, whereas getList returns the XAML control
        /// itself, which exists as soon as InitializeComponent has run.
        /// </summary>
        public ListView ListView;
        public MenuPage(Model.User _user, MasterDetailPage1 _root)
        {
            User = _user;
            Root = _root;
            InitializeComponent();

            
        }

        public ListView getList()
        {
            return MenuItemsListView;
        }

        class MasterDetailPage1MasterViewModel : System.ComponentModel.INotifyPropertyChanged
        {
            public List<MenuItem> MenuItems { get; set; }

            public MasterDetailPage1MasterViewModel(BrimeVel.Model.User _user)
            {
                // List order is display order, and the Ids do not follow it: "Início" comes first
                // but has Id 8.
                MenuItems = new List<MenuItem>
                {
                    new MenuItem { Id = 8 , Title = "Início", Image = "inicio_icon.png"},
                    new MenuItem {Id = 1 ,Title = "Torcidômetro", Image = "torcid_icon.png"},
                    new MenuItem { Id = 2 , Title = "Festas", Image= "festas_icon.png"},

                    new MenuItem { Id = 4 , Title = "Chat", Image="chat.png" },

                    new MenuItem { Id = 5 , Title = "Notícias", Image="festas_icon.png"},
                    new MenuItem { Id = 6 , Title = "Jogos", Image="tabela_icon.png"},
                    new MenuItem { Id = 9 , Title = "Classificação", Image="classi_icon.png"},
                    new MenuItem { Id = 3 , Title = "Fale conosco", Image="fale_icon.png"},
                    new MenuItem { Id = 7 , Title = "Sobre", Image="chat.png"},


                };

                // Uses ordinal string equality, so an email that differs from one of the three
                // addresses only in letter case gets no admin item.
                if (_user.Email == "admin1@mail.example" || _user.Email == "admin2@mail.example" || _user.Email == "admin3@mail.example")
                {
                    // The item is appended, so it always appears last, after "Sobre".
                    MenuItems.Add(new MenuItem { Id = 10, Title = "(ADM) modalidades", Image = "inicio_icon.png" });
                }


            }
            
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
            {
                if (PropertyChanged == null)
                    return;

                PropertyChanged.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            imageUser.Source = User.Foto;
            imageAtletica.Source = Atletica.GetAtletica(User.Inter.Nome, false, "0").Imagem;
            gridMenu.BackgroundColor = User.Inter.CorFundo;
            labelNome.TextColor = User.Inter.CorTexto;
            labelMudarAtletica.TextColor = User.Inter.CorTexto;

            // Shows only the text before the first space: for "Ana Maria Souza", IndexOf gives 3
            // and Substring(0, 3) gives "Ana". A name starting with a space gives index 0 and an
            // empty label.
            if (User.Nome.IndexOf(" ") != -1)
            {
                labelNome.Text = User.Nome.Substring(0, User.Nome.IndexOf(" "));
            }
            else
            {
                labelNome.Text = User.Nome;
            }
            
            frameVoltar.BackgroundColor = User.Inter.CorFundo;
            labelVoltar.TextColor = User.Inter.CorTexto;

            // A new view model is built on every appearance, so the menu items and the admin check
            // always reflect the current User.
            BindingContext = new MasterDetailPage1MasterViewModel(User);
            ListView = MenuItemsListView;

            TapGestureRecognizer HomeIrApp = new TapGestureRecognizer();
            HomeIrApp.Tapped += (s, e) =>
            {
                // PushModalAsync is not awaited, so the handler returns at once while the
                // navigation runs on its own.
                Navigation.PushModalAsync(new NavigationPage(new EventosPage(User)) { BarBackgroundColor = Color.FromHex("#4CAF50"), BarTextColor = Color.White });
            };
            // OnAppearing runs on every return to the menu, so the old recognizers are cleared
            // first, as LoginPage does; otherwise one tap would fire each one added.
            frameVoltar.GestureRecognizers.Clear();
            frameVoltar.GestureRecognizers.Add(HomeIrApp);

            //Eventos de opções de menu: Mudar Perfil:
            EventoMudarPerfil(imageUser);
            // Each view gets its own recognizer. The helpers clear any earlier ones first, so
            // repeated appearances do not stack handlers.
            EventoMudarPerfil(labelNome);
            
            EventoMudarAtletica(imageAtletica);
            EventoMudarAtletica(labelMudarAtletica);
        }
        internal void AtualizarFoto(String _imagem)
        {
           //mudar foto
           imageUser.Source = _imagem;
           // The on-screen image changes before the save, and the using block disposes AcessoDados
           // once UpdateFoto returns.
           using (AcessoDados acessoDados = new AcessoDados())
           {
               acessoDados.UpdateFoto(_imagem);
           }
        }
        private void EventoMudarPerfil(Xamarin.Forms.View _obj)
        {
            TapGestureRecognizer PerfilPageMudar = new TapGestureRecognizer();
            PerfilPageMudar.Tapped += (s, e) =>
            {
                    
                Root.Detail = new NavigationPage(new BrimeVel.View.Menu.PerfilPage(User, this))
                {
                    BarBackgroundColor = User.Inter.CorFundo, BarTextColor = User.Inter.CorTexto
                };
                // Closes the menu drawer so that the newly set Detail page is visible.
                Root.IsPresented = false;
            };
            _obj.GestureRecognizers.Clear();
            _obj.GestureRecognizers.Add(PerfilPageMudar);
        }

        private void EventoMudarAtletica(Xamarin.Forms.View _obj)
        {
            TapGestureRecognizer AtleticaPageMudar = new TapGestureRecognizer();
            AtleticaPageMudar.Tapped += (s, e) =>
            {

                Root.Detail = new NavigationPage(new InterAtletica(User, null))
                {
                    BarBackgroundColor = User.Inter.CorFundo, BarTextColor = User.Inter.CorTexto
                };
                Root.IsPresented = false;
            };
            _obj.GestureRecognizers.Clear();
            _obj.GestureRecognizers.Add(AtleticaPageMudar);
        }


    }
}
