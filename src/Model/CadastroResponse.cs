/*
 * Carries a boolean result flag and a link string, nothing else.
 */
namespace BrimeVel.Model
{
    public class CadastroResponse
    {
        public bool Ret { get; set; }
        public string link { get; set; }
    }
}
