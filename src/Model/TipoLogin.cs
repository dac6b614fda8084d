/*
 * Two login kinds, with Facebook as 0 and Normal as 1 by default.
 */
namespace BrimeVel.Model
{
	public enum TipoLogin
    {
        Facebook, 
        Normal
	}
}
