using BrimeVel.Model;
using BrimeVel.View.Customs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BrimeVel.ViewModel
{
    /// <summary>
    /// Sends queued chat requests one at a time over a single websocket. A request stays at the
    /// head of the list until the next message is received, so each request expects exactly one
    /// reply.
    /// </summary>
    public class WSRequests
    {
        /// <summary>
        /// Pilha de requests que serão feitos.
        /// </summary>
        List<ChatProtocol> Requests;

        /// <summary>
        /// Conexão websocket aberta.
        /// </summary>
        ClientWebSocket Conexao;

        /// <summary>
        /// trancar o metodo execute, pois o mesmo é um loop.
        /// </summary>
        bool RequestsLocked;

        /// <summary>
        /// Indica que a conexão está sendo aberta.
        /// </summary>
        bool Reconnect;

        /// <summary>
        /// Objeto da ChatView
        /// </summary>
        ChatView Chat;

        public WSRequests(ChatView _chat)
        {
            Chat = _chat;
            RequestsLocked = false;
            Reconnect = true;
            Requests = new List<ChatProtocol>();
            // Not awaited, so the loops below start while the connection is still opening.
            // Reconnect stays true until it opens, which holds back every send.
            StartConnection();
            // sempre espera o websocket ficar livre para tentar enviar alguma coisa.
            Task tWhile = new Task(() => Loop());
            tWhile.Start();
            Task tUsers = new Task(() => GetUsersOnline());
            tUsers.Start();
        }

        public void AtualizarChatView(ChatView _chat)
        {
            Chat = _chat;
        }

        /// <summary>
        /// Tenta enviar a próxima requisição se tiver alguma na pilha.
        /// </summary>
        async void ExecuteRequest()
        {
            // Called every 100 ms without being awaited, so this flag is what stops a second send
            // from starting. After a successful send it stays set until WSReceivedAsync gets the
            // next message.
            if (!RequestsLocked && !Reconnect)
            {
                // esse metodo trava a lista até que termine.
                RequestsLocked = true;
                // puxa o proximo request a ser feito.
                ChatProtocol _request = GetNextRequest();
                // Se a lista estiver vazia, apenas destrava.
                if (_request != null)
                {
                    // tenta enviar o request
                    bool _resultado = await WSSendAsync(_request);
                    // Se der algum erro...
                    if (!_resultado)
                    {
                        // This runs on the loop's thread, so the page is changed on the main thread.
                        Device.BeginInvokeOnMainThread(() => Chat.Page.Title = "Reconectando...");
                        // reconecta o websocket.
                        await WSReconectConnection();
                        // The failed request was only peeked, so it is still first and is sent
                        // again on the next tick.
                        RequestsLocked = false;
                    }
                }
                else
                {
                    RequestsLocked = false;
                }
            }
        }

        async Task Loop()
        {
            // deixa ele no loop infinito tentando enviar as mensagens.
            while (true)
            {
                ExecuteRequest();
                // Up to ten send attempts per second. Each returns at once while a request is in
                // flight.
                await Task.Delay(100);
            }
        }

        async Task GetUsersOnline()
        {
            while (true)
            {
                // Queued even while disconnected, so one more is added every 10 s until sending
                // resumes.
                AddRequest(new ChatProtocol((int)MensagemTipo.requestNumberUsers, "Geral", 0));
                await Task.Delay(10000);
            }
        }

        async Task StartConnection()
        {
            // Retries immediately, with no pause, until a connection opens. One receive loop is
            // started for each connection.
            while (Conexao == null)
            {
                Conexao = await WSOpenConnection();
                if (Conexao != null)
                {
                    Reconnect = false;
                    WSReceivedAsync();
                }
                else
                {
                    Reconnect = true;
                }
            }
        }
        /// <summary>
        /// Adiciona uma nova requisição para a websocket.
        /// </summary>
        /// <param name="_request"></param>
        public void AddRequest(ChatProtocol _request)
        {
            // The UI thread, the users-online task and the receive loop all use the list.
            lock (Requests)
                Requests.Add(_request);
        }

        /// <summary>
        /// Retorna o próximo request sem removê-lo da lista.
        /// </summary>
        /// <returns></returns>
        public ChatProtocol GetNextRequest()
        {
            // Peeks only. FinishRequest removes the head once a message arrives.
            lock (Requests)
            {
                if (Requests.Count > 0)
                {
                    return Requests[0];
                }
                return null;
            }
        }

        /// <summary>
        /// Remove o request existente da lista de requisições.
        /// </summary>
        void FinishRequest()
        {
            lock (Requests)
            {
                if (Requests.Count > 0)
                {
                    Requests.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Tenta criar uma nova conexão com o webservice e retorna ela.
        /// </summary>
        /// <returns></returns>
        public async Task<ClientWebSocket> WSOpenConnection()
        {
            ClientWebSocket _connection = new ClientWebSocket();
            try
            {
                // An invalid App.Chat URI is caught here like a refused connection, so
                // StartConnection keeps retrying.
                await _connection.ConnectAsync(new Uri(App.Chat), CancellationToken.None);
                return _connection;
            }
            catch (Exception)
            {
                _connection.Dispose();
                return null;
            }
        }

        public async Task WSReconectConnection()
        {
            // como não tem um evento para receber conexão, é preciso checar o estado de tempo em tempo.
            if (!Reconnect)
            {
                try
                {
                    // The close handshake is attempted only on an open socket. A socket already
                    // disposed by a failed send is simply dropped.
                    if (Conexao.State == WebSocketState.Open)
                    {
                        await Conexao.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                        await Conexao.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                    }
                    // Clearing the field is what lets the StartConnection loop open a new socket.
                    Conexao = null;
                    await StartConnection();
                }
                catch (Exception)
                {
                    // se não deu certo... tenta destruir a conexão para poder criar uma nova.
                    Conexao?.Dispose();
                }
            }
        }

        public async Task<bool> WSSendAsync(ChatProtocol _request)
        {
            try
            {
                string _info = JsonConvert.SerializeObject(_request);
                byte[] _buffer = Encoding.UTF8.GetBytes(_info);
                ArraySegment<byte> _linebyte = new ArraySegment<byte>(_buffer, 0, _buffer.Length);
                // The whole JSON goes out as one text frame, with endOfMessage set to true.
                await Conexao.SendAsync(_linebyte, WebSocketMessageType.Text, true, CancellationToken.None);
                return true;
            }
            catch (Exception)
            {
                // Disposing moves the state away from Open, which ends the receive loop for this
                // socket.
                Conexao?.Dispose();
                return false;
            }
        }


        /// <summary>
        /// Recebe as mensagens da websocket enquanto a conexão estiver aberta.
        /// </summary>
        public async void WSReceivedAsync()
        {
            try
            {
                while (Conexao.State == WebSocketState.Open)
                {
                    // 819200 bytes is 800 KiB. Each message is parsed from a single ReceiveAsync
                    // into this buffer.
                    const int _buffersize = 819200;
                    ArraySegment<byte> _readbuffer = new ArraySegment<byte>(new byte[_buffersize]);
                    WebSocketReceiveResult _received = await Conexao.ReceiveAsync(_readbuffer, CancellationToken.None);
                    ChatProtocol _data = JsonConvert.DeserializeObject<ChatProtocol>(Encoding.Default.GetString(_readbuffer.Array, _readbuffer.Offset, _received.Count));

                    switch ((MensagemTipo)_data.Type)
                    {
                        case MensagemTipo.message:
                        case MensagemTipo.enterChat:
                            Chat.ReceberMensagem(new Mensagem(_data.Message, (MensagemTipo)_data.Type, _data.OwnerName, false, _data.OwnerEmail, _data.Id, _data.IdAtletica, "", _data.Date, _data.Likes, _data.OwnerPhoto), Chat.PegarIdPorNomeChat(_data.ChatName));
                            break;
                        case MensagemTipo.requestChat:
                            List<Mensagem> MessageList = new List<Mensagem>();
                            if (_data.Messages.Count > 0)
                            {
                                foreach (var item in _data.Messages)
                                {
                                    Mensagem msg = new Mensagem(item.Message, (MensagemTipo)item.Type, item.OwnerName, false, item.OwnerEmail, item.Id, item.IdAtletica, "", item.Date, item.Likes, item.OwnerPhoto);
                                    MessageList.Add(msg);
                                }
                                Chat.ReceberChat(MessageList, _data.ChatName);
                            }
                            else
                            {
                                // When the server sends no messages, the chat is shown from the
                                // local database. Likes are then requested starting from the last
                                // stored message id.
                                using (var database = new AcessoDados())
                                {
                                    var msgs = database.GetChat(_data.ChatName);
                                    if (msgs.Count > 0)
                                        Chat.PedirLikes(_data.ChatName, msgs[msgs.Count - 1].Id);
                                }
                                Chat.CarregarChatDoBanco(_data.ChatName);
                            }
                            break;
                        case MensagemTipo.requestNumberUsers:
                            Chat.Page.Title = _data.UsersGeral + " usuários online";
                            break;
                        case MensagemTipo.like:
                            Chat.ReceberLike(_data.Id, 1, true);
                            break;
                        case MensagemTipo.requestNumberLikes:
                            if (_data.Messages.Count > 0)
                            {
                                foreach (var item in _data.Messages)
                                {
                                    Chat.ReceberLike(item.Id, item.Likes, false);
                                }
                                // Asks for the next batch after the last id received. This repeats
                                // until the server returns an empty list.
                                Chat.PedirLikes(_data.ChatName, _data.Messages[_data.Messages.Count - 1].Id);
                            }
                            break;
                    }
                    // Every received message clears the head request, whatever its type.
                    FinishRequest();
                    // Releases ExecuteRequest so the next queued request goes out.
                    RequestsLocked = false;
                }
            }
            catch (Exception)
            {
                Conexao?.Dispose();
            }
            // The request left unanswered is sent again: that send fails on the closed connection
            // and reconnects.
            RequestsLocked = false;
        }
    }
}
