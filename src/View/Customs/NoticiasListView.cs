/*
 * Turns a list of Noticia into a StackLayout of white rounded cards. Each card holds a three-row
 * grid with a bold title, the body text and a small date. A null list gives an empty stack instead
 * of an exception, and an empty list gives the same.
 */
using System.Collections.Generic;
using BrimeVel.Model;
using Xamarin.Forms;

namespace BrimeVel.View.Customs
{
    class NoticiasListView
    {
        public static StackLayout GetList(List<Noticia> _list)
        {
            var stack = new StackLayout();
            if (_list == null)
                return stack;
            foreach(var noticia in _list)
            {
                var _frame = new Frame
                {
                    HasShadow = true,
                    CornerRadius = 10,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = 5,
                    Padding = 5,
                    BackgroundColor = Color.White
                };

                var _grid = new Grid()
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // The three Auto rows size to their content, so a long text row grows and pushes
                // the date below it.
                _grid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Auto)
                });
                _grid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Auto)
                });
                _grid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Auto)
                });
                var _lblTitulo = new Label
                {
                    Text = noticia.Titulo,
                    TextColor = Color.Black,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15
                };
                var _lblTexto = new Label
                {
                    Text = noticia.Texto
                };

                // Data is shown exactly as stored, with no date formatting. HorizontalOptions End
                // aligns it to the right of its cell.
                var _lblData = new Label
                {
                    Text = noticia.Data,
                    HorizontalOptions = LayoutOptions.End,
                    FontSize = 10
                };
               

                _grid.Children.Add(_lblTitulo, 0, 0);
                _grid.Children.Add(_lblTexto, 0, 1);
                _grid.Children.Add(_lblData, 0, 2);

                _frame.Content = _grid;

                // Cards are added in list order, so the caller's ordering decides the display
                // order.
                stack.Children.Add(_frame);
               
            }
            return stack;
        }
    }
}
