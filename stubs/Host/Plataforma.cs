// Stand-in for the phone platform (the part a Xamarin.Forms backend plays): a main thread with its
// SynchronizationContext, timers, device information, system resources, and the services the app
// asks DependencyService for (SQLite connection, toasts).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BrimeVel.Model;
using BrimeVel.Services;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BrimeVel.Host
{
    /// <summary>
    /// The main (UI) thread: runs posted work in order, as a phone's UI loop does.
    /// </summary>
    public class Despachante : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback Acao, object Estado, bool Silencioso)> Fila = new();
        readonly Thread Thread;
        int Pendentes;
        public int TimersPendentes;
        public int RequisicoesPendentes;
        public DateTime UltimaAtividade = DateTime.UtcNow;

        public Despachante()
        {
            Thread = new Thread(Executar) { IsBackground = true, Name = "main" };
            Thread.Start();
        }

        public bool NaThreadPrincipal => Thread.CurrentThread == Thread;

        void Executar()
        {
            SetSynchronizationContext(this);
            foreach (var (_acao, _estado, _silencioso) in Fila.GetConsumingEnumerable())
            {
                try
                {
                    _acao(_estado);
                }
                catch (Exception _erro)
                {
                    // An exception from posted work is logged and the loop carries on. On a phone,
                    // an unhandled exception on the UI thread ends the app.
                    Tela.Registrar("ERRO: " + _erro.GetType().Name + ": " + _erro.Message);
                }
                finally
                {
                    if (!_silencioso)
                    {
                        UltimaAtividade = DateTime.UtcNow;
                        Interlocked.Decrement(ref Pendentes);
                    }
                }
            }
        }

        public override void Post(SendOrPostCallback _acao, object _estado)
        {
            Postar(_acao, _estado, false);
        }

        void Postar(SendOrPostCallback _acao, object _estado, bool _silencioso)
        {
            if (!_silencioso)
                Interlocked.Increment(ref Pendentes);
            Fila.Add((_acao, _estado, _silencioso));
        }

        public override void Send(SendOrPostCallback _acao, object _estado)
        {
            Invocar(() => { _acao(_estado); return true; }, false);
        }

        /// <summary>
        /// Runs _funcao on the main thread and waits for its result.
        /// </summary>
        public T Invocar<T>(Func<T> _funcao, bool _silencioso = false)
        {
            if (NaThreadPrincipal)
                return _funcao();
            var _tarefa = new TaskCompletionSource<T>();
            Postar(_ =>
            {
                try { _tarefa.SetResult(_funcao()); }
                catch (Exception _erro) { _tarefa.SetException(_erro); }
            }, null, _silencioso);
            return _tarefa.Task.GetAwaiter().GetResult();
        }

        public void PostarSilencioso(Action _acao)
        {
            Postar(_ => _acao(), null, true);
        }

        /// <summary>
        /// Idle: nothing queued, here or on the thread pool (where an HTTP request may still be on
        /// its way to start), no short timer or HTTP request pending, and a quiet moment since the
        /// last work.
        /// </summary>
        public bool Ocioso => Volatile.Read(ref Pendentes) == 0 && Volatile.Read(ref TimersPendentes) == 0
            && Volatile.Read(ref RequisicoesPendentes) == 0 && ThreadPool.PendingWorkItemCount == 0
            && (DateTime.UtcNow - UltimaAtividade).TotalMilliseconds > 300;
    }

    /// <summary>
    /// Counts the HTTP requests in flight (app and host alike), so the shell waits for their answers.
    /// </summary>
    class ObservadorHttp : IObserver<DiagnosticListener>, IObserver<System.Collections.Generic.KeyValuePair<string, object>>
    {
        readonly Despachante Principal;

        public ObservadorHttp(Despachante _principal)
        {
            Principal = _principal;
        }

        public void OnNext(DiagnosticListener _ouvinte)
        {
            if (_ouvinte.Name == "HttpHandlerDiagnosticListener")
                _ouvinte.Subscribe(this);
        }

        public void OnNext(System.Collections.Generic.KeyValuePair<string, object> _evento)
        {
            if (_evento.Key == "System.Net.Http.HttpRequestOut.Start")
                Interlocked.Increment(ref Principal.RequisicoesPendentes);
            else if (_evento.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                Interlocked.Decrement(ref Principal.RequisicoesPendentes);
                Principal.UltimaAtividade = DateTime.UtcNow;
            }
        }

        public void OnCompleted() { }
        public void OnError(Exception _erro) { }
    }

    class Relogio : Ticker
    {
        readonly Despachante Principal;
        Timer Timer;

        public Relogio(Despachante _principal)
        {
            Principal = _principal;
        }

        protected override void EnableTimer()
        {
            Timer = new Timer(_ => Principal.PostarSilencioso(() => SendSignals()), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            Timer?.Dispose();
        }
    }

    class InfoDispositivo : DeviceInfo
    {
        /// <summary>
        /// The screen sizes and scale are the same on every run. A phone's DeviceInfo reports the
        /// device's real screen.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    class RecursosDoSistema : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            // An empty dictionary, whereas a phone's provider fills in the system styles.
            return new ResourceDictionary();
        }
    }

    class BancoLocal : ISQLite
    {
        public SQLiteConnection GetConnection()
        {
            var _caminho = Environment.GetEnvironmentVariable("BRIMEVEL_DB");
            if (string.IsNullOrEmpty(_caminho))
                _caminho = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "brimevel.db3");
            return new SQLiteConnection(_caminho);
        }
    }

    class Mensagens : IMessage
    {
        public void LongAlert(string message) => Tela.Registrar("TOAST: " + message);
        public void ShortAlert(string message) => Tela.Registrar("TOAST: " + message);
    }

    /// <summary>
    /// The app's private storage (Xamarin.Forms caches downloaded images there).
    /// </summary>
    class Armazenamento : IIsolatedStorageFile
    {
        /// <summary>
        /// Files go under the system temp folder, shared by every run on the machine. A phone's
        /// isolated storage is private to the app.
        /// </summary>
        static readonly string Raiz = Path.Combine(Path.GetTempPath(), "brimevel-armazenamento");

        static string Caminho(string _caminho) => Path.Combine(Raiz, _caminho);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Caminho(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Caminho(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Caminho(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Caminho(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Caminho(path), mode, access));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Caminho(path), mode, access, share));
    }

    public class Plataforma : IPlatformServices
    {
        public static Despachante Principal { get; private set; }
        static readonly object Trava = new object();

        /// <summary>
        /// Sets up Xamarin.Forms once per process, before any Application is created.
        /// </summary>
        public static void Iniciar()
        {
            lock (Trava)
            {
                if (Principal != null)
                    return;
                Principal = new Despachante();
                DiagnosticListener.AllListeners.Subscribe(new ObservadorHttp(Principal));
                Principal.Invocar(() =>
                {
                    Device.PlatformServices = new Plataforma();
                    Device.Info = new InfoDispositivo();
                    Device.SetIdiom(TargetIdiom.Phone);
                    DependencyService.RegisterSingleton<ISystemResourcesProvider>(new RecursosDoSistema());
                    DependencyService.RegisterSingleton<ISQLite>(new BancoLocal());
                    DependencyService.RegisterSingleton<IMessage>(new Mensagens());
                    return true;
                });
            }
        }

        public bool IsInvokeRequired => !Principal.NaThreadPrincipal;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light. On a phone the theme follows the system setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Principal.Post(_ => action(), null);

        public Ticker CreateTicker() => new Relogio(Principal);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        /// <summary>
        /// The same numbers whatever the target type or the useOldSizes flag. On a phone the sizes
        /// come from the platform.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 20;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default. Android maps the platform's named colours.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        static readonly System.Net.Http.HttpClient Cliente = new System.Net.Http.HttpClient();

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Cliente.GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new Armazenamento();

        /// <summary>
        /// The URI is only logged. A phone opens it in another app.
        /// </summary>
        public void OpenUriAction(Uri uri) => Tela.Registrar("ABRIR: " + uri);

        /// <summary>
        /// Short timers count as pending work, so the shell waits for them before it shows the screen.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            bool _curto = interval <= TimeSpan.FromSeconds(5);
            if (_curto)
                Interlocked.Increment(ref Principal.TimersPendentes);
            Timer _timer = null;
            _timer = new Timer(_ => Principal.Post(__ =>
            {
                bool _repetir = false;
                try
                {
                    _repetir = callback();
                }
                finally
                {
                    if (_repetir)
                        _timer.Change(interval, Timeout.InfiniteTimeSpan);
                    else
                    {
                        _timer.Dispose();
                        if (_curto)
                            Interlocked.Decrement(ref Principal.TimersPendentes);
                    }
                }
            }, null), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() { }

        /// <summary>
        /// Every view measures 100 by 20 whatever the constraints. A platform renderer measures the
        /// native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
    }
}
