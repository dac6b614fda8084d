using Xamarin.Forms;

namespace BrimeVel.Services
{
    public class Toast
    {
        /// <summary>
        /// Exibe uma mensagem curta na tela.
        /// </summary>
        /// <param name="_message"></param>
        /// <param name="_short"></param>
        public static void Send(string _message, bool _short = true)
        {
            // Resolves the platform IMessage on every call, so an implementation must be
            // registered with DependencyService on each platform.
            if (_short)
                DependencyService.Get<IMessage>().ShortAlert(_message);
            else
                DependencyService.Get<IMessage>().LongAlert(_message);
        }
    }
}
