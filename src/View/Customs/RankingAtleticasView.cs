/*
 * Builds a Syncfusion SfListView over a list of Atletica, with fixed-height rows in a vertical
 * linear layout. Each row comes from a template whose controls are bound by property name (Pos,
 * Imagem, Nome, TorcidaPercentual, Medalha, CorFundo, CorTexto), so those strings must match
 * properties on the bound items. A rename of those properties breaks the display silently. A
 * binding that does not match shows nothing instead of throwing.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using BrimeVel.Model;
using Syncfusion.ListView.XForms;

namespace BrimeVel.View.Customs
{
    class RankingAtleticasView
    {
        public static SfListView GetListView(List<Atletica> _atleticas, bool _porcentagem = false)
        {
            // ItemSize 70 fixes each row's height, so the frame's margin 5 and padding 5 plus the
            // 40-unit crest must fit within it.
            SfListView list = new SfListView
            {
                ItemSize = 70,
                LayoutManager = new Syncfusion.ListView.XForms.LinearLayout(),
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple,
                ItemsSource = _atleticas,
                ItemTemplate = new DataTemplate(() =>
                {

                    Frame frame = new Frame
                    {
                        BackgroundColor = Color.White,
                        CornerRadius = 10,
                        Margin = 5,
                        Padding = 5,
                        HasShadow = true
                    };
                    // Once an item supplies CorFundo, this binding replaces the White set in the
                    // initializer.
                    frame.SetBinding(VisualElement.BackgroundColorProperty, "CorFundo");

                    Grid grid = new Grid();
                    // Six equal star columns: 0 position, 1 crest, 2–3 name, 4 percentage, 5
                    // medal.
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                    Label lblPos = new Label { FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
                    lblPos.SetBinding(Label.TextProperty, "Pos");
                    lblPos.SetBinding(Label.TextColorProperty, "CorTexto");
                    grid.Children.Add(lblPos, 0, 0);

                    // CornerRadius 20 is half of the 40-unit size, which makes the frame a circle.
                    // Padding 0 lets the image fill it.
                    FrameCircular _frameImgAtletica = new FrameCircular()
                    {
                        WidthRequest = 40,
                        HeightRequest = 40,
                        CornerRadius = 20,
                        HasShadow = true,
                        BackgroundColor = Color.White,
                        Padding = 0,
                        Margin = 5,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    };

                    Image imgAtletica = new Image();
                    imgAtletica.WidthRequest = 40;
                    imgAtletica.HeightRequest = 40;
                    imgAtletica.SetBinding(Image.SourceProperty, "Imagem");

                    _frameImgAtletica.Content = imgAtletica;


                    grid.Children.Add(_frameImgAtletica, 1, 0);

                    Label lblNome = new Label { FontSize = 11, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center };
                    lblNome.SetBinding(Label.TextProperty, "Nome");
                    lblNome.SetBinding(Label.TextColorProperty, "CorTexto");
                    grid.Children.Add(lblNome, 2, 0);

                    // Spanning two columns gives the name columns 2 and 3, so column 3 holds no
                    // other child.
                    Grid.SetColumnSpan(lblNome, 2);

                    Label lblPercentual = new Label { FontAttributes = FontAttributes.Bold, FontSize = 10, VerticalOptions = LayoutOptions.Center };
                    lblPercentual.SetBinding(Label.TextProperty, "TorcidaPercentual");
                    lblPercentual.SetBinding(Label.TextColorProperty, "CorTexto");
                    grid.Children.Add(lblPercentual, 4, 0);

                    // Transparent background and border leave only the medal image visible in the
                    // 30-unit circle, which has radius 15.
                    FrameCircular _frameImgMedalha = new FrameCircular()
                    {
                        WidthRequest = 30,
                        HeightRequest = 30,
                        CornerRadius = 15,
                        HasShadow = true,
                        BackgroundColor = Color.Transparent,
                        BorderColor = Color.Transparent,
                        Padding = 0,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                    };

                    Image imgMedalha = new Image();
                    imgMedalha.WidthRequest = 30;
                    imgMedalha.HeightRequest = 30;
                    imgMedalha.SetBinding(Image.SourceProperty, "Medalha");

                    _frameImgMedalha.Content = imgMedalha;
                    grid.Children.Add(_frameImgMedalha, 5, 0);
                    frame.Content = grid;

                    return frame;
                })
            };

            return list;
        }
    }
}
