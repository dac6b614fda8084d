/*
 * Contract for showing a message as either a long or a short alert.
 */
namespace BrimeVel.Services
{
	public interface IMessage
	{
		void LongAlert(string message);
		void ShortAlert(string message);
	}
}
