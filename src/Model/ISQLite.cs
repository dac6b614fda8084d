/*
 * Implementers decide how to create the SQLiteConnection that they return.
 */
using SQLite;

namespace BrimeVel.Model
{
    public interface ISQLite
    {
        SQLiteConnection GetConnection();
    }
}
