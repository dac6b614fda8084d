/*
 * In-memory chat message: text, type, sender name, photo and email, privacy flag, attached photo,
 * date text, athletic id and likes. ChatProtocol and MessageChatDatabase are both built from it.
 */
namespace BrimeVel.Model
{
    public class Mensagem
    {
        public int Id { get; set; }
        public string Texto { get; set; }
        public string RemetenteNome { get; set; }
        public string RemetenteFoto { get; set; }
        public string RemetenteEmail { get; set; }
        public bool MensagemPrivada { get; set; }
        public string MensagemFoto { get; set; }
        public MensagemTipo Tipo { get; set; }
        public string Data { get; set; }
        public int IdAtletica { get; set; }
        /// <summary>
        /// Not set by the constructor, so every new message starts with false.
        /// </summary>
        public bool isLiked { get; set; }
        public int Likes { get; set; }
        /// <summary>
        /// The parameter order differs from the property order: the privacy flag comes before the
        /// email, and the id comes after it. Positional calls must follow this list.
        /// </summary>
        public Mensagem(string _texto, MensagemTipo _tipo, string _remetenteNome, bool _mensagemPrivada, string _remetenteEmail, int _id, int _idAtletica, string _mensagemFoto, string _data, int _likes, string _remetenteFoto)
        {
            Texto = _texto;
            Tipo = _tipo;
            RemetenteNome = _remetenteNome;
            RemetenteEmail = _remetenteEmail;
            MensagemPrivada = _mensagemPrivada;
            MensagemFoto = _mensagemFoto;
            Id = _id;
            IdAtletica = _idAtletica;
            Data = _data;
            Likes = _likes;
            RemetenteFoto = _remetenteFoto;
        }
    }
}
