/*
 * Builds a master-detail shell for one user, with a menu page as master and a home page wrapped in
 * a navigation page as detail, its bar colored from the user's Inter settings. Each time the shell
 * appears it subscribes to the menu list's selection. Each selection maps the item's Id to a new
 * page, shows it as the detail and closes the menu.
 */
using BrimeVel.Model;
using BrimeVel.View.Menu;
using BrimeVel.View.Menu.Admin;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrimeVel.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterDetailPage1 : MasterDetailPage
    {
        User User;
        /// <summary>
        /// Last page shown from the menu; null until the first selection.
        /// </summary>
        Page PageAtual;
        public MasterDetailPage1(User _user)
        {
            InitializeComponent();
            User = _user;
            Master = new MenuPage(User, this);
            Detail = new NavigationPage(new HomePage(User)) { BarBackgroundColor = User.Inter.CorFundo, BarTextColor = User.Inter.CorTexto, BackgroundColor = User.Inter.CorFundo };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // OnAppearing runs on every return to this page, so the handler is taken off first.
            ((MenuPage)Master).getList().ItemSelected -= ListView_ItemSelected;
            ((MenuPage)Master).getList().ItemSelected += ListView_ItemSelected;
        }

        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as MenuItem;

            // Clearing SelectedItem below raises ItemSelected again with a null item, and this
            // guard ends that second call.
            if (item == null)
                return;

            Page page;

            switch (item.Id)
            {
                case 1:
                    page = new TorcidometroPage(User);
                    break;
                case 2:
                    page = new FestasPage(User);
                    break;
                case 3:
                    page = new FaleConoscoPage(User, "");
                    break;
                case 4:
                    page = new ChatPage(User, this);
                    break;
                case 5:
                    page = new NoticiasPage();
                    break;
                case 6:
                    page = new JogosPage(User);
                    break;
                case 7:
                    page = new SobrePage(User);
                    break;
                // Ids not listed, such as 8, fall to the default and open the home page.
                case 9:
                    page = new ClassificacaoPage();
                    break;
                case 10:
                    page = new ModalidadesPage(User);
                    break;
                default:
                    page = new HomePage(User);
                    break;
            }
            page.Title = item.Title;

            // A fresh NavigationPage replaces the detail, so any stack pushed inside the previous
            // detail is dropped.
            Detail = new NavigationPage(page) { BarBackgroundColor = User.Inter.CorFundo, BarTextColor = User.Inter.CorTexto };
            PageAtual = page;
            IsPresented = false;

            ((MenuPage)Master).getList().SelectedItem = null;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning false leaves the press unhandled, so the platform's default back action
            // runs.
            return false;
        }

    }
}
