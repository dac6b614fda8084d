/*
 * SQLite row that caches one chat message per server Id, built from a Mensagem plus the chat name.
 */
using SQLite;
using Xamarin.Forms;

namespace BrimeVel.Model
{
    public class MessageChatDatabase
    {
        /// <summary>
        /// Not auto-increment: the key is the Mensagem's Id, so storing the same message twice
        /// collides on the key unless an insert-or-replace is used.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        public int Type { get; set; }
        public string OwnerName { get; set; }
        public string OwnerPhoto { get; set; }
        public string OwnerEmail { get; set; }
        public string ChatName { get; set; }
        public string Message { get; set; }
        public string MessagePhoto { get; set; }
        public int IdAtletica { get; set; }
        public string Data { get; set; }
        public int Likes { get; set; }
        public bool IsLiked { get; set; }

        public MessageChatDatabase(Mensagem _message, string _chat)
        {
            Id = _message.Id;
            Type = (int)_message.Tipo;
            OwnerName = _message.RemetenteNome;
            OwnerPhoto = _message.RemetenteFoto;
            OwnerEmail = _message.RemetenteEmail;
            ChatName = _chat;
            Message = _message.Texto;
            MessagePhoto = _message.MensagemFoto;
            IdAtletica = _message.IdAtletica;
            Data = _message.Data;
            Likes = _message.Likes;
            // Always false here, whatever Mensagem.isLiked holds. MensagemPrivada is not stored at
            // all.
            IsLiked = false;
        }

        /// <summary>
        /// sqlite-net needs a parameterless constructor to materialise rows read back from the
        /// table.
        /// </summary>
        public MessageChatDatabase() { }
    }
}
