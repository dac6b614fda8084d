/*
 * Wraps one SQLite connection, obtained through the Xamarin.Forms DependencyService, as the app's
 * local storage: one settings row, cached chat messages, and a last-seen id per chat. The
 * constructor opens the connection and creates the three tables, and the other methods query or
 * update them. Many methods swallow exceptions and return a default (0, an empty list, null, true
 * or false), so a failure shows up only as missing data. The config methods read the first
 * ConfigDatabase row through GetConfig and write it back with Update, so they need that row, which
 * InsertConfig adds and Logout removes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using BrimeVel.Model;

namespace BrimeVel.Model
{
    public class AcessoDados : IDisposable
    {
        /// <summary>
        /// Set only in the constructor; if getting the connection throws, the empty catch leaves it
        /// null and later calls on it throw.
        /// </summary>
        private SQLite.SQLiteConnection Conexao;

        public AcessoDados()
        {
            try
            {
                Conexao = DependencyService.Get<ISQLite>().GetConnection();
                // Runs on every construction; sqlite-net's CreateTable keeps an existing table and
                // its rows, so creating the object again does not clear data.
                Conexao.CreateTable<ConfigDatabase>();
                Conexao.CreateTable<MessageChatDatabase>();
                Conexao.CreateTable<ConfigChatDatabase>();
            }
            catch (Exception) { }
        }

        #region //ATUALIZAÇÃO CHAT
        public void UpdateChat()
        {
            var _config = GetConfig();
            // When the stored chat version is not the current one, all cached messages and per-chat
            // last ids are wiped and the version set, so this runs once per version bump; it needs
            // an existing config row.
            if (_config.VersaoChat != ConfigDatabase.VersaoChatAtual)
            {
                Conexao.DeleteAll<MessageChatDatabase>();
                Conexao.DeleteAll<ConfigChatDatabase>();
                _config.VersaoChat = ConfigDatabase.VersaoChatAtual;
                Conexao.Update(_config);
            }
        }
        #endregion

        /// <summary>
        /// Upsert of the last id seen for a chat, which GetLastIdChat reads back. For example, a
        /// first call ("A", 10) inserts a row, and a later ("A", 25) overwrites it to 25.
        /// </summary>
        public void RefreshLastIdChat(string _chat, int _id)
        {
            try
            {
                // Only the first matching row is used, so any duplicate rows for the same chat are
                // ignored.
                var chat = Conexao.Table<ConfigChatDatabase>().Where(config => config.Chat == _chat).ToList().FirstOrDefault();
                if (chat == null)
                {
                    ConfigChatDatabase configChat = new ConfigChatDatabase { UltimoId = _id, Chat = _chat };
                    Conexao.Insert(configChat);
                }
                else
                {
                    chat.UltimoId = _id;
                    Conexao.Update(chat);
                }
            }
            catch (Exception) { }

        }

        /// <summary>
        /// Returns 0 both when the chat has no stored row and when the query fails.
        /// </summary>
        public int GetLastIdChat(string _chat)
        {
            try
            {
                var _configs = Conexao.Table<ConfigChatDatabase>().Where(config => config.Chat == _chat);
                // The query runs twice, once for the null check and once to read UltimoId.
                if (_configs.ToList().FirstOrDefault() == null)
                    return 0;
                else
                    return _configs.ToList().FirstOrDefault().UltimoId;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// If the insert fails, the exception is swallowed and the message is not cached.
        /// </summary>
        public void InsertMessage(MessageChatDatabase _message)
        {
            try
            {
                Conexao.Insert(_message);
            }
            catch (Exception) { }
        }

        public void DeleteMessage(int _id_message)
        {
            // Indexing [0] throws ArgumentOutOfRangeException if no message has this id;
            // SetLike shares this behaviour, while InsertLike skips a message no longer stored.
            var _message = Conexao.Table<MessageChatDatabase>().Where(chat => chat.Id == _id_message).ToList()[0];
            Conexao.Delete(_message);
        }

        public void InsertIdMsg(int _id_message, string _msg)
        {
            // Matches by message text, so with duplicate texts only the newest row (the echo just
            // stored) gets the server id.
            var _message = Conexao.Table<MessageChatDatabase>().Where(chat => chat.Message == _msg).OrderByDescending(chat => chat.Id);
            if (_message != null && _message.ToList().Count > 0)
            {
                var _messageFound = _message.ToList()[0];
                _messageFound.Id = _id_message;
                Conexao.Update(_messageFound);
            }
        }

        /// <summary>
        /// With _aumentarLike the value is added, otherwise it replaces the count. With Likes = 3
        /// and _likes = 2, the result is 5 or 2.
        /// </summary>
        public void InsertLike(int _id_message, int _likes, bool _aumentarLike)
        {
            var _message = Conexao.Table<MessageChatDatabase>().Where(chat => chat.Id == _id_message).ToList().FirstOrDefault();
            if (_message == null)
                return;
            if (_aumentarLike)
            {
                _message.Likes += _likes;
            }
            else
            {
                _message.Likes = _likes;
            }
            Conexao.Update(_message);
        }

        /// <summary>
        /// Sets only the IsLiked flag; the Likes count is left to InsertLike.
        /// </summary>
        public void SetLike(int _id_message)
        {
            var _message = Conexao.Table<MessageChatDatabase>().Where(chat => chat.Id == _id_message).ToList()[0];
            _message.IsLiked = true;
            Conexao.Update(_message);
        }

        /// <summary>
        /// Takes the 50 highest ids and reverses them so the result is oldest-first. With ids
        /// 1..80, the code takes 80..31 and returns 31..80. ToList runs before Take, so every
        /// matching row is loaded first.
        /// </summary>
        public List<MessageChatDatabase> GetChat(string _chatName)
        {
            try
            {
                var _chats = Conexao.Table<MessageChatDatabase>().Where(chat => chat.ChatName == _chatName).OrderByDescending(chat => chat.Id).ToList().Take(50).ToList();
                _chats.Reverse();
                return _chats;
            }
            catch (Exception)
            {
                return new List<MessageChatDatabase>();
            }

        }

        /// <summary>
        /// Counts every cached message of the chat, not just the 50 that GetChat returns; the
        /// OrderBy does not affect the count.
        /// </summary>
        public int CountChat(string _chatName)
        {
            try
            {
                return Conexao.Table<MessageChatDatabase>().Where(chat => chat.ChatName == _chatName).OrderBy(chat => chat.Id).ToList().Count;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// GetConfig reads only the first row, so inserting a second config row has no visible
        /// effect.
        /// </summary>
        public void InsertConfig(ConfigDatabase _config)
        {
            try
            {
                Conexao.Insert(_config);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// After this, GetConfig returns null, GetTermoAceito returns true, and
        /// VersaoDiferenteTermoUso returns false through its catch. With no row, Delete(null)
        /// throws and the exception is swallowed.
        /// </summary>
        public void Logout()
        {
            try
            {
                Conexao.Delete(GetConfig());
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Only the Id is stored. With no config row, the NullReferenceException is caught and
        /// nothing is saved.
        /// </summary>
        public void InsertAtletica(Atletica _atletica)
        {
            try
            {
                var _config = GetConfig();
                _config.IdAtletica = _atletica.Id;
                Conexao.Update(_config);
            }
            catch (Exception) { }
        }

        public void UpdateVersaoTermoUso()
        {
            try
            {
                var _config = GetConfig();
                // The accepted terms version is the current one, the same that
                // VersaoDiferenteTermoUso checks against.
                _config.VersaoTermoDeUso = ConfigDatabase.VersaoAtual;
                _config.TermoAceito = true;

                Conexao.Update(_config);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Same read-modify-write of the config row as InsertAtletica; it silently does nothing
        /// when no row exists.
        /// </summary>
        public void UpdateFoto(string _foto)
        {
            try
            {
                var _config = GetConfig();
                _config.fotoUrl = _foto;
                Conexao.Update(_config);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// With no config row, GetConfig returns null, the property access throws, and the catch
        /// returns false, so a logged-out state never reports a new terms version.
        /// </summary>
        public bool VersaoDiferenteTermoUso()
        {
            try
            {
                return GetConfig().VersaoTermoDeUso != ConfigDatabase.VersaoAtual;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A missing row or any error counts as accepted (true).
        /// </summary>
        public bool GetTermoAceito()
        {
            try
            {
                var _config = GetConfig();

                if (_config != null)
                    return _config.TermoAceito;
                else
                    return true;
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the first settings row, or null when the table is empty or the query fails.
        /// </summary>
        public ConfigDatabase GetConfig()
        {
            try
            {
                return ((from config in Conexao.Table<ConfigDatabase>() select config).ToList()).FirstOrDefault();
            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// Any error here is swallowed, including the one from a null Conexao.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Conexao.Dispose();
            }
            catch (Exception) { }
        }
    }
}
