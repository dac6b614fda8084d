/*
 * Contract for any type that exposes a settable Action string.
 */
namespace BrimeVel.Model
{
    public interface IRequest
    {
        string Action { get; set; }
    }
}
