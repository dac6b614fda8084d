/*
 * SQLite table row pairing a chat name with a stored version and an UltimoId value; SQLite
 * generates Id on insert.
 */
using SQLite;

namespace BrimeVel.Model
{
    class ConfigChatDatabase
    {
        public static int VersaoAtual = 1;
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Chat { get; set; }
        public int Versao { get; set; }
        public int UltimoId { get; set; }
    }
}
