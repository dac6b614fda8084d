/*
 * Settable properties describing one menu entry: its id, title, image and page.
 */
namespace BrimeVel.View
{
    public class MenuItem
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Image { get; set; }
        public Xamarin.Forms.Page CurrentPage { get; set; }

    }
}
