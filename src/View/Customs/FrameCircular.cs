/*
 * Frame subclass with no members; gives the ranking its round frames.
 */
using Xamarin.Forms;

namespace BrimeVel.View.Customs
{
    public class FrameCircular : Frame
    {
    }
}
