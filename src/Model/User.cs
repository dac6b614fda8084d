using BrimeVel.ViewModel;

namespace BrimeVel.Model
{
    /// <summary>
    /// The signed-in user, shared by the pages; also the shape of the profile that perfil.php sends.
    /// </summary>
    public class User
    {
        public string Email { get; set; }
        public string Senha { get; set; }
        public string Token { get; set; }
        public string Nome { get; set; }
        public string Cpf { get; set; }
        public string Rg { get; set; }
        public string Telefone { get; set; }
        public string DataNascimento { get; set; }
        public string Endereco { get; set; }
        public string Complemento { get; set; }
        public string Numero { get; set; }
        public string Bairro { get; set; }
        public string Cidade { get; set; }
        public string Estado { get; set; }
        public string Foto { get; set; }
        public Atletica Inter { get; set; }
        /// <summary>
        /// Set when the server announces a newer version; the pages then refuse to go on.
        /// </summary>
        public bool AppBloqueado { get; set; }
        /// <summary>
        /// The chat connection, opened by the first chat shown and kept for the session.
        /// </summary>
        public WSRequests WebSocket { get; set; }
    }
}
