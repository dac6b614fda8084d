/*
 * Builds a vertical stack of cards, one per Festa, each showing an image, its text and a row with
 * a location icon and a "COMPRAR" button. Tapping the icon opens the festa's localizacao string as
 * a URI, and tapping the button opens linkcompra. The button colours come from the user's Inter
 * settings. Each call builds fresh views.
 */
using System;
using System.Collections.Generic;
using BrimeVel.Model;
using Xamarin.Forms;

namespace BrimeVel.View.Customs
{
    class FestasListView
    {
        /// <summary>
        /// _festas must not be null, or the foreach throws. An empty list returns an empty
        /// StackLayout and never reads _user.
        /// </summary>
        public static StackLayout GetList(List<Festa> _festas, User _user)
        {
            var viewFestas = new StackLayout();
            foreach (Festa _festa in _festas)
            {
                var _frame = new Frame
                {
                    Margin = 3,
                    Padding = 0,
                    HasShadow = true,
                    CornerRadius = 5
                };

                var _layout = new StackLayout
                {
                    Padding = 0,
                    BackgroundColor = Color.White
                };

                // Aspect.Fill stretches the picture to the fixed 300×300 request, so non-square
                // images are distorted.
                var _imagem = new Image
                {
                    Aspect = Aspect.Fill,
                    WidthRequest = 300,
                    HeightRequest = 300,
                    BackgroundColor = Color.White,
                    Source = _festa.imagem
                };


                var _descricao = new Label
                {
                    Text = _festa.texto,
                    Margin = 15,
                    VerticalTextAlignment = TextAlignment.Center
                };

                var _gridInfo = new Grid
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = 10,
                };
                // Two equal star columns split the row in half, with the icon on the left and the
                // buy button on the right.
                _gridInfo.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                });
                _gridInfo.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                });
                var _imgLocalizacao = new Image
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Source = ImageSource.FromFile("location.png"),
                    Opacity = 0.5,
                    WidthRequest = 40,
                    HeightRequest = 40,
                    Margin = new Thickness(0, -3, 20, 0)
                };
                var gestLocal = new TapGestureRecognizer();
                // Each foreach iteration has its own _festa, so each icon opens its own festa's
                // location. new Uri throws on a malformed or relative string, and it does so at
                // tap time, not while building.
                gestLocal.Tapped += (s, e) =>
                {
                    Device.OpenUri(new Uri(_festa.localizacao));
                };
                _imgLocalizacao.GestureRecognizers.Add(gestLocal);

                var _frameCompra = new Frame()
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HasShadow = false,
                    Padding = 5,
                    CornerRadius = 15,
                    BackgroundColor = _user.Inter.CorFundo,
                    Margin = new Thickness(30, 10, 30, 10)
                };

                var _lblCompre = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Text = "COMPRAR",
                    FontSize = 15,
                    TextColor = _user.Inter.CorTexto
                };
                var gestComprar = new TapGestureRecognizer();
                // The recognizer is on the frame that wraps the label, so the whole rounded area
                // acts as the button.
                gestComprar.Tapped += (s, e) =>
                {
                    Device.OpenUri(new Uri(_festa.linkcompra));
                };
                _frameCompra.GestureRecognizers.Add(gestComprar);
                _frameCompra.Content = _lblCompre;

                // Children.Add(view, column, row) places the icon in column 0 and the button in
                // column 1 of row 0.
                _gridInfo.Children.Add(_imgLocalizacao, 0, 0);
                _gridInfo.Children.Add(_frameCompra, 1, 0);

                _layout.Children.Add(_imagem);
                _layout.Children.Add(_descricao);
                _layout.Children.Add(_gridInfo);

                _frame.Content = _layout;
                viewFestas.Children.Add(_frame);
            }
            return viewFestas;
        }
    }
}
