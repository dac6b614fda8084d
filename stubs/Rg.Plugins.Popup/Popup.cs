// Stand-in for the Rg.Plugins.Popup library (popup pages over the current page): only the members
// the app calls. The popup stack is kept here; the host shows its top over the page below.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        /// <summary>Called when the dimmed background is tapped; true closes the popup.</summary>
        protected virtual bool OnBackgroundClicked()
        {
            return true;
        }
    }
}

namespace Rg.Plugins.Popup.Services
{
    using Rg.Plugins.Popup.Pages;

    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        readonly List<PopupPage> Pilha = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack => Pilha;

        public Task PushAsync(PopupPage _page, bool _animate = true)
        {
            if (Pilha.Contains(_page))
                throw new InvalidOperationException("The page has been pushed already.");
            Pilha.Add(_page);
            _page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool _animate = true)
        {
            if (Pilha.Count == 0)
                throw new IndexOutOfRangeException("No Page in PopupStack");
            return RemovePageAsync(Pilha[Pilha.Count - 1]);
        }

        public Task RemovePageAsync(PopupPage _page, bool _animate = true)
        {
            if (!Pilha.Remove(_page))
                throw new InvalidOperationException("The page has not been pushed yet.");
            _page.SendDisappearing();
            return Task.CompletedTask;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    using Rg.Plugins.Popup.Pages;
    using Rg.Plugins.Popup.Services;

    public static class NavigationExtensions
    {
        public static Task PushPopupAsync(this INavigation _navigation, PopupPage _page, bool _animate = true)
        {
            return PopupNavigation.Instance.PushAsync(_page, _animate);
        }

        public static Task PopPopupAsync(this INavigation _navigation, bool _animate = true)
        {
            return PopupNavigation.Instance.PopAsync(_animate);
        }
    }
}
