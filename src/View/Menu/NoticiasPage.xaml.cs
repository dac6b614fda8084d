/*
 * Builds a news page that, once its XAML is loaded, fetches news through the view model and
 * appends either a list of them or a gray failure message to stackNoticias.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BrimeVel.Model;
using BrimeVel.ViewModel;
using BrimeVel.View.Customs;

namespace BrimeVel.View.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoticiasPage : ContentPage
    {
        public NoticiasPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates stackNoticias; being async void, it
            // is not awaited, so content appears after the fetch finishes.
            CarregarNoticias();
        }

        public async void CarregarNoticias()
        {
            List<Noticia> lst = await NoticiasViewModel.GetNoticias(this, -1);
            // Only null shows the failure label; an empty list still goes to the list builder.
            if(lst != null)
            {
                stackNoticias.Children.Add(NoticiasListView.GetList(lst));
            }
            else
            {
                stackNoticias.Children.Add(new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Text = "Não foi possível carregar as notícias :(",
                    TextColor = Color.Gray,
                    Margin = 10
                });
            }
        }
    }
}
