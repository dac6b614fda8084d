// Stand-in for Syncfusion's SfListView: a plain Xamarin.Forms view that builds one child per item
// of ItemsSource from ItemTemplate; tapping a child selects its item and raises SelectionChanged.
using System;
using System.Collections;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    /// <summary>
    /// The properties SelectionMode, AutoFitMode, LayoutManager, ItemSize and
    /// SelectionBackgroundColor are stored but never read. A tap selects its item even with
    /// SelectionMode None, unlike Syncfusion's list view, which honours these settings.
    /// </summary>
    public enum SelectionMode { None, Single, Multiple }

    public enum AutoFitMode { None, Height }

    public enum Orientation { Vertical, Horizontal }

    public class LayoutBase { }

    public class LinearLayout : LayoutBase { }

    public class SfListView : ContentView
    {
        IEnumerable Itens;
        DataTemplate Template;
        Orientation Orientacao;

        public event EventHandler SelectionChanged;

        public object SelectedItem { get; set; }
        public SelectionMode SelectionMode { get; set; } = SelectionMode.Single;
        public AutoFitMode AutoFitMode { get; set; }
        public LayoutBase LayoutManager { get; set; }
        public double ItemSize { get; set; }
        public Color SelectionBackgroundColor { get; set; }

        public IEnumerable ItemsSource
        {
            get { return Itens; }
            set { Itens = value; Construir(); }
        }

        public DataTemplate ItemTemplate
        {
            get { return Template; }
            set { Template = value; Construir(); }
        }

        public Orientation Orientation
        {
            get { return Orientacao; }
            set { Orientacao = value; Construir(); }
        }

        /// <summary>
        /// The list is rebuilt only when a property is assigned, so items added later to an
        /// observable ItemsSource are not shown, unlike Syncfusion's list view.
        /// </summary>
        void Construir()
        {
            var _stack = new StackLayout { Orientation = Orientacao == Orientation.Horizontal ? StackOrientation.Horizontal : StackOrientation.Vertical };
            if (Itens != null && Template != null)
            {
                foreach (var _item in Itens)
                {
                    var _conteudo = Template.CreateContent();
                    var _view = _conteudo is ViewCell _cell ? _cell.View : (Xamarin.Forms.View)_conteudo;
                    _view.BindingContext = _item;
                    var _toque = new TapGestureRecognizer();
                    _toque.Tapped += (s, e) =>
                    {
                        SelectedItem = _item;
                        SelectionChanged?.Invoke(this, EventArgs.Empty);
                    };
                    _view.GestureRecognizers.Add(_toque);
                    _stack.Children.Add(_view);
                }
            }
            Content = _stack;
        }
    }
}
