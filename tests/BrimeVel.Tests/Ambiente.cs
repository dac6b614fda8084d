/*
 * Sets the app's server, chat, Facebook and Graph addresses as process environment variables and
 * starts the Server stub's newest build on loopback. The static constructor does this and calls
 * Plataforma.Iniciar on the first use of any member. Each test then points BRIMEVEL_DB at its own
 * file, through NovoBanco, Sessao or Logado, before it builds a Tela, and reaches that file
 * through NoBanco. Environment variables and the one server process are shared by the whole test
 * process, which is why the assembly attribute turns off parallel tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using BrimeVel.Host;
using BrimeVel.Model;
using Newtonsoft.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrimeVel.Tests
{
    /// <summary>
    /// The stand-in server on loopback, the app's settings pointed at it, and a fresh SQLite file per test.
    /// </summary>
    public static class Ambiente
    {
        /// <summary>
        /// The trailing slash matters because action names and paths are appended directly, as in
        /// Servidor + "versao.php".
        /// </summary>
        public static readonly string Servidor = "http://127.0.0.1:5017/";
        /// <summary>
        /// Tries the output folder and then 1 to 9 levels above it (n = 0 gives the folder itself)
        /// until one holds BrimeVel.sln; First throws if none does.
        /// </summary>
        public static readonly string Raiz = Enumerable.Range(0, 10)
            .Select(n => Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, string.Concat(Enumerable.Repeat("../", n)))))
            .First(d => File.Exists(Path.Combine(d, "BrimeVel.sln")));
        static readonly HttpClient Cliente = new HttpClient();
        /// <summary>
        /// Output lines arrive on a reader thread while tests poll this queue, so it has to be a
        /// concurrent collection.
        /// </summary>
        public static readonly System.Collections.Concurrent.ConcurrentQueue<string> SaidaDoServidor = new();
        static Process ProcessoDoServidor;

        static Ambiente()
        {
            Environment.SetEnvironmentVariable("BRIMEVEL_SERVIDOR", Servidor);
            Environment.SetEnvironmentVariable("BRIMEVEL_CHAT", Servidor.Replace("http", "ws"));
            Environment.SetEnvironmentVariable("BRIMEVEL_FACEBOOK", Servidor + "facebook/");
            Environment.SetEnvironmentVariable("BRIMEVEL_GRAPH", Servidor + "graph/");
            ProcessoDoServidor = IniciarServidor(Servidor, null);
            AppDomain.CurrentDomain.ProcessExit += (s, e) => ProcessoDoServidor.Kill(true);
            Plataforma.Iniciar();
        }

        /// <summary>
        /// Takes the most recently written copy of the project's dll found anywhere under
        /// stubs/&lt;projeto&gt;/bin, whatever the build configuration.
        /// </summary>
        public static string Dll(string projeto) =>
            Directory.GetFiles(Path.Combine(Raiz, "stubs", projeto, "bin"), projeto + ".dll", SearchOption.AllDirectories).OrderByDescending(File.GetLastWriteTime).First();

        /// <summary>
        /// Polls versao.php up to 100 times, 200 ms apart, until a request succeeds, then returns
        /// the running process. If no request succeeds, it throws. semente, when not null, is a
        /// seed file path passed as --seed.
        /// </summary>
        public static Process IniciarServidor(string url, string semente)
        {
            var inicio = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            inicio.ArgumentList.Add(Dll("Server"));
            inicio.ArgumentList.Add("--urls");
            // --urls takes the address without the trailing slash.
            inicio.ArgumentList.Add(url.TrimEnd('/'));
            if (semente != null)
            {
                inicio.ArgumentList.Add("--seed");
                inicio.ArgumentList.Add(semente);
            }
            var processo = Process.Start(inicio);
            // The handler is attached before BeginOutputReadLine so that the first lines are not
            // lost.
            processo.OutputDataReceived += (s, e) => { if (e.Data != null) SaidaDoServidor.Enqueue(e.Data); };
            processo.BeginOutputReadLine();
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    Cliente.PostAsync(url + "versao.php", new StringContent("{}")).Result.EnsureSuccessStatusCode();
                    return processo;
                }
                catch (Exception) { Thread.Sleep(200); }
            }
            throw new Exception("server did not start");
        }

        /// <summary>
        /// Freezes the shared server while the steps run, then kills it, so its connections drop
        /// with what was sent unanswered, and starts a new, empty one on the same port.
        /// </summary>
        public static void DerrubarServidor(Action enquantoParado)
        {
            // SIGSTOP, sent through the kill command, suspends the server without closing its
            // sockets, so whatever the steps send gets no reply.
            Process.Start("kill", "-STOP " + ProcessoDoServidor.Id).WaitForExit();
            enquantoParado();
            // Kill(true) also ends child processes. Waiting for exit lets the port close before a
            // replacement binds it.
            ProcessoDoServidor.Kill(true);
            ProcessoDoServidor.WaitForExit();
            ProcessoDoServidor = IniciarServidor(Servidor, null);
        }

        /// <summary>
        /// Returns the response body whatever the status code, for tests that inspect the server's
        /// state directly.
        /// </summary>
        public static string Post(string acao, object corpo) =>
            Cliente.PostAsync(Servidor + acao, new StringContent(JsonConvert.SerializeObject(corpo), Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;

        /// <summary>
        /// Points the app at a new, empty SQLite file.
        /// </summary>
        public static string NovoBanco()
        {
            var caminho = Path.Combine(Path.GetTempPath(), "brimevel-" + Guid.NewGuid().ToString("N") + ".db3");
            Environment.SetEnvironmentVariable("BRIMEVEL_DB", caminho);
            return caminho;
        }

        /// <summary>
        /// Opens a fresh AcessoDados for each call through Plataforma.Principal.Invocar, returns
        /// acao's result, and disposes the connection afterwards.
        /// </summary>
        public static T NoBanco<T>(Func<AcessoDados, T> acao) =>
            Plataforma.Principal.Invocar(() => { using (var dados = new AcessoDados()) return acao(dados); });

        public static Tela NovaTela() => new Tela(() => new App());

        /// <summary>
        /// A registered user with an association and a stored session, as after a first login.
        /// </summary>
        public static void Sessao(string email, int idAtletica = 16)
        {
            // Registers the user and their association on the server first, then switches to a new
            // local database and stores the session there. For example, "ana@x" gets the name
            // "Teste ana". A stored terms version of 2 instead of 3 makes the app show an update
            // alert, as Termos_de_uso_aceitos_e_novidade checks.
            Post("consulta.php", new { email, nome = "Teste " + email.Split('@')[0], senha = "segredo", tipo = "2", datanascimento = "07/03/1990" });
            Post("torcidometro.php", new { email, id_atletica = idAtletica });
            NovoBanco();
            NoBanco(d =>
            {
                d.InsertConfig(new ConfigDatabase { Email = email, Nome = "Teste " + email.Split('@')[0], IdAtletica = idAtletica, fotoUrl = "defaultuser.png", TermoAceito = true, VersaoTermoDeUso = 3, VersaoChat = 4 });
                return true;
            });
        }

        /// <summary>
        /// Sessao must come first, because the new Tela reads the database that Sessao just filled.
        /// </summary>
        public static Tela Logado(string email, int idAtletica = 16)
        {
            Sessao(email, idAtletica);
            return NovaTela();
        }
    }
}
