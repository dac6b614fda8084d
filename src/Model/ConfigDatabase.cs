using SQLite;
using Xamarin.Forms;

namespace BrimeVel.Model
{
    /// <summary>
    /// This is the single local row for the logged-in user's profile and settings.
    /// </summary>
    public class ConfigDatabase
    {
        /// <summary>
        /// These constants are not columns. They are compared with the stored VersaoTermoDeUso and
        /// VersaoChat to detect when the terms or chat storage have changed.
        /// </summary>
        public const int VersaoAtual = 3;
        public const int VersaoChatAtual = 4;

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Nome { get; set; }
        public string Email { get; set; }
        public string NomeAletica { get; set; }
        public string fotoUrl { get; set; }
        public int IdAtletica { get; set; }
        public int VersaoTermoDeUso { get; set; }
        public bool TermoAceito { get; set; }
        public int VersaoChat { get; set; }
    }
}
