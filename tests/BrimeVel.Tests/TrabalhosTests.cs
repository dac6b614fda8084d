/*
 * Runs end-to-end scenarios by driving a Tela with text commands (show, tap, type, pick, menu,
 * back, wait) and searching the text each command returns for labels, alerts and popups. The
 * server process is shared and keeps its data between tests, so accounts get random email
 * suffixes, and assertions also read the server through Ambiente.Post or a raw WebSocket speaking
 * ChatProtocol JSON. Chat_entre_dois_usuarios restarts the shared server partway through, so later
 * tests see an empty one.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using BrimeVel.Model;
using Newtonsoft.Json;
using Xunit;

namespace BrimeVel.Tests
{
    /// <summary>
    /// One test a job, driven through the host's shell as a user types, against the stand-in server.
    /// </summary>
    public class TrabalhosTests
    {
        static string Email(string nome) => nome + "." + Guid.NewGuid().ToString("N").Substring(0, 8) + "@mail.example";

        static string Foto()
        {
            // Writes a few bytes to a new temporary file; tests expose its path through
            // BRIMEVEL_FOTO while they pick a photo.
            var caminho = Path.Combine(Path.GetTempPath(), "foto-" + Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllBytes(caminho, new byte[] { 137, 80, 78, 71, 1, 2, 3 });
            return caminho;
        }

        [Fact]
        public void Inicio_sem_sessao_com_sessao_e_versao_nova()
        {
            // Without a session the app opens on the login screen; with one it opens on the events
            // page.
            Ambiente.NovoBanco();
            Assert.Contains("CONECTAR-SE", Ambiente.NovaTela().Executar("show"));
            Assert.Contains("== Eventos ==", Ambiente.Logado(Email("inicio")).Executar("show"));

            // A second server on port 5018 is seeded with version 5 in place of 4. The Host runs
            // as a separate process with its own environment, so only that process sees the newer
            // version.
            var semente = Path.Combine(Path.GetTempPath(), "semente-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(semente, File.ReadAllText(Path.Combine(Ambiente.Raiz, "stubs/Server/seed.json")).Replace("\"versao\": 4", "\"versao\": 5"));
            var servidor = Ambiente.IniciarServidor("http://127.0.0.1:5018/", semente);
            try
            {
                var host = new ProcessStartInfo("dotnet", Ambiente.Dll("Host")) { RedirectStandardInput = true, RedirectStandardOutput = true };
                host.Environment["BRIMEVEL_SERVIDOR"] = "http://127.0.0.1:5018/";
                host.Environment["BRIMEVEL_DB"] = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db3");
                var processo = Process.Start(host);
                // The final quit ends the Host, which lets ReadToEnd return the whole transcript.
                processo.StandardInput.Write("tap Cadastre-se\nquit\n");
                var saida = processo.StandardOutput.ReadToEnd();
                processo.WaitForExit();
                Assert.Contains("ALERTA: Erro: Uma nova versão está disponivel para download.", saida);
                // The version alert stops the tap on Cadastre-se from reaching the registration
                // form.
                Assert.DoesNotContain("CADASTRAR", saida);
            }
            finally
            {
                servidor.Kill(true);
            }
        }

        [Fact]
        public void Login_por_email_e_senha()
        {
            var email = Email("login");
            // The account is created directly on the server. A wrong password gets an alert, and
            // the right one opens the events page and stores the name locally.
            Ambiente.Post("consulta.php", new { email, nome = "Bruno Lima", senha = "certa", tipo = "2", datanascimento = "01/01/2000" });
            Ambiente.NovoBanco();
            var tela = Ambiente.NovaTela();
            Assert.Contains("Insira as informações abaixo", tela.Executar("tap CONECTAR-SE"));
            tela.Executar("type entryEmail " + email);
            tela.Executar("type entrySenha errada");
            Assert.Contains("ALERTA: Erro: Usuário ou senha incorretos!", tela.Executar("tap CONECTAR-SE"));
            tela.Executar("type entrySenha certa");
            Assert.Contains("== Eventos ==", tela.Executar("tap CONECTAR-SE"));
            Assert.Equal("Bruno Lima", Ambiente.NoBanco(d => d.GetConfig()).Nome);
        }

        [Fact]
        public void Cadastro_com_foto_da_galeria()
        {
            var email = Email("cadastro");
            Ambiente.NovoBanco();
            var tela = Ambiente.NovaTela();
            tela.Executar("tap Cadastre-se");
            Assert.Contains("ALERTA: Erro: Preencha o nome e o email.", tela.Executar("tap CADASTRAR"));
            // The variable is process-wide, so it is set only around the tap that opens the
            // gallery and cleared right after it.
            Environment.SetEnvironmentVariable("BRIMEVEL_FOTO", Foto());
            Assert.Contains("Image: (stream)", tela.Executar("tap edit_photo_icon.png"));
            Environment.SetEnvironmentVariable("BRIMEVEL_FOTO", null);
            tela.Executar("type entryNome Carla Dias");
            // Raw digits typed into the fields come back formatted on screen.
            Assert.Contains("123.456.789-01", tela.Executar("type entryCpf 12345678901"));
            Assert.Contains("(62)99999-1234", tela.Executar("type entryTelefone 62999991234"));
            tela.Executar("type entryEmail " + email);
            tela.Executar("type entrySenha segredo");
            Assert.Contains("== Eventos ==", tela.Executar("tap CADASTRAR"));
            // The server accepts the new password and holds an uploaded photo under /fotos/.
            var acesso = JsonConvert.DeserializeObject<LoginResponse>(Ambiente.Post("acesso.php", new { email, senha = "segredo", tipo = 2 }));
            Assert.Equal("true", acesso.Ret);
            Assert.Contains("/fotos/", acesso.link);
        }

        [Fact]
        public void Facebook_cadastra_e_depois_entra()
        {
            Ambiente.NovoBanco();
            var tela = Ambiente.NovaTela();
            // The Facebook stub profile fills in the name and email, and no password field
            // appears. The second run, on a fresh database, finds the account already registered
            // and skips the form.
            var cadastro = tela.Executar("tap USAR O FACEBOOK");
            Assert.Contains("Entry entryNome (Nome): Carla Facebook Souza", cadastro);
            Assert.Contains("carla.fb@mail.example", cadastro);
            Assert.DoesNotContain("entrySenha", cadastro);
            Assert.Contains("== Eventos ==", tela.Executar("tap CADASTRAR"));

            Ambiente.NovoBanco();
            tela = Ambiente.NovaTela();
            Assert.Contains("== Eventos ==", tela.Executar("tap USAR O FACEBOOK"));
            Assert.Equal("carla.fb@mail.example", Ambiente.NoBanco(d => d.GetConfig()).Email);
        }

        [Fact]
        public void Termos_de_uso_aceitos_e_novidade()
        {
            var email = Email("termos");
            // This account is registered without a birth date.
            Ambiente.Post("consulta.php", new { email, nome = "Davi", senha = "s", tipo = "2" });
            Ambiente.NovoBanco();
            var tela = Ambiente.NovaTela();
            tela.Executar("type entryEmail " + email);
            tela.Executar("type entrySenha s");
            // The first login shows the terms popup. Accepting closes it and stores TermoAceito.
            Assert.Contains("popup TermosDeUsoPopUp", tela.Executar("tap CONECTAR-SE"));
            Assert.DoesNotContain("popup", tela.Executar("tap ACEITO E CONCORDO"));
            Assert.True(Ambiente.NoBanco(d => d.GetConfig()).TermoAceito);

            // There is no field update here, so the config is rewritten by logging out and
            // inserting it again with terms version 2. The next start alerts once; the start after
            // that shows no alert, so the first start stored the newer version.
            Ambiente.NoBanco(d => { var c = d.GetConfig(); c.VersaoTermoDeUso = 2; d.Logout(); d.InsertConfig(c); return 0; });
            Assert.Contains("ALERTA: Novidade: Atualizamos nossos termos de uso!", Ambiente.NovaTela().Executar("show"));
            Assert.DoesNotContain("ALERTA", Ambiente.NovaTela().Executar("show"));
        }

        [Fact]
        public void Foto_que_nao_carrega_e_trocada_pela_do_facebook()
        {
            Ambiente.Sessao(Email("foto"));
            // The stored photo points at a file the server lacks. Startup replaces it with another
            // /fotos/ address and shows no popup.
            Ambiente.NoBanco(d => { d.UpdateFoto(Ambiente.Servidor + "fotos/sumiu.png"); return 0; });
            var saida = Ambiente.NovaTela().Executar("show");
            Assert.DoesNotContain("popup", saida);
            var foto = Ambiente.NoBanco(d => d.GetConfig()).fotoUrl;
            Assert.StartsWith(Ambiente.Servidor + "fotos/", foto);
            Assert.NotEqual(Ambiente.Servidor + "fotos/sumiu.png", foto);
        }

        [Fact]
        public void Sair_volta_ao_login()
        {
            var tela = Ambiente.Logado(Email("sair"));
            // The confirmation is answered with Sim, which returns to login and removes the local
            // config.
            var saida = tela.Executar("tap USER_LOGIN.png");
            Assert.Contains("ALERTA: Sair: Deseja sair da sua conta? [Sim]", saida);
            Assert.Contains("CONECTAR-SE", saida);
            Assert.Null(Ambiente.NoBanco(d => d.GetConfig()));
        }

        [Fact]
        public void Escolher_atletica_registra_no_ranking()
        {
            var email = Email("escolha");
            Ambiente.Sessao(email);
            // An association of -1 sends the imageInter tap to the chooser, which starts at
            // Administração. Two forward taps reach Biomedicina, id 10, and CONTINUAR stores it
            // locally and on the server, where the login data and the ranking both show 10.
            Ambiente.NoBanco(d => { var c = d.GetConfig(); c.IdAtletica = -1; d.Logout(); d.InsertConfig(c); return 0; });
            var tela = Ambiente.NovaTela();
            Assert.Contains("Label: Administração", tela.Executar("tap imageInter"));
            tela.Executar("tap imageSetaFront");
            Assert.Contains("Label: Biomedicina", tela.Executar("tap imageSetaFront"));
            Assert.Contains("== Início ==", tela.Executar("tap CONTINUAR"));
            Assert.Equal(10, Ambiente.NoBanco(d => d.GetConfig()).IdAtletica);
            Assert.Contains("\"atletica\":\"10\"", Ambiente.Post("acesso.php", new { email, tipo = 1 }));
            Assert.Contains("\"id\":\"10\"", Ambiente.Post("ranking_torcidometro.php", new { }));
        }

        [Fact]
        public void Menu_lateral_abre_cada_secao()
        {
            // Association 43 shows DIR.png in the menu. A user who is not an admin sees no (ADM)
            // entries.
            var tela = Ambiente.Logado(Email("menu"), 43);
            tela.Executar("tap imageInter");
            var menu = tela.Executar("menu");
            Assert.Contains("Label: Teste [labelNome]", menu);
            Assert.Contains("Image: DIR.png [imageAtletica]", menu);
            Assert.DoesNotContain("(ADM)", menu);
            // Each pair holds a menu entry and text its page shows; the chat page is recognised by
            // its message placeholder. The menu is reopened before every tap.
            foreach (var (item, secao) in new[] { ("Torcidômetro", "== Torcidômetro =="), ("Festas", "== Festas =="), ("Chat", "Entry  (Mensagem...)"), ("Notícias", "== Notícias =="), ("Jogos", "== Jogos =="), ("Classificação", "== Classificação =="), ("Fale conosco", "== Fale conosco =="), ("Sobre", "== Sobre =="), ("Início", "== Início ==") })
            {
                tela.Executar("menu");
                Assert.Contains(secao, tela.Executar("tap " + item));
            }
            tela.Executar("menu");
            Assert.Contains("== Inter ==", tela.Executar("tap Mudar Atlética"));
            tela.Executar("menu");
            Assert.Contains("== Eventos ==", tela.Executar("tap VOLTAR AOS EVENTOS"));
        }

        [Fact]
        public void Voltar_aos_eventos_e_de_volta()
        {
            // Going to the events page and back several times must not stack pages. The
            // single-match checks count exactly one ADM.png image, and one list, per section.
            var tela = NaSecao("Jogos");
            tela.Executar("menu");
            tela.Executar("tap VOLTAR AOS EVENTOS");
            tela.Executar("back");
            tela.Executar("tap VOLTAR AOS EVENTOS");
            Assert.Contains("== Menu ==", tela.Executar("back"));
            Assert.Single(Regex.Matches(tela.Executar("back"), "Image: ADM.png "));
            Assert.Contains("== Eventos ==", tela.Executar("back"));
            Assert.Contains("== Início ==", tela.Executar("tap imageInter"));
            Assert.Contains("== Eventos ==", tela.Executar("back"));
            tela.Executar("tap imageInter");
            // For each section, a trip to the events page and back leaves the section's content
            // shown once, not twice.
            foreach (var (secao, lista) in new[] { ("Início", "Label: Tabela publicada"), ("Classificação", "List :"), ("Torcidômetro", "List :") })
            {
                tela.Executar("menu");
                tela.Executar("tap " + secao);
                tela.Executar("menu");
                tela.Executar("tap VOLTAR AOS EVENTOS");
                tela.Executar("back");
                Assert.Single(Regex.Matches(tela.Executar("back"), lista));
            }
        }

        /// <summary>
        /// Logs in a new user (association 16 unless given), opens that association from the events
        /// page, and taps the section in the side menu.
        /// </summary>
        static Host.Tela NaSecao(string secao, string email = null, int idAtletica = 16)
        {
            var tela = Ambiente.Logado(email ?? Email("secao"), idAtletica);
            tela.Executar("tap imageInter");
            tela.Executar("menu");
            tela.Executar("tap " + secao);
            return tela;
        }

        [Fact]
        public void Inicio_mostra_noticias_do_destino_2()
        {
            // The start page lists "Tabela publicada" above "Abertura dos jogos" and leaves out
            // "Inscrições abertas", which the Notícias page does show.
            var inicio = NaSecao("Início").Executar("show");
            Assert.Contains("Label: Tabela publicada", inicio);
            Assert.True(inicio.IndexOf("Tabela publicada") < inicio.IndexOf("Abertura dos jogos"));
            Assert.DoesNotContain("Inscrições abertas", inicio);
        }

        [Fact]
        public void Torcidometro_mostra_percentuais_e_medalhas()
        {
            // For association 41 the ranking's first row carries the gold medal image and a
            // whole-number percentage.
            var tela = NaSecao("Torcidômetro", null, 41);
            var ranking = tela.Executar("show");
            Assert.Contains("Label: 1 [tap]", ranking);
            Assert.Contains("Image: OURO.png", ranking);
            Assert.Contains("Label: Ecologia", ranking);
            Assert.Matches(@"Label: \d+% ", ranking);
        }

        [Fact]
        public void Festas_abrem_mapa_e_compra()
        {
            var tela = NaSecao("Festas");
            Assert.Contains("Label: Baile do encerramento", tela.Executar("show"));
            // The location tap opens a maps address and COMPRAR opens the ticket address, each
            // taken from the party data.
            Assert.Contains("ABRIR: https://mapas.example/?q=clube-universitario", tela.Executar("tap location.png 2"));
            Assert.Contains("ABRIR: https://ingressos.example/abertura", tela.Executar("tap COMPRAR"));
        }

        [Fact]
        public void Fale_conosco_envia_mensagem()
        {
            var email = Email("contato");
            var tela = NaSecao("Fale conosco", email);
            // An empty message is refused. The sent message shows up in the server's output, which
            // is polled for up to 5 s because it arrives asynchronously.
            Assert.Contains("ALERTA: Erro: Escreva sua mensagem.", tela.Executar("tap ENVIAR"));
            tela.Executar("type editorMensagem Quando sai a tabela?");
            Assert.Contains("ALERTA: Sucesso: Mensagem enviada com sucesso.", tela.Executar("tap ENVIAR"));
            Assert.True(SpinWait.SpinUntil(() => Ambiente.SaidaDoServidor.Contains("Fale conosco de " + email + ": Quando sai a tabela?"), 5000));
        }

        /// <summary>
        /// Reads one frame per ReceiveAsync, up to 1 MiB, and skips frames until condicao matches.
        /// After 15 s the token cancels the read, so a frame that never comes fails the test
        /// instead of hanging it.
        /// </summary>
        static ChatProtocol Receber(ClientWebSocket ws, Func<ChatProtocol, bool> condicao)
        {
            var buffer = new byte[1 << 20];
            using var limite = new CancellationTokenSource(TimeSpan.FromSeconds(15));
            while (true)
            {
                var recebido = ws.ReceiveAsync(buffer, limite.Token).Result;
                var frame = JsonConvert.DeserializeObject<ChatProtocol>(Encoding.UTF8.GetString(buffer, 0, recebido.Count));
                if (condicao(frame))
                    return frame;
            }
        }

        /// <summary>
        /// Each frame goes out as one complete text message.
        /// </summary>
        static void Enviar(ClientWebSocket ws, ChatProtocol frame) =>
            ws.SendAsync(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(frame)), WebSocketMessageType.Text, true, CancellationToken.None).Wait();

        /// <summary>
        /// A raw chat connection as another phone, with Geral as its current room, and the room's history.
        /// </summary>
        static ClientWebSocket OutroTelefoneNoGeral(out ChatProtocol historico)
        {
            // A type 2 frame for Geral makes Geral this client's room, and the type 2 reply
            // carries the room's stored Messages.
            var outro = new ClientWebSocket();
            outro.ConnectAsync(new Uri(Ambiente.Servidor.Replace("http", "ws")), CancellationToken.None).Wait();
            Enviar(outro, new ChatProtocol(2, "Geral", 0));
            historico = Receber(outro, f => f.Type == 2);
            return outro;
        }

        [Fact]
        public void Chat_entre_dois_usuarios()
        {
            // The other phone joins before the app opens the chat. The echo of its type 0 message
            // carries the id the server assigned.
            var outro = OutroTelefoneNoGeral(out _);

            var email = Email("chat");
            var tela = NaSecao("Chat", email);
            Assert.Contains("usuários online ==", tela.Executar("wait 1"));
            Enviar(outro, new ChatProtocol(new Mensagem("Olá do Eduardo", MensagemTipo.message, "Eduardo", false, "edu@mail.example", -1, 43, "", "", 0, ""), "Geral", 0));
            var doOutro = Receber(outro, f => f.Type == 0);
            Assert.Contains("Label: Olá do Eduardo", tela.Executar("wait 1"));

            tela.Executar("type Mensagem... bom dia");
            tela.Executar("tap Enviar");
            // The app's message reaches the other phone tagged with the app user's email, while an
            // offensive one is refused locally with an alert.
            Assert.Equal(email, Receber(outro, f => f.Type == 0 && f.Message == "bom dia").OwnerEmail);
            tela.Executar("type Mensagem... seu idiota");
            Assert.Contains("ALERTA: Erro: Não aceitamos esse tipo de ofensa no chat, não insista.", tela.Executar("tap Enviar"));

            // Tapping a message opens the user popup. The heart sends a type 4 frame with that
            // message's id and marks it liked in the local database. Responder then sends a reply.
            Assert.Contains("popup UserChatPopUp", tela.Executar("tap Olá do Eduardo"));
            tela.Executar("tap imageHeart");
            Assert.Equal(doOutro.Id, Receber(outro, f => f.Type == 4).Id);
            Assert.True(Ambiente.NoBanco(d => d.GetChat("Geral")).Single(m => m.Id == doOutro.Id).IsLiked);
            tela.Executar("tap Responder");
            tela.Executar("type entryMensagem valeu");
            tela.Executar("tap Responder");
            Assert.Equal(email, Receber(outro, f => f.Type == 0 && f.Message == "valeu").OwnerEmail);
            // "antes da queda" is sent while the server is frozen and then killed, and the
            // replacement server starts empty. Finding the message in its Geral history after the
            // 2 s wait shows the app sent the unanswered message again once reconnected.
            Ambiente.DerrubarServidor(() =>
            {
                tela.Executar("type Mensagem... antes da queda");
                tela.Executar("tap Enviar");
                tela.Executar("wait 1");
            });
            tela.Executar("wait 2");
            OutroTelefoneNoGeral(out var depoisDaQueda);
            Assert.Contains(depoisDaQueda.Messages, m => m.Message == "antes da queda");

            // A new Tela reuses the same database. The restarted server knows only messages sent
            // since the restart, so these earlier ones come from the app's stored chat.
            var recarregado = Ambiente.NovaTela();
            recarregado.Executar("tap imageInter");
            recarregado.Executar("menu");
            recarregado.Executar("tap Chat");
            var historico = recarregado.Executar("wait 1");
            Assert.Contains("Label: Olá do Eduardo", historico);
            Assert.Contains("Label: valeu", historico);

            // Denunciar opens Fale conosco with the user's name and message already quoted.
            recarregado.Executar("tap Olá do Eduardo");
            var denuncia = recarregado.Executar("tap Denunciar");
            Assert.Contains("== Fale conosco ==", denuncia);
            Assert.Contains("O usuário 'Eduardo' Falou 'Olá do Eduardo'", denuncia);
        }

        [Fact]
        public void Chat_curtidas_mensagens_proprias_e_troca_de_sala()
        {
            var outro = OutroTelefoneNoGeral(out _);
            // DoOutro posts as Gil and waits for the echo that carries the new id. Curtir sends a
            // type 4 like for an id and waits for its broadcast.
            ChatProtocol DoOutro(string texto)
            {
                Enviar(outro, new ChatProtocol(new Mensagem(texto, MensagemTipo.message, "Gil", false, "gil@mail.example", -1, 10, "", "", 0, ""), "Geral", 0));
                return Receber(outro, f => f.Type == 0 && f.OwnerEmail == "gil@mail.example");
            }
            void Curtir(int id)
            {
                Enviar(outro, new ChatProtocol(4, "", id));
                Receber(outro, f => f.Type == 4);
            }

            var email = Email("sala");
            var tela = NaSecao("Chat", email);
            tela.Executar("wait 1");
            var curtida = DoOutro("Curta esta");
            tela.Executar("wait 1");
            // The app's own like plus the other phone's makes the count 2.
            tela.Executar("tap Curta esta");
            tela.Executar("tap imageHeart");
            Receber(outro, f => f.Type == 4);
            tela.Executar("back");
            Curtir(curtida.Id);
            Assert.Matches(@"Label: Curta esta \[tap\]\s+Image: heartUnselected.png \[tap\]\s+Label: 2 ", tela.Executar("wait 1"));

            // Three "oi" rows with equal text stay separate: Gil's, the app user's and Gil's
            // again, stored in that order. A like on the app user's own message shows a count of
            // 1.
            DoOutro("oi");
            tela.Executar("wait 1");
            tela.Executar("type Mensagem... oi");
            tela.Executar("tap Enviar");
            var meu = Receber(outro, f => f.Type == 0 && f.OwnerEmail == email);
            DoOutro("oi");
            Curtir(meu.Id);
            Assert.Equal(3, Regex.Matches(tela.Executar("wait 1"), "Label: oi ").Count);
            Assert.Equal(new[] { "gil@mail.example", email, "gil@mail.example" }, Ambiente.NoBanco(d => d.GetChat("Geral")).Where(m => m.Message == "oi").Select(m => m.OwnerEmail));
            Assert.Matches(@"Label: oi \[tap\]\s+Image: heartUnselected.png \[tap\]\s+Label: 1 ", tela.Executar("show"));
            tela.Executar("type Mensagem... tudo bem?");
            tela.Executar("tap Enviar");
            Curtir(Receber(outro, f => f.Type == 0 && f.Message == "tudo bem?").Id);
            Assert.Matches(@"Label: tudo bem\? \[tap\]\s+Image: heartUnselected.png \[tap\]\s+Label: 1 ", tela.Executar("wait 1"));

            // After switching to Educação Física and back, a like that arrives updates the count
            // to 3 and no message row is duplicated.
            tela.Executar("tap Educação Física");
            tela.Executar("tap Geral");
            Curtir(curtida.Id);
            var voltou = tela.Executar("wait 1");
            Assert.Equal(3, Regex.Matches(voltou, "Label: oi ").Count);
            Assert.Matches(@"Label: Curta esta \[tap\]\s+Image: heartUnselected.png \[tap\]\s+Label: 3 ", voltou);

            // Reporting a message, then reopening the chat and switching rooms, must leave no
            // loading popup on screen.
            tela.Executar("tap Curta esta");
            tela.Executar("tap Denunciar");
            tela.Executar("tap ENVIAR");
            tela.Executar("menu");
            tela.Executar("tap Chat");
            tela.Executar("wait 1");
            tela.Executar("tap Educação Física");
            Assert.DoesNotContain("popup LoadPage", tela.Executar("wait 1"));
        }

        [Fact]
        public void Noticias_mostra_todas()
        {
            var noticias = NaSecao("Notícias").Executar("show");
            Assert.Contains("Label: Inscrições abertas", noticias);
            Assert.Contains("Label: Tabela publicada", noticias);
        }

        [Fact]
        public void Jogos_da_atletica_em_andamento_e_encerrados()
        {
            // The in-progress tab shows the game on 18/12 and hides the one on 05/12, which the
            // ended tab shows. ZOO.png picks an association with no games.
            var tela = NaSecao("Jogos");
            var andamento = tela.Executar("show");
            Assert.Contains("Label: 18/12/2026 20:00 - Ginásio central", andamento);
            Assert.DoesNotContain("05/12/2026", andamento);
            var encerrados = tela.Executar("tap Jogos Encerrados");
            Assert.Contains("Label: 05/12/2026 19:00 - Ginásio central", encerrados);
            Assert.Contains("Label: Basquete - Basquete 3x3", encerrados);
            Assert.Contains("Label: Não há jogos no momento", tela.Executar("tap ZOO.png"));
        }

        [Fact]
        public void Classificacao_por_jogos_ganhos()
        {
            // Posting two games in which 42 beats 30 puts Psicologia first, with 2 in the count
            // column.
            for (int i = 0; i < 2; i++)
                Ambiente.Post("criarjogo.php", new { id_modalidade = 2, id_desafiado = 42, id_desafiante = 30, pontos_desafiado = 2, pontos_desafiante = 1, id_vencedora = 42 });
            var tela = NaSecao("Classificação");
            var lista = tela.Executar("show");
            Assert.Matches(@"Label: 1 \[tap\]\s+Image: PSI_B.png \[tap\]\s+Label: Psicologia \[tap\]\s+Label: 2 \[tap\]", lista);
        }

        [Fact]
        public void Sobre_abre_os_termos()
        {
            // The terms opened from Sobre have no accept button, and back closes the popup.
            var tela = NaSecao("Sobre");
            var termos = tela.Executar("tap TERMOS DE USO");
            Assert.Contains("popup TermosDeUsoPopUp", termos);
            Assert.DoesNotContain("ACEITO E CONCORDO", termos);
            Assert.DoesNotContain("popup", tela.Executar("back"));
        }

        [Fact]
        public void Perfil_carrega_recusa_e_salva_com_foto()
        {
            // The profile form is loaded from the server. The birth date 07/03/1990 given in
            // Sessao shows as 1990-03-07.
            var email = Email("perfil");
            var tela = Ambiente.Logado(email);
            tela.Executar("tap imageInter");
            tela.Executar("menu");
            var perfil = tela.Executar("tap imageUser");
            Assert.Contains("Entry entryNome (Nome): Teste perfil", perfil);
            Assert.Contains("DatePicker datePickerData: 1990-03-07", perfil);
            // Saving is refused until every field is filled. After saving, the server holds the
            // formatted phone and an uploaded photo, and the local fotoUrl matches it.
            Assert.Contains("ALERTA: Erro: Complete o formulário.", tela.Executar("tap ATUALIZAR"));
            tela.Executar("type entryTelefone 62988887777");
            tela.Executar("type entryEndereco Rua 1");
            tela.Executar("type entryComplemento Casa");
            tela.Executar("type entryNumero 10");
            tela.Executar("type entryBairro Centro");
            tela.Executar("type entryCidade Goiânia");
            tela.Executar("pick PickerEstado Goiás");
            Environment.SetEnvironmentVariable("BRIMEVEL_FOTO", Foto());
            tela.Executar("tap circleImage");
            Environment.SetEnvironmentVariable("BRIMEVEL_FOTO", null);
            Assert.Contains("ALERTA: Sucesso: Perfil atualizado com sucesso.", tela.Executar("tap ATUALIZAR"));
            var salvo = JsonConvert.DeserializeObject<User>(Ambiente.Post("perfil.php", new { Email = email }));
            Assert.Equal("Goiânia", salvo.Cidade);
            Assert.Equal("(62)98888-7777", salvo.Telefone);
            Assert.Equal("1990-03-07", salvo.DataNascimento);
            Assert.Contains("/fotos/", salvo.Foto);
            Assert.Equal(salvo.Foto, Ambiente.NoBanco(d => d.GetConfig()).fotoUrl);
        }

        [Fact]
        public void Admin_cria_e_edita_jogo()
        {
            var tela = NaSecao("(ADM) modalidades", "admin1@mail.example");
            Assert.Contains("Label: Vôlei de quadra", tela.Executar("show"));
            tela.Executar("tap Basquete 3x3");
            var criar = tela.Executar("tap Criar Jogo");
            Assert.Contains("Button: Criar", criar);
            tela.Executar("pick pickerDesafiado Zootecnia");
            tela.Executar("pick pickerDesafiante Letras");
            tela.Executar("type entryPontoDesafiado 0");
            tela.Executar("type entryPontoDesafiante 0");
            Assert.Contains("ALERTA: Erro: Preencha o placar e o horário com números.", tela.Executar("tap Criar"));
            tela.Executar("type entryHora 20");
            tela.Executar("type entryMinuto 30");
            tela.Executar("type entryLocal Quadra azul");
            var criado = tela.Executar("tap Criar");
            Assert.Contains("ALERTA: Sucesso: Jogo criado com sucesso.", criado);
            Assert.Contains("Quadra azul", criado);

            // After the challenger's score goes from 0 to 21, the winner recorded in the game list
            // read back from criacaojogos.php is 22.
            tela.Executar("tap Quadra azul");
            tela.Executar("type entryPontoDesafiante 21");
            Assert.Contains("ALERTA: Sucesso: Jogo alterado com sucesso.", tela.Executar("tap Atualizar"));
            var jogo = JsonConvert.DeserializeObject<CriacaoJogoResponse>(Ambiente.Post("criacaojogos.php", new { id_modalidade = 3 })).Jogos.Single(j => j.local == "Quadra azul");
            Assert.Equal(22, jogo.id_vencedora);
            Assert.Equal(21, jogo.pontos_desafiante);
        }
    }
}
