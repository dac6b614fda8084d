/*
 * Builds and runs a chat screen inside a host Grid: a row of tabs for the given chat names, a
 * scrolling column of messages, and a text entry with a send button. On construction it checks the
 * names, builds the controls, shows a loading popup, attaches itself to the user's WebSocket
 * object and requests the selected chat's history. History arrives in pages through ReceberChat,
 * which stores each message and asks for the next page. CarregarChatDoBanco redraws the chat from
 * the local database and closes the popup. Live messages, like counts and removals update both the
 * database and the drawn messages.
 */
using System;
using System.Collections.Generic;
using BrimeVel.Model;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using BrimeVel.View.Menu;

namespace BrimeVel.View.Customs
{
    /// <summary>
    /// Classe do componente de chat do aplicativo
    /// </summary>
    public class ChatView
    {
        //Variaveis de controle
        StackLayout Menu, Chat;
        ScrollView ChatScroll;
        Grid GridEntry;
        Entry EntryMessage;
        Frame FrameMessage, FrameSend;
        /// <summary>
        /// The position of each name is the chat id used by PegarIdPorNomeChat and
        /// PegarNomePorIdChat, and it matches the tab order.
        /// </summary>
        List<string> ChatNomes;
        ChatTipo Tipo;
        /// <summary>
        /// TitulosCores and TitulosNomes hold each tab's frame and label at the tab's index.
        /// FramesMensagensNaoEnviadas pairs each red pending frame with its text, at the same index
        /// in MensagensNaoEnviadas.
        /// </summary>
        List<Frame> TitulosCores, FramesMensagensNaoEnviadas;
        /// <summary>
        /// Index into ChatNomes of the open chat. Tab taps set it, and EnviarMensagem sends to it.
        /// </summary>
        public int ChatSelecionado;
        /// <summary>
        /// ListLikeMensagens, ListStackLike, ListMensagens and ListFrameMensagem are parallel.
        /// InserirMensagemChat appends to all four together, so one index finds a message's data,
        /// frame, like label and like row.
        /// </summary>
        List<Label> TitulosNomes, ListLikeMensagens;
        List<string> MensagensNaoEnviadas;
        List<StackLayout> ListStackLike;
        List<Mensagem> ListMensagens;
        List<Frame> ListFrameMensagem;
        public ChatPage Page;
        User User;
        public Grid View { get; set; }
        /// <summary>
        /// One popup instance is reused. It is pushed at startup and on every tab tap, and it is
        /// closed by CarregarChatDoBanco.
        /// </summary>
        public PopUps.LoadPage Load;
        /// <summary>
        /// Counts the messages stored during a history load for the popup text. It grows across
        /// pages until CarregarChatDoBanco resets it.
        /// </summary>
        int loadCount;
 
        /// <summary>
        /// Construtor da view de Chat
        /// Caso seja fornecida uma lista de 0 elementos gera exceção
        /// </summary>
        /// <param name="_chats">Lista de chats habilitados</param>
        /// <param name="_view">View do xaml para incorporar o chat</param>
        /// <param name="_tipo">Tipo de chat a ser exibido - Default = Simples, mensagem Recebida e Enviada</param>
        public ChatView(List<string> _chats, ChatPage _page, Grid _view, User _user, ChatTipo _tipo = ChatTipo.Simples, int _posicaoInicial = 0)
        {
            View = _view;
            Page = _page;
            Tipo = _tipo;
            User = _user;
            ChatNomes = _chats;
            // Validacao runs before any control is built, so an empty list makes the constructor
            // throw.
            Validacao();
            // IniciarChat is async void, so the constructor returns once the popup push starts.
            // The socket setup and the chat request run after that await.
            IniciarChat(_posicaoInicial);
        }

        /// <summary>
        /// Toda lógica inicial para o LoadPage e criação de todas as variáveis locais
        /// </summary>
        private async void IniciarChat(int _posicaoInicial)
        {
            IniciarVariaveis(_posicaoInicial);
            Load = new PopUps.LoadPage();
            await Page.Navigation.PushPopupAsync(Load);
            // The socket object is kept on User. An existing one is handed this view through
            // AtualizarChatView instead of being created again.
            if (User.WebSocket == null)
            {
                User.WebSocket = new ViewModel.WSRequests(this);
            }
            else
            {
                User.WebSocket.AtualizarChatView(this);
            }

            // Highlights the current tab and sends the first history request, which starts the
            // page loop.
            SelecionarChat(ChatNomes[ChatSelecionado]);
        }

        /// <summary>
        /// Rebuilds the open chat from the local database and ends the loading phase. The four
        /// parallel lists are cleared together so that they stay aligned.
        /// </summary>
        public void CarregarChatDoBanco(string _chat)
        {
            // The screen is rebuilt from scratch, and the parallel message lists with it.
            Chat.Children.Clear();
            ListFrameMensagem.Clear();
            ListLikeMensagens.Clear();
            ListStackLike.Clear();
            ListMensagens.Clear();
            using (AcessoDados BaseDados = new AcessoDados())
            {
                var result = BaseDados.GetChat(_chat);
                // A fixed notice goes first. Its type is enterChat, so it is drawn centred and
                // never enters the parallel lists.
                InserirMensagemChat(new Mensagem("Infelizmente ainda não é possível carregar o histórico do chat, aguarde a próxima versão ;)", MensagemTipo.enterChat, "", false, "", -1, -1, "", "", 0, ""), PegarIdPorNomeChat(_chat), true);
                foreach (MessageChatDatabase Msg in result)
                {
                    // Ownership is decided by comparing emails, and the stored liked state is
                    // copied onto the message.
                    InserirMensagemChat(new Mensagem(Msg.Message, (MensagemTipo)Msg.Type, Msg.OwnerName, false, Msg.OwnerEmail, Msg.Id, Msg.IdAtletica, "", Msg.Data, Msg.Likes, Msg.OwnerPhoto) { isLiked = Msg.IsLiked }, PegarIdPorNomeChat(_chat), Msg.OwnerEmail == User.Email);
                }
            }
            // Closing the popup, zeroing the counter and blanking the text leave Load ready to be
            // pushed again by a tab tap.
            Load.Close();
            loadCount = 0;
            Load.AtualizarTexto("");

        }

        /// <summary>
        /// Inicializando variaveis
        /// </summary>
        public void IniciarVariaveis(int _posicaoInicial)
        {
            // One tab is built per name, in list order, so tab index and chat index agree.
            Menu = new StackLayout
            {
                BackgroundColor = User.Inter.CorFundo,
                Orientation = StackOrientation.Horizontal,
            };
            TitulosCores = new List<Frame>();
            TitulosNomes = new List<Label>();
            foreach (string s in ChatNomes)
            {
                var Titulo = new Frame
                {
                    HasShadow = false,
                    CornerRadius = 10,
                    BackgroundColor = User.Inter.CorFundo,
                    BorderColor = Color.Transparent,
                    Padding = 5,
                    Margin = 5,
                };
                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += async (sender, e) =>
                {
                    // The tapped frame's position in TitulosCores gives the chat index, which also
                    // indexes TitulosNomes and ChatNomes. The shared Load popup is shown again
                    // before the new chat is requested.
                    int _index = TitulosCores.IndexOf((Frame)sender);
                    await Page.Navigation.PushPopupAsync(Load);
                    ChatSelecionado = _index;
                    SelecionarChat(TitulosNomes[_index].Text);
                };
                Titulo.GestureRecognizers.Add(tapGesture);
                TitulosCores.Add(Titulo);
                var TituloText = new Label
                {
                    Text = s,
                    TextColor = User.Inter.CorTexto,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                };
                // The tab named "Geral" starts highlighted. SelecionarChat restyles the tabs when
                // the selection runs.
                if (s == "Geral")
                {

                    Titulo.BackgroundColor = Color.White;
                    TituloText.TextColor = Color.Black;
                }
                TitulosNomes.Add(TituloText);
                Titulo.Content = TituloText;
                Menu.Children.Add(Titulo);
            }
            // Messages are stacked here in the order they are inserted, inside ChatScroll.
            Chat = new StackLayout
            {
                Padding = 10,
            };
            ChatScroll = new ScrollView();
            ChatScroll.Content = Chat;


            // These lists are created once. Later redraws clear them instead of replacing them.
            FramesMensagensNaoEnviadas = new List<Frame>();
            MensagensNaoEnviadas = new List<string>();
            ListLikeMensagens = new List<Label>();
            ListStackLike = new List<StackLayout>();
            ListMensagens = new List<Mensagem>();
            ListFrameMensagem = new List<Frame>();
            //Inicio a gerar os componentes e posiciona-los dentro da grid presenteda na View;
            GerarView();

        }
        /// <summary>
        /// Shows the selected tab as white with black text and returns the other tab to the theme
        /// colours, then requests the chat's history.
        /// </summary>
        private void SelecionarChat(string _chat)
        {
            // Only tabs 0 and 1 are restyled; Validacao accepts a single chat, which has no tab 1.
            if (ChatNomes.IndexOf(_chat) == 0)
            {
                TitulosNomes[0].TextColor = Color.Black;
                TitulosCores[0].BackgroundColor = Color.White;
                if (TitulosNomes.Count > 1)
                {
                    TitulosNomes[1].TextColor = User.Inter.CorTexto;
                    TitulosCores[1].BackgroundColor = User.Inter.CorFundo;
                }
            }
            else
            {
                TitulosNomes[1].TextColor = Color.Black;
                TitulosCores[1].BackgroundColor = Color.White;
                TitulosNomes[0].TextColor = User.Inter.CorTexto;
                TitulosCores[0].BackgroundColor = User.Inter.CorFundo;
            }
            PedirChat(_chat);
        }

        /// <summary>
        /// Método para pedir o chat
        /// </summary>
        /// <param name="_chat">Nome da Associação para pedir o chat</param>
        public void PedirChat(string _chat)
        {
            using (AcessoDados BaseDados = new AcessoDados())
            {
                // The last stored id goes with the request, so each page request carries the
                // position reached so far.
                int Id = BaseDados.GetLastIdChat(_chat);
                // requestChat asks for the chat history; ReceberChat saves each page and calls
                // PedirChat again to ask for the next one.
                User.WebSocket.AddRequest(new ChatProtocol((int)MensagemTipo.requestChat, _chat, Id));
            }
        }

        /// <summary>
        /// Método para pedir lista de likes de uma mensagem
        /// </summary>
        /// <param name="_chat">Nome da Associação para pedir a mensagem</param>
        /// <param name="_id">Id da mensagem</param>
        public void PedirLikes(string _chat, int _id)
        {
            // Likes are requested by message id within the named chat.
            User.WebSocket.AddRequest(new ChatProtocol((int)MensagemTipo.requestNumberLikes, _chat, _id));
        }

        /// <summary>
        /// Validando as lógicas da View
        /// </summary>
        private void Validacao()
        {
            // Only an empty list is rejected. Duplicate names are accepted, and PegarIdPorNomeChat
            // then returns the first of them.
            if (ChatNomes.Count == 0)
                throw new Exception("ChatView deve ter pelo menos 1 chat.");
        }

        /// <summary>
        /// Gerando os componentes e posicionando dentro da View
        /// </summary>
        private void GerarView()
        {
            // The host Grid is filled in column 0 with rows 0, 1 and 2: tabs, messages, then the
            // entry row.
            View.Children.Add(Menu, 0, 0);
            View.Children.Add(ChatScroll, 0, 1);

            GridEntry = new Grid
            {
                Padding = new Thickness(10, 0, 10, 5),
            };
            // The star column holds the entry and the auto column holds the send button. The send
            // button starts hidden, so its column takes no width.
            GridEntry.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            GridEntry.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

            FrameMessage = new Frame
            {
                BackgroundColor = Color.White,
                HasShadow = true,
                CornerRadius = 10,
                Padding = 1,
            };
            EntryMessage = new Entry
            {
                BackgroundColor = Color.White,
                Placeholder = "Mensagem...",
                Margin = 1,
            };
            // TextChanged toggles the send button, and Completed sends when the keyboard's enter
            // is pressed.
            EntryMessage.TextChanged += entryMensagem_TextChanged;
            EntryMessage.Completed += entryMensagem_Completed;
            FrameMessage.Content = EntryMessage;
            FrameSend = new Frame
            {
                BackgroundColor = User.Inter.CorFundo,
                HasShadow = true,
                CornerRadius = 10,
                Padding = 5,
                IsVisible = false
            };
            var tapGestureEnviar = new TapGestureRecognizer();
            // The tap handler uses the same Enviar that the entry's Completed event calls.
            tapGestureEnviar.Tapped += Enviar;
            FrameSend.GestureRecognizers.Add(tapGestureEnviar);
            Label LabelSend = new Label
            {
                Text = "  Enviar  ",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                TextColor = User.Inter.CorTexto,
            };
            FrameSend.Content = LabelSend;


            GridEntry.Children.Add(FrameMessage, 0, 0);
            GridEntry.Children.Add(FrameSend, 1, 0);

            View.Children.Add(GridEntry, 0, 2);

        }

        /// <summary>
        /// Método para inserir uma mensagem no chat
        /// </summary>
        /// <param name="_mensagem">Mensagem a ser posicionada</param>
        /// <param name="_posChat">Chat onde a mensagem será inserida</param>
        /// <param name="_minhaMensagem">Verifica se esta mensagem foi escrita pelo próprio usuário</param>
        private void InserirMensagemChat(Mensagem _mensagem, int _posChat, bool _minhaMensagem, bool _mensagemAindaNaoEnviada = false)
        {
            // Only message and enterChat are drawn. Any other type matches no case, so nothing is
            // drawn.
            switch (_mensagem.Tipo)
            {
                case MensagemTipo.message:


                    var Frame = new Frame
                    {
                        Margin = new Thickness(_minhaMensagem ? 30 : 0, 0, _minhaMensagem ? 0 : 30, 0),
                        CornerRadius = 10,
                        Padding = 5,
                        HasShadow = true,
                        HorizontalOptions = _minhaMensagem ? LayoutOptions.End : LayoutOptions.Start,
                        BackgroundColor = Color.White,
                    };
                    var FrameGesture = new TapGestureRecognizer();
                    // Tapping another user's message opens UserChatPopUp for that message. Taps on
                    // the user's own messages do nothing.
                    FrameGesture.Tapped += async (object s, EventArgs e) =>
                    {
                        if (_mensagem.RemetenteEmail != User.Email)
                            await Page.Navigation.PushPopupAsync(new PopUps.UserChatPopUp(_mensagem, this, User));
                    };

                    Frame.GestureRecognizers.Add(FrameGesture);
                    Grid GridMessage = new Grid();
                    GridMessage.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                    GridMessage.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Absolute) });
                    GridMessage.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    GridMessage.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                    var LabelMensagemNome = new Label
                    {
                        Text = _mensagem.RemetenteNome,
                        TextColor = _mensagem.IdAtletica != -1 && _mensagem.IdAtletica != 0 ? Atletica.GetAtletica(_mensagem.IdAtletica.ToString(), true, "0").CorFundo : Color.Green,
                        FontAttributes = FontAttributes.Bold,
                        HorizontalOptions = LayoutOptions.Start,
                    };

                    var LabelMensagemTexto = new Label
                    {
                        Text = _mensagem.Texto,
                        TextColor = Color.Black,
                        HorizontalOptions = _minhaMensagem ? LayoutOptions.End : LayoutOptions.Start,
                    };

                    // A just-sent message is drawn red and queued by its text until the server
                    // echo confirms it. Drawing then continues below.
                    if (_mensagemAindaNaoEnviada)
                    {
                        Frame.BackgroundColor = Color.FromHex("#E57373");
                        FramesMensagensNaoEnviadas.Add(Frame);
                        MensagensNaoEnviadas.Add(_mensagem.Texto);
                    }
                    else if (_minhaMensagem && FramesMensagensNaoEnviadas.Count > 0)
                    {
                        // This frame is dropped when a pending entry matches, and is turned white
                        // when none does.
                        Frame.BackgroundColor = Color.FromHex("#E57373");
                        // Only the user's own messages confirm a pending one. Matching is by exact
                        // text and IndexOf returns the first entry, so two pending messages with the
                        // same text are confirmed in send order; a confirmed entry leaves the lists
                        // and its drawn message takes the server id.
                        int Index = MensagensNaoEnviadas.IndexOf(_mensagem.Texto);
                        if (Index != -1)
                        {
                            FramesMensagensNaoEnviadas[Index].BackgroundColor = Color.White;
                            // The pending frame's index in ListFrameMensagem is also its index in
                            // ListMensagens. The pending Mensagem, which was sent with id -1,
                            // takes the server id here so that later likes and removals can find
                            // it.
                            int _posicao = ListFrameMensagem.IndexOf(FramesMensagensNaoEnviadas[Index]);
                            if (_posicao != -1)
                                ListMensagens[_posicao].Id = _mensagem.Id;
                            FramesMensagensNaoEnviadas.RemoveAt(Index);
                            MensagensNaoEnviadas.RemoveAt(Index);
                            using (AcessoDados BaseDados = new AcessoDados())
                            {
                                // The server id is recorded in the database against the message
                                // text.
                                BaseDados.InsertIdMsg(_mensagem.Id, _mensagem.Texto);
                            }
                            // Returning here keeps the echoed message from being drawn a second
                            // time.
                            return;
                        }
                        else
                            Frame.BackgroundColor = Color.White;
                    }

                    // The sender name is shown only on other people's messages.
                    if (_minhaMensagem == false)
                        GridMessage.Children.Add(LabelMensagemNome, 0, 0);

                    GridMessage.Children.Add(LabelMensagemTexto, 0, 1);

                    StackLayout stack = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.End,
                        Spacing = 2,
                    };
                    // This method always uses the unselected heart image.
                    Image heart = new Image
                    {
                        Source = "heartUnselected.png",
                        VerticalOptions = LayoutOptions.Center,
                        WidthRequest = 15,
                        HeightRequest = 15,
                    };
                    Label countheart = new Label
                    {
                        Text = _mensagem.Likes.ToString(),
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = Color.Gray
                    };
                    stack.Children.Add(heart);
                    stack.Children.Add(countheart);
                    // Appending to all four lists at once keeps their indexes aligned. Pending
                    // messages are included, and confirmed echoes never reach this point.
                    ListFrameMensagem.Add(Frame);
                    ListLikeMensagens.Add(countheart);
                    ListStackLike.Add(stack);

                    ListMensagens.Add(_mensagem);
                    // The like row stays hidden while there are no likes. ReceberLike shows it
                    // when likes arrive.
                    if (_mensagem.Likes == 0)
                    {
                        stack.IsVisible = false;
                    }
                    GridMessage.Children.Add(stack, 1, 0);


                    var LabelMensagemData = new Label
                    {
                        Text = _mensagem.Data == null ? "" : _mensagem.Data,
                        FontSize = 10,
                        HorizontalOptions = LayoutOptions.End,
                        VerticalOptions = LayoutOptions.End,
                        TextColor = Color.Gray,
                    };
                    GridMessage.Children.Add(LabelMensagemData, 1, 1);

                    Frame.Content = GridMessage;
                    Chat.Children.Add(Frame);
                    // On iOS the offset is computed by hand. For example, with Y 900, height 60
                    // and a scroll height of 800, the target is 900 + 60 - 800 + 20 = 180. No
                    // scroll happens while the frame's Y is below the scroll height.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        if (ChatScroll.Height <= Frame.Y)
                        {
                            ChatScroll.ScrollToAsync(0, Frame.Y + Frame.Height - ChatScroll.Height + 20, true);
                        }
                    }
                    else
                        ChatScroll.ScrollToAsync(Frame, ScrollToPosition.MakeVisible, true);
                    break;
                // A centred, light blue notice. It is kept out of the parallel lists, so likes and
                // removals never find it.
                case MensagemTipo.enterChat:
                    var FrameEnter = new Frame
                    {
                        Margin = new Thickness(30, 0, 30, 0),
                        CornerRadius = 10,
                        Padding = 5,
                        HasShadow = true,
                        HorizontalOptions = LayoutOptions.Center,
                        BackgroundColor = Color.FromHex("#e1f3fb"),
                    };

                    var LabelMensagemEnter = new Label
                    {
                        Text = _mensagem.Texto,
                        HorizontalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalOptions = LayoutOptions.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        FontSize = 10,
                    };

                    FrameEnter.Content = LabelMensagemEnter;
                    Chat.Children.Add(FrameEnter);
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        if (ChatScroll.Height <= FrameEnter.Y)
                        {
                            // This uses the same iOS calculation as for messages, without the
                            // extra 20.
                            ChatScroll.ScrollToAsync(0, FrameEnter.Y + FrameEnter.Height - ChatScroll.Height, true);
                        }
                    }
                    else
                        ChatScroll.ScrollToAsync(FrameEnter, ScrollToPosition.MakeVisible, true);
                    break;
            }
        }

        /// <summary>
        /// Método para enviar uma mensagem
        /// </summary>
        /// <param name="_mensagem">Mensagem a ser enviada</param>
        public async void EnviarMensagem(Mensagem _mensagem)
        {
            // Flagged text only raises an alert and nothing is sent or drawn. The typed text is
            // still lost, because Enviar clears the entry once this method reaches its first
            // await.
            if (Services.FiltroDeMensagem.VerificarMensagem(_mensagem.Texto))
            {
                await Page.DisplayAlert("Erro", "Não aceitamos esse tipo de ofensa no chat, não insista.", "Ok");
            }
            else
            {
                _mensagem.IdAtletica = User.Inter.Id;
                _mensagem.RemetenteFoto = User.Foto;
                // The message is queued for the open chat, named through ChatSelecionado.
                User.WebSocket.AddRequest(new ChatProtocol(_mensagem, PegarNomePorIdChat(ChatSelecionado), 0));
                // It is drawn as pending after being queued, and it stays red until the server
                // echoes it back.
                InserirMensagemChat(_mensagem, ChatSelecionado, true, true); 
            }
        }
        /// <summary>
        /// Método que recebe uma mensagem de um determinado chat e exibe no chat
        /// </summary>
        /// <param name="_mensagem">Mensagem a ser exibida e onde será</param>
        public void ReceberMensagem(Mensagem _mensagem, int _posChat)
        {
            using (AcessoDados BaseDados = new AcessoDados())
            {
                // The message is stored and the chat's last id is advanced before drawing, so a
                // later PedirChat reads this id as the last one.
                MessageChatDatabase Msg = new MessageChatDatabase(_mensagem, PegarNomePorIdChat(_posChat));
                BaseDados.InsertMessage(Msg);
                BaseDados.RefreshLastIdChat(PegarNomePorIdChat(_posChat), _mensagem.Id);
            }
            // The user's own echo goes through the pending-message matching in
            // InserirMensagemChat.
            if (_mensagem.RemetenteEmail == User.Email)
                InserirMensagemChat(_mensagem, _posChat, true);
            else
                InserirMensagemChat(_mensagem, _posChat, false);
        }

        /// <summary>
        /// Método que recebe um chat, o salva no banco e pede a continuação
        /// </summary>
        /// <param name="_mensagens">Lista de mensagens do chat</param>
        /// <param name="_chat">Nome do chat</param>
        public void ReceberChat(List<Mensagem> _mensagens, string _chat)
        {
            int _posChat = PegarIdPorNomeChat(_chat);
            foreach (Mensagem _mensagem in _mensagens)
            {
                // A new database connection is opened for each message in the page.
                using (AcessoDados BaseDados = new AcessoDados())
                {
                    MessageChatDatabase Msg = new MessageChatDatabase(_mensagem, _chat);
                    BaseDados.InsertMessage(Msg);
                    BaseDados.RefreshLastIdChat(_chat, _mensagem.Id);
                    // Each stored message raises the running count shown on the popup, for example
                    // "Carregando 40 mensagens" after two pages of 20.
                    loadCount++;
                    Load.AtualizarTexto("Carregando " + loadCount + " mensagens");
                }

            }

            // PedirChat runs after every page, including an empty one.
            PedirChat(_chat);
        }


        /// <summary>
        /// Método que recebe um like(s) de uma mensagem e o exibe ao usuário
        /// </summary>
        /// <param name="_id_mensagem">Id da Mensagem que recebeu likes</param>
        /// <param name="_likes">Quantidade de likes para uma determinada mensagem</param>
        public void ReceberLike(int _id_mensagem, int _likes, bool _aumentarLike)
        {
            using (AcessoDados BaseDados = new AcessoDados())
            {
                // The database is updated even when the message is not on screen.
                BaseDados.InsertLike(_id_mensagem, _likes, _aumentarLike);
            }

            //Faz a pesquisa para atualizar os likes em tela
            Mensagem Pesquisa = ListMensagens.Find(x => x.Id == _id_mensagem);
            if (Pesquisa != null)
            {
                // With _aumentarLike the value is added to the count, otherwise it replaces it.
                // For example, 3 likes plus an increase of 1 gives 4, while receiving 5 without
                // the flag gives 5.
                Pesquisa.Likes = _aumentarLike ? Pesquisa.Likes + _likes : _likes;
                int index = ListMensagens.IndexOf(Pesquisa);
                ListLikeMensagens[index].Text = Pesquisa.Likes.ToString();
                // The like row is shown when the received value is above zero. This method never
                // hides it again.
                if (_likes > 0)
                    ListStackLike[index].IsVisible = true;
            }

        }

        /// <summary>
        /// Retira mensagem denunciada
        /// </summary>
        /// <param name="_id_mensagem">Id da mensagem denunciada</param>
        public void RetirarMsgDenunciada(int _id_mensagem)
        {
            //Faz a pesquisa para esconder a mensagem em tela
            Mensagem Pesquisa = ListMensagens.Find(x => x.Id == _id_mensagem);
            // The frame is only hidden and stays in the lists, so the other indexes stay aligned.
            if (Pesquisa != null)
            {
                int index = ListMensagens.IndexOf(Pesquisa);
                ListFrameMensagem[index].IsVisible = false;
            }
            else
            {
                Pesquisa = ListMensagens.Find(x => x.Id == _id_mensagem);
                if (Pesquisa != null)
                {
                    int index = ListMensagens.IndexOf(Pesquisa);
                    ListFrameMensagem[index].IsVisible = false;
                }
            }

            using (AcessoDados BaseDados = new AcessoDados())
            {
                // The stored copy is deleted whether or not the message is on screen.
                BaseDados.DeleteMessage(_id_mensagem);
            }

        }

        /// <summary>
        /// Pegando o Indice de um chat pelo nome
        /// </summary>
        /// <returns>Id do chat</returns>
        /// <param name="_nomeChat">Nome do chat</param>
        public int PegarIdPorNomeChat(string _nomeChat)
        {
            // Returns -1 for an unknown name, and the first match when a name is duplicated.
            return ChatNomes.IndexOf(_nomeChat);
        }

        /// <summary>
        /// Pegando nome do chat a partir de seu id
        /// </summary>
        /// <param name="_id">Id do chat</param>
        public string PegarNomePorIdChat(int _id)
        {
            // Throws ArgumentOutOfRangeException for an id outside the list, such as -1.
            return ChatNomes[_id];
        }

        /// <summary>
        /// Enviar mensagem usando o chat
        /// </summary>
        void Enviar(object sender, EventArgs e)
        {
            // Only spaces are stripped for this check, so "   " is not sent while "a b" is. Null
            // text is not sent either, because the null-conditional comparison is false.
            if (EntryMessage.Text?.Replace(" ", "").Length > 0)
            {
                // The message starts with id -1 and the local time as HH:mm. The server's id
                // replaces -1 when the echo confirms it.
                EnviarMensagem(new Mensagem(EntryMessage.Text, MensagemTipo.message, User.Nome, false, User.Email, -1, User.Inter.Id, "", DateTime.Now.ToString("HH:mm"), 0, User.Foto));
                EntryMessage.Text = "";
                // The layout is reset here as well as by TextChanged, which also fires when the
                // text is cleared.
                Grid.SetColumnSpan(FrameMessage, 2);
                FrameSend.IsVisible = false;
            }
        }

        /// <summary>
        /// Ao apertar o enter
        /// </summary>
        void entryMensagem_Completed(object sender, EventArgs e)
        {
            // Passing nulls is fine because Enviar does not read its arguments.
            Enviar(null, null);
        }

        /// <summary>
        /// Verificando se mudou o texto da entry
        /// </summary>
        void entryMensagem_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any character, including a single space, shows the send button and shrinks the entry
            // to column 0. Empty text hides the button and lets the entry span both columns.
            if (((Entry)sender).Text.Length > 0)
            {
                Grid.SetColumnSpan(FrameMessage, 1);
                FrameSend.IsVisible = true;
            }
            else
            {
                Grid.SetColumnSpan(FrameMessage, 2);
                FrameSend.IsVisible = false;
            }
        }
    }
}
