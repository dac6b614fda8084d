/*
 * Six message kinds whose int values run from 0 to 5 in order.
 */
namespace BrimeVel.Model
{
    public enum MensagemTipo
    {
        message,
        enterChat,
        requestChat,
        requestNumberUsers,
        like,
        requestNumberLikes
    }
}
