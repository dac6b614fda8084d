/*
 * Rebuilds a ranking list each time the page appears. The stack is cleared, then it gets one list
 * view built from the awaited result of ClassificacaoViewModel.GetClassificacao.
 */
using System;
using BrimeVel.Model;
using BrimeVel.View.Customs;
using BrimeVel.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrimeVel.View.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassificacaoPage : ContentPage
    {
        public ClassificacaoPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            CarregarClassificacao();
        }

        private async void CarregarClassificacao()
        {
             // Clearing first keeps repeated appearances from stacking duplicate lists.
             stackClassificacao.Children.Clear();
             stackClassificacao.Children.Add(RankingAtleticasView.GetListView(await ClassificacaoViewModel.GetClassificacao(this)));
        }
    }
}
