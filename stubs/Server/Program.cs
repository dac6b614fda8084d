// Stand-in for the app's backend (*.php actions), its chat server (WebSocket on /) and Facebook's
// sign-in (dialog and Graph). Data lives in memory, seeded from seed.json (or --seed PATH).
using System.Globalization;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
var dados = new Dados(JsonNode.Parse(File.ReadAllText(app.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json"))));
var chat = new Chat();

app.UseWebSockets();
app.Use(async (contexto, proximo) =>
{
    if (contexto.WebSockets.IsWebSocketRequest)
        await chat.Atender(await contexto.WebSockets.AcceptWebSocketAsync());
    else
        await proximo();
});

app.MapGet("/fotos/{arquivo}", (string arquivo) =>
    dados.Fotos.TryGetValue(arquivo, out var bytes) ? Results.File(bytes, "image/png") : Results.NotFound());

app.MapPost("/{acao}", async (string acao, HttpRequest requisicao) =>
{
    JsonObject corpo;
    string link = null;
    if (requisicao.HasFormContentType)
    {
        var formulario = await requisicao.ReadFormAsync();
        corpo = JsonNode.Parse(formulario["json"].ToString()).AsObject();
        var foto = formulario.Files["foto"];
        if (foto != null)
        {
            using var memoria = new MemoryStream();
            await foto.CopyToAsync(memoria);
            link = dados.GuardarFoto(requisicao, memoria.ToArray());
        }
    }
    else
    {
        corpo = (await JsonNode.ParseAsync(requisicao.Body))?.AsObject() ?? new JsonObject();
    }
    var pedido = new Pedido(corpo);
    lock (dados)
    {
        var resposta = dados.Executar(acao, pedido, link);
        return resposta == null ? Results.NotFound() : Results.Text(resposta.ToJsonString(), "application/json");
    }
});

app.MapGet("/facebook/dialog/oauth", (string redirect_uri) =>
{
    var token = Guid.NewGuid().ToString("N");
    lock (dados)
        dados.Tokens.Add(token);
    // Facebook's tokens lapse after expires_in seconds. Here the token stays in Tokens for the
    // life of the process, so it never expires, and the stated lifetime is only echoed back.
    return Results.Redirect(redirect_uri + "#access_token=" + token + "&expires_in=5183");
});
app.MapGet("/facebook/connect/login_success.html", () => Results.Text("<html><body>Success</body></html>", "text/html"));
app.MapGet("/graph/v2.7/me", (string access_token, HttpRequest requisicao) =>
{
    if (!dados.Tokens.Contains(access_token))
        return Results.BadRequest();
    var conta = dados.Facebook;
    return Results.Text(new JsonObject
    {
        ["id"] = "1000" + Math.Abs(conta["email"].GetValue<string>().GetHashCode()),
        ["name"] = conta["nome"].GetValue<string>(),
        ["email"] = conta["email"].GetValue<string>(),
        ["picture"] = new JsonObject { ["data"] = new JsonObject { ["url"] = dados.FotoFacebook(requisicao) } }
    }.ToJsonString(), "application/json");
});
app.MapGet("/graph/v2.7/me/picture", (string access_token, HttpRequest requisicao) =>
    dados.Tokens.Contains(access_token)
        ? Results.Text(new JsonObject { ["data"] = new JsonObject { ["url"] = dados.FotoFacebook(requisicao) } }.ToJsonString(), "application/json")
        : Results.BadRequest());

app.Run();

/// <summary>
/// A request's JSON, read by property name whatever its case.
/// </summary>
class Pedido(JsonObject corpo)
{
    JsonNode No(string nome) => corpo.FirstOrDefault(p => string.Equals(p.Key, nome, StringComparison.OrdinalIgnoreCase)).Value;

    public string Texto(string nome) => No(nome) is JsonValue valor ? valor.ToString() : null;

    public int Inteiro(string nome) => double.TryParse(Texto(nome), NumberStyles.Any, CultureInfo.InvariantCulture, out var n) ? (int)n : 0;

    public int? InteiroOuNulo(string nome) => Texto(nome) == null ? null : Inteiro(nome);

    public bool Tem(string nome) => !string.IsNullOrEmpty(Texto(nome));
}

class Dados
{
    static readonly string[] Campos = { "Nome", "DataNascimento", "Cpf", "Rg", "Telefone", "Endereco", "Complemento", "Numero", "Bairro", "Cidade", "Estado" };
    // A 1x1 PNG, the picture the Facebook stand-in serves.
    static readonly byte[] Pixel = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

    public readonly Dictionary<string, byte[]> Fotos = new();
    public readonly HashSet<string> Tokens = new();
    public readonly JsonObject Facebook;
    readonly JsonObject Semente;
    readonly List<JsonObject> Usuarios = new();
    readonly List<JsonObject> Jogos = new();
    readonly List<string> Contatos = new();
    int ProximoJogo = 1;

    public Dados(JsonNode semente)
    {
        Semente = semente.AsObject();
        Facebook = Semente["facebook"].AsObject();
        foreach (var jogo in Semente["jogos"].AsArray())
            Jogos.Add(NovoJogo(new Pedido(jogo.AsObject())));
    }

    JsonArray Lista(string nome) => Semente[nome].AsArray();

    JsonObject Modalidade(int id) => Lista("modalidades").Select(m => m.AsObject()).FirstOrDefault(m => (int)m["Id"] == id);

    JsonObject Usuario(string email) => Usuarios.FirstOrDefault(u => (string)u["Email"] == email);

    public string GuardarFoto(HttpRequest requisicao, byte[] bytes)
    {
        var arquivo = Guid.NewGuid().ToString("N") + ".png";
        lock (this)
            Fotos[arquivo] = bytes;
        return requisicao.Scheme + "://" + requisicao.Host + "/fotos/" + arquivo;
    }

    public string FotoFacebook(HttpRequest requisicao) => GuardarFoto(requisicao, Pixel);

    static string DataArmazenada(string data) =>
        DateTime.TryParseExact(data, new[] { "dd/MM/yyyy", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.ToString("yyyy-MM-dd") : data;

    static JsonObject Ret(bool ok) => new() { ["Ret"] = ok ? "true" : "false" };

    JsonObject NovoJogo(Pedido pedido)
    {
        var jogo = new JsonObject { ["id_jogo"] = ProximoJogo++ };
        PreencherJogo(jogo, pedido);
        var modalidade = Modalidade(pedido.Inteiro("id_modalidade"));
        jogo["id_modalidade"] = pedido.Inteiro("id_modalidade");
        jogo["esporte"] = (string)modalidade["Esporte"];
        jogo["modalidade"] = (string)modalidade["NomeModalidade"];
        jogo["genero"] = (string)modalidade["Genero"];
        return jogo;
    }

    static void PreencherJogo(JsonObject jogo, Pedido pedido)
    {
        jogo["id_desafiado"] = pedido.Inteiro("id_desafiado");
        jogo["id_desafiante"] = pedido.Inteiro("id_desafiante");
        jogo["pontos_desafiado"] = pedido.Inteiro("pontos_desafiado");
        jogo["pontos_desafiante"] = pedido.Inteiro("pontos_desafiante");
        jogo["data_jogo"] = pedido.Texto("data_jogo");
        jogo["local"] = pedido.Texto("local");
        jogo["id_vencedora"] = pedido.InteiroOuNulo("id_vencedora");
    }

    public JsonNode Executar(string acao, Pedido pedido, string link)
    {
        switch (acao)
        {
            case "versao.php":
                return new JsonObject { ["versao"] = (int)Semente["versao"] };
            case "acesso.php":
                {
                    var usuario = Usuario(pedido.Texto("email"));
                    bool ok = usuario != null && (pedido.Inteiro("tipo") == 1 || (pedido.Inteiro("tipo") == 2 && (string)usuario["Senha"] == pedido.Texto("senha")));
                    if (!ok)
                        return Ret(false);
                    return new JsonObject
                    {
                        ["Ret"] = "true", ["usuario"] = (string)usuario["Nome"], ["link"] = (string)usuario["Foto"],
                        ["atletica"] = usuario["Atletica"] == null ? null : ((int)usuario["Atletica"]).ToString(), ["ativo"] = 1
                    };
                }
            case "consulta.php":
                {
                    if (!pedido.Tem("nome") || !pedido.Tem("email") || (pedido.Texto("tipo") == "2" && !pedido.Tem("senha")) || Usuario(pedido.Texto("email")) != null)
                        return new JsonObject { ["Ret"] = false };
                    var usuario = new JsonObject
                    {
                        ["Email"] = pedido.Texto("email"), ["Senha"] = pedido.Texto("senha"), ["Nome"] = pedido.Texto("nome"),
                        ["Cpf"] = pedido.Texto("cpf"), ["Rg"] = pedido.Texto("rg"), ["Telefone"] = pedido.Texto("telefone"),
                        ["DataNascimento"] = DataArmazenada(pedido.Texto("datanascimento")), ["Foto"] = link ?? pedido.Texto("link"), ["Atletica"] = null
                    };
                    Usuarios.Add(usuario);
                    return new JsonObject { ["Ret"] = true, ["link"] = (string)usuario["Foto"] };
                }
            case "perfil.php":
                {
                    var usuario = Usuario(pedido.Texto("Email"));
                    if (Campos.All(c => pedido.Texto(c) == null))
                    {
                        if (usuario == null)
                            return null;
                        var perfil = new JsonObject { ["Email"] = (string)usuario["Email"], ["Foto"] = (string)usuario["Foto"] };
                        foreach (var campo in Campos)
                            perfil[campo] = (string)usuario[campo];
                        return perfil;
                    }
                    if (usuario == null)
                        return new JsonObject { ["Ret"] = false };
                    foreach (var campo in Campos)
                        usuario[campo] = pedido.Texto(campo);
                    usuario["DataNascimento"] = DataArmazenada(pedido.Texto("DataNascimento"));
                    if (link != null)
                        usuario["Foto"] = link;
                    return new JsonObject { ["Ret"] = true, ["link"] = link };
                }
            case "torcidometro.php":
                {
                    var usuario = Usuario(pedido.Texto("email"));
                    if (usuario == null)
                        return Ret(false);
                    usuario["Atletica"] = pedido.Inteiro("id_atletica");
                    return Ret(true);
                }
            case "ranking_torcidometro.php":
                {
                    var torcedores = Usuarios.Where(u => u["Atletica"] != null).Select(u => (int)u["Atletica"]).ToList();
                    var ranking = new JsonArray();
                    foreach (var grupo in torcedores.GroupBy(a => a).OrderByDescending(g => g.Count()))
                        ranking.Add(new JsonObject { ["id"] = grupo.Key.ToString(), ["percentual"] = Math.Round(100.0 * grupo.Count() / torcedores.Count).ToString(CultureInfo.InvariantCulture) });
                    return new JsonObject { ["ranking"] = ranking };
                }
            case "faleconosco.php":
                {
                    if (string.IsNullOrWhiteSpace(pedido.Texto("mensagem")))
                        return Ret(false);
                    var contato = pedido.Texto("email") + ": " + pedido.Texto("mensagem");
                    Contatos.Add(contato);
                    Console.WriteLine("Fale conosco de " + contato);
                    return Ret(true);
                }
            case "noticias.php":
                {
                    var destino = pedido.Texto("destino");
                    var noticias = Lista("noticias").Select(n => n.AsObject())
                        .Where(n => destino == "-1" || (string)n["destino"] == destino)
                        .OrderByDescending(n => DateTime.ParseExact((string)n["data"], "dd/MM/yyyy", CultureInfo.InvariantCulture));
                    return new JsonObject { ["noticia"] = new JsonArray(noticias.Select(n => n.DeepClone()).ToArray()) };
                }
            case "festas.php":
                return new JsonObject { ["festas"] = Lista("festas").DeepClone() };
            case "modalidades.php":
                return new JsonObject { ["Modalidades"] = Lista("modalidades").DeepClone() };
            case "jogos.php":
                {
                    int id = pedido.Inteiro("id_atletica");
                    bool emAndamento = pedido.Texto("tipo") == "true";
                    var jogos = Jogos.Where(j => ((int)j["id_desafiado"] == id || (int)j["id_desafiante"] == id) && (j["id_vencedora"] == null) == emAndamento);
                    return new JsonObject { ["Jogos"] = new JsonArray(jogos.Select(j => j.DeepClone()).ToArray()) };
                }
            case "criacaojogos.php":
                {
                    int id = pedido.Inteiro("id_modalidade");
                    return new JsonObject { ["Jogos"] = new JsonArray(Jogos.Where(j => (int)j["id_modalidade"] == id).Select(j => j.DeepClone()).ToArray()) };
                }
            case "criarjogo.php":
                {
                    int desafiado = pedido.Inteiro("id_desafiado"), desafiante = pedido.Inteiro("id_desafiante");
                    if (Modalidade(pedido.Inteiro("id_modalidade")) == null || desafiado == 0 || desafiante == 0 || desafiado == desafiante)
                        return Ret(false);
                    Jogos.Add(NovoJogo(pedido));
                    return Ret(true);
                }
            case "atualizarjogo.php":
                {
                    var jogo = Jogos.FirstOrDefault(j => (int)j["id_jogo"] == pedido.Inteiro("id_jogo"));
                    if (jogo == null)
                        return Ret(false);
                    PreencherJogo(jogo, pedido);
                    return Ret(true);
                }
            case "classificacao.php":
                {
                    var vitorias = Jogos.Where(j => j["id_vencedora"] != null).GroupBy(j => (int)j["id_vencedora"]).OrderByDescending(g => g.Count());
                    return new JsonObject { ["Modalidades"] = new JsonArray(vitorias.Select(g => (JsonNode)new JsonObject { ["Id"] = g.Key, ["Pontos"] = g.Count() }).ToArray()) };
                }
            default:
                return null;
        }
    }
}

/// <summary>
/// The chat: every request from a connection gets exactly one frame back.
/// </summary>
class Chat
{
    class Conexao
    {
        public WebSocket Socket;
        public string SalaAtual;
        public readonly SemaphoreSlim Envio = new(1, 1);
    }

    static readonly JsonSerializerOptions Opcoes = new() { PropertyNameCaseInsensitive = true };
    readonly List<Conexao> Conexoes = new();
    readonly List<Mensagem> Mensagens = new();
    int ProximoId = 1;

    class Mensagem
    {
        public string Message { get; set; }
        public int Id { get; set; }
        public List<Mensagem> Messages { get; set; }
        public string OwnerEmail { get; set; }
        public string OwnerName { get; set; }
        public string ChatName { get; set; }
        public int Type { get; set; }
        public string MessagePhoto { get; set; }
        public double Index { get; set; }
        public int IdAtletica { get; set; }
        public int UsersGeral { get; set; }
        public string Date { get; set; }
        public int Likes { get; set; }
        public string OwnerPhoto { get; set; }
    }

    public async Task Atender(WebSocket socket)
    {
        var conexao = new Conexao { Socket = socket };
        lock (this)
            Conexoes.Add(conexao);
        var buffer = new byte[64 * 1024];
        try
        {
            while (socket.State == WebSocketState.Open)
            {
                using var texto = new MemoryStream();
                WebSocketReceiveResult recebido;
                do
                {
                    recebido = await socket.ReceiveAsync(buffer, CancellationToken.None);
                    texto.Write(buffer, 0, recebido.Count);
                } while (!recebido.EndOfMessage);
                if (recebido.MessageType == WebSocketMessageType.Close)
                    break;
                var pedido = JsonSerializer.Deserialize<Mensagem>(texto.ToArray(), Opcoes);
                foreach (var (destino, resposta) in Responder(conexao, pedido))
                    await Enviar(destino, resposta);
            }
        }
        catch (WebSocketException) { }
        lock (this)
            Conexoes.Remove(conexao);
    }

    List<(Conexao, Mensagem)> Responder(Conexao conexao, Mensagem pedido)
    {
        lock (this)
        {
            var respostas = new List<(Conexao, Mensagem)>();
            IEnumerable<Conexao> Sala(string nome) => Conexoes.Where(c => c.SalaAtual == nome).Append(conexao).Distinct();
            switch (pedido.Type)
            {
                case 0:
                    pedido.Id = ProximoId++;
                    pedido.Date = DateTime.Now.ToString("HH:mm");
                    pedido.Likes = 0;
                    Mensagens.Add(pedido);
                    respostas.AddRange(Sala(pedido.ChatName).Select(c => (c, pedido)));
                    break;
                case 2:
                    conexao.SalaAtual = pedido.ChatName;
                    respostas.Add((conexao, new Mensagem
                    {
                        Type = 2, ChatName = pedido.ChatName,
                        Messages = Mensagens.Where(m => m.ChatName == pedido.ChatName && m.Id > pedido.Index).OrderBy(m => m.Id).Take(50).ToList()
                    }));
                    break;
                case 4:
                    var curtida = Mensagens.FirstOrDefault(m => m.Id == (int)pedido.Index);
                    if (curtida == null)
                        goto default;
                    curtida.Likes++;
                    var aviso = new Mensagem { Type = 4, Id = curtida.Id, ChatName = curtida.ChatName };
                    respostas.AddRange(Sala(curtida.ChatName).Select(c => (c, aviso)));
                    break;
                case 5:
                    respostas.Add((conexao, new Mensagem
                    {
                        Type = 5, ChatName = pedido.ChatName,
                        Messages = Mensagens.Where(m => m.ChatName == pedido.ChatName && m.Likes > 0 && m.Id < pedido.Index)
                            .OrderByDescending(m => m.Id).Take(50).Select(m => new Mensagem { Id = m.Id, Likes = m.Likes }).ToList()
                    }));
                    break;
                default:
                    respostas.Add((conexao, new Mensagem { Type = 3, UsersGeral = Conexoes.Count(c => c.Socket.State == WebSocketState.Open) }));
                    break;
            }
            return respostas;
        }
    }

    static async Task Enviar(Conexao destino, Mensagem mensagem)
    {
        var bytes = JsonSerializer.SerializeToUtf8Bytes(mensagem);
        await destino.Envio.WaitAsync();
        try
        {
            await destino.Socket.SendAsync(bytes, WebSocketMessageType.Text, true, CancellationToken.None);
        }
        catch (Exception) { }
        finally
        {
            destino.Envio.Release();
        }
    }
}
