/*
 * Two chat kinds, with Simples as 0 and Botoes as 1 by default.
 */
namespace BrimeVel.View.Customs
{
    public enum ChatTipo
    {
        Simples,
        Botoes
    }
}
