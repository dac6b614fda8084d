// Stand-in for the phone platform's screen: keeps the modal stack, shows the top page (popups, else
// modals, else MainPage), sends Appearing/Disappearing, answers alerts, plays the renderers' part
// for CarouselView and WebView, and gives a text shell that prints the screen after each command.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BrimeVel.Host
{
    /// <summary>
    /// The platform's side of Application.NavigationProxy: the modal stack.
    /// </summary>
    class PilhaModal : INavigation
    {
        public readonly List<Page> Modais = new List<Page>();

        public IReadOnlyList<Page> ModalStack => Modais;
        public IReadOnlyList<Page> NavigationStack => new List<Page>();

        public Task PushModalAsync(Page page) => PushModalAsync(page, true);

        public Task PushModalAsync(Page page, bool animated)
        {
            Modais.Add(page);
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);

        public Task<Page> PopModalAsync(bool animated)
        {
            var _pagina = Modais[Modais.Count - 1];
            Modais.RemoveAt(Modais.Count - 1);
            return Task.FromResult(_pagina);
        }

        public void InsertPageBefore(Page page, Page before) => throw new NotSupportedException();
        public Task<Page> PopAsync() => throw new NotSupportedException();
        public Task<Page> PopAsync(bool animated) => throw new NotSupportedException();
        public Task PopToRootAsync() => throw new NotSupportedException();
        public Task PopToRootAsync(bool animated) => throw new NotSupportedException();
        public Task PushAsync(Page page) => throw new NotSupportedException();
        public Task PushAsync(Page page, bool animated) => throw new NotSupportedException();
        public void RemovePage(Page page) => throw new NotSupportedException();
    }

    /// <summary>
    /// One thing on screen that a command can reach.
    /// </summary>
    class Alvo
    {
        public Element Elemento;
        public List<string> Chaves = new List<string>();
        public Action Tocar;
    }

    public class Tela
    {
        static readonly object TravaLog = new object();
        static StringBuilder Log = new StringBuilder();
        static readonly HttpClient ClienteWeb = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        static bool Inscrito;
        // MessagingCenter keeps its subscribers weakly: this one lives as long as the process.
        static readonly object Assinante = new object();

        readonly Despachante Principal;
        readonly PilhaModal Modal = new PilhaModal();
        readonly List<Page> Exibidas = new List<Page>();
        readonly ConditionalWeakTable<WebView, string> Carregadas = new ConditionalWeakTable<WebView, string>();
        readonly ConditionalWeakTable<CarouselView, object> Carrosseis = new ConditionalWeakTable<CarouselView, object>();
        public Application App { get; private set; }
        List<Alvo> Alvos = new List<Alvo>();
        StringBuilder Saida;

        public static void Registrar(string _linha)
        {
            lock (TravaLog)
                Log.AppendLine(_linha);
        }

        /// <summary>
        /// Starts the application through _criar (new App()) on the main thread, as a phone does.
        /// </summary>
        public Tela(Func<Application> _criar)
        {
            Plataforma.Iniciar();
            Principal = Plataforma.Principal;
            Principal.Invocar(() =>
            {
                foreach (var _popup in PopupNavigation.Instance.PopupStack.ToList())
                    PopupNavigation.Instance.RemovePageAsync(_popup);
                if (!Inscrito)
                {
                    Inscrito = true;
                    MessagingCenter.Subscribe<Page, AlertArguments>(Assinante, Page.AlertSignalName, (_pagina, _alerta) =>
                    {
                        Registrar("ALERTA: " + _alerta.Title + ": " + _alerta.Message + " [" + (_alerta.Accept ?? _alerta.Cancel) + "]");
                        // Every alert is answered at once, giving true whenever it has an accept
                        // button, so a two-button alert always counts as accepted. On a phone,
                        // DisplayAlert waits for the user's tap.
                        _alerta.SetResult(_alerta.Accept != null);
                    });
                    MessagingCenter.Subscribe<Page, ActionSheetArguments>(Assinante, Page.ActionSheetSignalName, (_pagina, _folha) =>
                    {
                        // The first button, or else the cancel text, is chosen without waiting. On
                        // a phone the action sheet waits for the user's choice.
                        var _escolha = _folha.Buttons?.FirstOrDefault() ?? _folha.Cancel;
                        Registrar("OPCOES: " + _folha.Title + " [" + _escolha + "]");
                        _folha.SetResult(_escolha);
                    });
                }
                App = _criar();
                App.NavigationProxy.Inner = Modal;
                App.SendStart();
                return true;
            });
            AguardarOcioso();
        }

        /// <summary>
        /// Runs one shell command and returns what happened and the screen after it.
        /// </summary>
        public string Executar(string _comando)
        {
            var _partes = (_comando ?? "").Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string _erro = null;
            if (_partes.Length > 0)
            {
                string _resto = _partes.Length > 1 ? _partes[1] : "";
                try
                {
                    switch (_partes[0])
                    {
                        case "show":
                            break;
                        case "wait":
                            Thread.Sleep(TimeSpan.FromSeconds(double.Parse(_resto, CultureInfo.InvariantCulture)));
                            break;
                        case "quit":
                            return "";
                        default:
                            _erro = Principal.Invocar(() => Acao(_partes[0], _resto));
                            break;
                    }
                }
                catch (Exception _excecao)
                {
                    _erro = _excecao.Message;
                }
            }
            AguardarOcioso();
            var _texto = Principal.Invocar(() => Desenhar(), true);
            string _log;
            lock (TravaLog)
            {
                _log = Log.ToString();
                Log.Clear();
            }
            return (_erro != null ? "? " + _erro + "\n" : "") + _log + _texto;
        }

        void AguardarOcioso()
        {
            var _limite = DateTime.UtcNow.AddSeconds(20);
            while (DateTime.UtcNow < _limite)
            {
                Thread.Sleep(50);
                if (Principal.Invocar(() => Atualizar(), true))
                    Principal.UltimaAtividade = DateTime.UtcNow;
                else if (Principal.Ocioso)
                    return;
            }
        }

        string Acao(string _verbo, string _resto)
        {
            Desenhar();
            var _argumentos = _resto.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string _nome = _argumentos.Length > 0 ? _argumentos[0] : "";
            string _valor = _argumentos.Length > 1 ? _argumentos[1] : "";
            switch (_verbo)
            {
                case "tap":
                    {
                        int _n = 1;
                        var _ultimo = _resto.LastIndexOf(' ');
                        if (_ultimo > 0 && int.TryParse(_resto.Substring(_ultimo + 1), out var _indice))
                        {
                            _n = _indice;
                            _resto = _resto.Substring(0, _ultimo);
                        }
                        var _alvos = Encontrar(_resto).Where(_a => _a.Tocar != null).ToList();
                        if (_alvos.Count < _n)
                            return "nothing to tap: " + _resto;
                        _alvos[_n - 1].Tocar();
                        return null;
                    }
                case "type":
                    {
                        var _entrada = Primeiro<InputView>(_nome);
                        if (_entrada == null)
                            return "no entry: " + _nome;
                        _entrada.Text = _valor;
                        return null;
                    }
                case "enter":
                    {
                        var _entrada = Primeiro<InputView>(_nome);
                        if (_entrada is Entry _entry)
                            _entry.SendCompleted();
                        else if (_entrada is Editor _editor)
                            _editor.SendCompleted();
                        else
                            return "no entry: " + _nome;
                        return null;
                    }
                case "pick":
                    {
                        var _picker = Primeiro<Picker>(_nome);
                        if (_picker == null)
                            return "no picker: " + _nome;
                        var _itens = _picker.Items.ToList();
                        _picker.SelectedIndex = _itens.Contains(_valor) ? _itens.IndexOf(_valor) : int.Parse(_valor);
                        return null;
                    }
                case "date":
                    {
                        var _data = Primeiro<DatePicker>(_nome);
                        if (_data == null)
                            return "no date picker: " + _nome;
                        _data.Date = DateTime.ParseExact(_valor, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                        return null;
                    }
                case "menu":
                    {
                        var _menu = Cadeia().OfType<MasterDetailPage>().LastOrDefault();
                        if (_menu == null)
                            return "no menu here";
                        _menu.IsPresented = true;
                        return null;
                    }
                case "back":
                    Voltar();
                    return null;
                default:
                    return "unknown command: " + _verbo;
            }
        }

        void Voltar()
        {
            var _popups = PopupNavigation.Instance.PopupStack;
            if (_popups.Count > 0)
            {
                var _popup = _popups[_popups.Count - 1];
                if (!_popup.SendBackButtonPressed())
                    PopupNavigation.Instance.RemovePageAsync(_popup);
                return;
            }
            var _menu = Cadeia().OfType<MasterDetailPage>().LastOrDefault();
            if (_menu != null && _menu.IsPresented)
            {
                _menu.IsPresented = false;
                return;
            }
            if (!Raiz().SendBackButtonPressed() && Modal.Modais.Count > 0)
                App.MainPage.Navigation.PopModalAsync();
        }

        IEnumerable<Alvo> Encontrar(string _chave)
        {
            var _exatos = Alvos.Where(_a => _a.Chaves.Contains(_chave)).ToList();
            return _exatos.Count > 0 ? _exatos : Alvos.Where(_a => _a.Chaves.Any(_c => _c.Contains(_chave)));
        }

        T Primeiro<T>(string _nome) where T : Element => Encontrar(_nome).Select(_a => _a.Elemento).OfType<T>().FirstOrDefault();

        Page Raiz() => Modal.Modais.Count > 0 ? Modal.Modais[Modal.Modais.Count - 1] : App.MainPage;

        /// <summary>
        /// Every page that is in view, the master and the detail of a side menu alike.
        /// </summary>
        List<Page> Cadeia()
        {
            var _lista = new List<Page>();
            void Descer(Page _pagina)
            {
                if (_pagina == null)
                    return;
                _lista.Add(_pagina);
                if (_pagina is NavigationPage _navegacao)
                    Descer(_navegacao.CurrentPage);
                else if (_pagina is MasterDetailPage _menu)
                {
                    Descer(_menu.Master);
                    Descer(_menu.Detail);
                }
            }
            Descer(Raiz());
            return _lista;
        }

        /// <summary>
        /// The page drawn: the master while the side menu is open, else the detail.
        /// </summary>
        Page Folha()
        {
            var _pagina = Raiz();
            while (true)
            {
                if (_pagina is NavigationPage _navegacao && _navegacao.CurrentPage != null)
                    _pagina = _navegacao.CurrentPage;
                else if (_pagina is MasterDetailPage _menu)
                    _pagina = _menu.IsPresented ? _menu.Master : _menu.Detail;
                else
                    return _pagina;
            }
        }

        /// <summary>
        /// Sends Appearing and Disappearing as pages come and go, and plays the renderers' part.
        /// Returns true when it changed something.
        /// </summary>
        bool Atualizar()
        {
            bool _mudou = false;
            var _cadeia = Cadeia();
            foreach (var _pagina in Exibidas.Where(_p => !_cadeia.Contains(_p)).ToList())
            {
                _pagina.SendDisappearing();
                _mudou = true;
            }
            foreach (var _pagina in _cadeia.Where(_p => !Exibidas.Contains(_p)))
            {
                _pagina.IsPlatformEnabled = true;
                _pagina.SendAppearing();
                _mudou = true;
            }
            Exibidas.Clear();
            Exibidas.AddRange(_cadeia);
            var _popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (_popup != null && !_popup.IsPlatformEnabled)
            {
                _popup.IsPlatformEnabled = true;
                _mudou = true;
            }
            foreach (var _elemento in Visiveis(Folha()).Concat(_popup != null ? Visiveis(_popup) : Enumerable.Empty<Element>()))
            {
                if (_elemento is CarouselView _carrossel)
                    _mudou |= Carrossel(_carrossel);
                else if (_elemento is WebView _web && _web.Source is UrlWebViewSource _fonte && _fonte.Url != null)
                {
                    if (!Carregadas.TryGetValue(_web, out var _url) || _url != _fonte.Url)
                    {
                        Carregadas.AddOrUpdate(_web, _fonte.Url);
                        CarregarWeb(_web, _fonte.Url);
                        _mudou = true;
                    }
                }
            }
            return _mudou;
        }

        /// <summary>
        /// Without a renderer CurrentItem stays null; here it follows Position.
        /// </summary>
        bool Carrossel(CarouselView _carrossel)
        {
            object ItemAtual() => _carrossel.ItemsSource?.Cast<object>().ElementAtOrDefault(_carrossel.Position);
            if (!Carrosseis.TryGetValue(_carrossel, out _))
            {
                Carrosseis.Add(_carrossel, null);
                _carrossel.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == CarouselView.PositionProperty.PropertyName && _carrossel.CurrentItem != ItemAtual())
                        _carrossel.CurrentItem = ItemAtual();
                };
            }
            if (_carrossel.CurrentItem == null && ItemAtual() != null)
            {
                _carrossel.CurrentItem = ItemAtual();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads a web view's URL, following redirects by hand so that each URL is announced.
        /// </summary>
        async void CarregarWeb(WebView _web, string _url)
        {
            string _atual = _url;
            try
            {
                for (int _i = 0; _i < 10; _i++)
                {
                    var _navegando = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, _web.Source, _atual);
                    _web.SendNavigating(_navegando);
                    if (_navegando.Cancel)
                        return;
                    // Only the HTTP responses are fetched. The page is never rendered and no
                    // script runs, unlike a phone's web view. A 3xx without Location, an error
                    // status, or more than 10 redirects all end in a Navigated with Failure.
                    var _resposta = await ClienteWeb.GetAsync(_atual);
                    if ((int)_resposta.StatusCode >= 300 && (int)_resposta.StatusCode < 400 && _resposta.Headers.Location != null)
                    {
                        var _destino = _resposta.Headers.Location;
                        _atual = _destino.IsAbsoluteUri ? _destino.OriginalString : new Uri(new Uri(_atual), _destino).ToString();
                        continue;
                    }
                    _resposta.EnsureSuccessStatusCode();
                    _web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, _web.Source, _atual, WebNavigationResult.Success));
                    return;
                }
                throw new HttpRequestException("too many redirects");
            }
            catch (Exception)
            {
                _web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, _web.Source, _atual, WebNavigationResult.Failure));
            }
        }

        static IEnumerable<Element> Filhos(Element _elemento)
        {
            return ((IElementController)_elemento).LogicalChildren;
        }

        static bool Visivel(Element _elemento) => !(_elemento is VisualElement _visual) || _visual.IsVisible;

        static IEnumerable<Element> Visiveis(Element _elemento)
        {
            if (!Visivel(_elemento))
                yield break;
            yield return _elemento;
            foreach (var _filho in Filhos(_elemento))
                foreach (var _e in Visiveis(_filho))
                    yield return _e;
        }

        string Desenhar()
        {
            Saida = new StringBuilder();
            Alvos = new List<Alvo>();
            var _folha = Folha();
            Linha(0, "== " + (_folha?.Title ?? _folha?.GetType().Name) + " ==");
            foreach (var _item in _folha?.ToolbarItems ?? new List<ToolbarItem>())
            {
                var _texto = _item.Text ?? (_item.IconImageSource as FileImageSource)?.File;
                var _ti = _item;
                Registrar(1, "Toolbar: " + _texto, _item, new[] { _texto }, () => ((IMenuItemController)_ti).Activate());
            }
            if (_folha != null)
                Escrever(_folha, 0, null);
            var _popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (_popup != null)
            {
                Linha(0, "== popup " + _popup.GetType().Name + " ==");
                Escrever(_popup, 0, null);
            }
            return Saida.ToString();
        }

        void Linha(int _nivel, string _texto)
        {
            Saida.Append(new string(' ', _nivel * 2)).AppendLine(_texto);
        }

        void Registrar(int _nivel, string _texto, Element _elemento, IEnumerable<string> _chaves, Action _tocar)
        {
            var _alvo = new Alvo { Elemento = _elemento, Tocar = _tocar };
            if (!string.IsNullOrEmpty(_elemento.StyleId))
                _alvo.Chaves.Add(_elemento.StyleId);
            _alvo.Chaves.AddRange(_chaves.Where(_c => !string.IsNullOrEmpty(_c)));
            Alvos.Add(_alvo);
            if (_texto != null)
                Linha(_nivel, _texto + (_tocar != null ? " [" + (_elemento.StyleId ?? "tap") + "]" : ""));
        }

        static string Fonte(ImageSource _fonte)
        {
            switch (_fonte)
            {
                case FileImageSource _arquivo: return _arquivo.File;
                case UriImageSource _uri: return _uri.Uri?.ToString();
                case null: return null;
                default: return "(stream)";
            }
        }

        /// <summary>
        /// Writes an element and what it holds; _tocar is the tap of the nearest tappable ancestor.
        /// </summary>
        void Escrever(Element _elemento, int _nivel, Action _tocar)
        {
            if (!Visivel(_elemento))
                return;
            // As on a phone, a disabled view takes no tap, and a tap fires every tap recognizer.
            var _gestos = (_elemento as Xamarin.Forms.View)?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            bool _gesto = _gestos?.Count > 0;
            if (_gesto)
            {
                var _view = (Xamarin.Forms.View)_elemento;
                _tocar = _view.IsEnabled ? () => _gestos.ForEach(_g => _g.SendTapped(_view)) : (Action)null;
            }
            switch (_elemento)
            {
                case Label _label:
                    {
                        var _texto = _label.FormattedText != null ? string.Concat(_label.FormattedText.Spans.Select(_s => _s.Text)) : _label.Text;
                        Registrar(_nivel, "Label: " + _texto, _label, new[] { _texto }, _tocar);
                        return;
                    }
                case Button _botao:
                    Registrar(_nivel, "Button: " + _botao.Text, _botao, new[] { _botao.Text }, () => _botao.SendClicked());
                    return;
                case InputView _entrada:
                    {
                        var _placeholder = (_entrada as Entry)?.Placeholder ?? (_entrada as Editor)?.Placeholder;
                        Registrar(_nivel, "Entry " + _entrada.StyleId + " (" + _placeholder + "): " + _entrada.Text, _entrada, new[] { _placeholder }, null);
                        return;
                    }
                case Picker _picker:
                    Registrar(_nivel, "Picker " + _picker.StyleId + " (" + _picker.Title + "): " + _picker.SelectedItem + " | " + string.Join(", ", _picker.Items), _picker, new[] { _picker.Title }, null);
                    return;
                case DatePicker _data:
                    Registrar(_nivel, "DatePicker " + _data.StyleId + ": " + _data.Date.ToString("yyyy-MM-dd"), _data, new string[0], null);
                    return;
                case Image _imagem:
                    {
                        var _fonte = Fonte(_imagem.Source);
                        Registrar(_nivel, "Image: " + _fonte, _imagem, new[] { _fonte }, _tocar);
                        return;
                    }
                case WebView _web:
                    Registrar(_nivel, "WebView: " + (_web.Source as UrlWebViewSource)?.Url, _web, new string[0], null);
                    return;
                case ListView _lista:
                    {
                        var _itens = _lista.TemplatedItems;
                        for (int _i = 0; _i < _itens.Count; _i++)
                        {
                            var _celula = _itens[_i];
                            int _indice = _i;
                            Action _tocarItem = () => _lista.NotifyRowTapped(_indice, _celula);
                            Registrar(_nivel, "- item " + (_i + 1), _lista, new string[0], null);
                            if (_celula is ViewCell _viewCell)
                                Escrever(_viewCell.View, _nivel + 1, _tocarItem);
                            else if (_celula is TextCell _textCell)
                                Registrar(_nivel + 1, "Label: " + _textCell.Text, _lista, new[] { _textCell.Text }, _tocarItem);
                        }
                        return;
                    }
                case CarouselView _carrossel:
                    {
                        Registrar(_nivel, "Carousel " + _carrossel.StyleId + ": item " + (_carrossel.Position + 1), _carrossel, new string[0], null);
                        if (_carrossel.CurrentItem != null && _carrossel.ItemTemplate != null)
                        {
                            var _view = (Xamarin.Forms.View)_carrossel.ItemTemplate.CreateContent();
                            _view.BindingContext = _carrossel.CurrentItem;
                            Escrever(_view, _nivel + 1, null);
                        }
                        return;
                    }
                case SfListView _sfLista:
                    Registrar(_nivel, "List " + _sfLista.StyleId + ":", _sfLista, new string[0], null);
                    break;
                default:
                    if (_gesto)
                        Registrar(_nivel, "Tap", _elemento, new string[0], _tocar);
                    break;
            }
            foreach (var _filho in Filhos(_elemento))
                Escrever(_filho, _nivel + (_gesto || _elemento is SfListView ? 1 : 0), _tocar);
        }
    }
}
