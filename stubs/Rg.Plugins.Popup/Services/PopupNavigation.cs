// Stand-in for Rg.Plugins.Popup's PopupNavigation (package not served): keeps the stack of shown popups,
// sending Appearing/Disappearing as pages are pushed and popped.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
    }

    public static class PopupNavigation
    {
        static readonly Lazy<IPopupNavigation> _instance = new Lazy<IPopupNavigation>(() => new PopupNavigationImpl());

        public static IPopupNavigation Instance => _instance.Value;
    }

    internal class PopupNavigationImpl : IPopupNavigation
    {
        readonly List<PopupPage> _stack = new List<PopupPage>();
        readonly object _lock = new object();

        public IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (_lock) return _stack.ToArray(); }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));

            lock (_lock)
            {
                if (_stack.Contains(page))
                    throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
                _stack.Add(page);
            }
            if (page.Parent == null && Application.Current != null)
                page.Parent = Application.Current;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            PopupPage page;
            lock (_lock)
            {
                if (_stack.Count == 0)
                    throw new IndexOutOfRangeException("No Page in PopupStack");
                page = _stack[_stack.Count - 1];
                _stack.RemoveAt(_stack.Count - 1);
            }
            page.SendDisappearing();
            return Task.CompletedTask;
        }
    }
}
