/*
 * One message shape that can carry a single message, a batch in Messages, or the counters
 * UsersGeral and UsersAtletica, with unused members left at their defaults.
 */
using System.Collections.Generic;

namespace BrimeVel.Model
{
    public class ChatProtocol
    {
        /* Geral */
        public string Message { get; set; }
        public int Id { get; set; }
        public List<ChatProtocol> Messages { get; set; }

        /* Envio de Mensagens */
        public string OwnerEmail { get; set; }
        public string OwnerName { get; set; }
        public string ChatName { get; set; }
        public int Type { get; set; }
        public string MessagePhoto { get; set; }
        public double Index { get; set; }
        public int IdAtletica { get; set; }

        /* Informações Gerais */
        public int UsersGeral { get; set; }
        public int UsersAtletica { get; set; }

        /* Informações das mensagens */
        public string Date { get; set; }
        public int Likes { get; set; }
        public string OwnerPhoto { get; set; }

        /// <summary>
        /// Copies a Mensagem, storing Type as the numeric value of its MensagemTipo. Id, Date and
        /// Likes are not copied, so they stay 0 or null.
        /// </summary>
        public ChatProtocol(Mensagem _message, string _chatName, int _index)
        {
            Message = _message.Texto;
            OwnerEmail = _message.RemetenteEmail;
            OwnerPhoto = _message.RemetenteFoto;
            OwnerName = _message.RemetenteNome;
            ChatName = _chatName;
            Type = (int)_message.Tipo;
            MessagePhoto = _message.MensagemFoto;
            Index = _index;
            IdAtletica = _message.IdAtletica;
        }

        /// <summary>
        /// Bare packet with only type, chat name and index; Message and the sender fields stay
        /// null.
        /// </summary>
        public ChatProtocol(int _type, string _chatName, int _index)
        {
            Type = _type;
            ChatName = _chatName;
            Index = _index;
        }

        /// <summary>
        /// Leaves every member at its default.
        /// </summary>
        public ChatProtocol() { }
    }
}
