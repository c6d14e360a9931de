/*
 * Provides shared plumbing for the page view models. It supplies Prism property-change support and
 * no-op navigation and lifecycle hooks that subclasses can override. It also offers a guard that
 * lets only one user action run at a time, and a helper that turns a main-thread dispatch into an
 * awaitable task. The guard's flag is protected, and it is reset when the page is navigated away
 * from.
 */
using System;
using System.Threading.Tasks;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace Mobile.Base.ViewModels
{
    public abstract class BaseViewModel : BindableBase, INavigationAware
    {
        protected IAuthService AuthService { get; set; }
        /// <summary>
        /// Set while a guarded action runs. All three AllowOneAction overloads share this flag, so
        /// one running action blocks the others too.
        /// </summary>
        protected bool blockActions;

        private readonly object actionLock = new object();

        protected BaseViewModel()
        { }

        public virtual void OnAppearing()
        { }

        public virtual void OnDisappearing()
        { }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        { }

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Clears the guard when leaving the page, so an action still marked as running does
            // not block input when the page is shown again.
            blockActions = false;
        }

        public virtual bool OnBackButtonPressed()
        {
            return false;
        }

        protected void AllowOneAction(Action actionToExecute)
        {
            // The check and the set happen under one lock, so two concurrent callers cannot both
            // pass; a blocked call returns without running or queuing its action.
            lock (actionLock)
            {
                if (blockActions)
                    return;

                blockActions = true;
            }

            try
            {
                actionToExecute.Invoke();
            }
            finally
            {
                blockActions = false;
            }
        }

        protected async Task AllowOneAction(Func<Task> actionToExecute)
        {
            lock (actionLock)
            {
                if (blockActions)
                    return;

                blockActions = true;
            }

            try
            {
                // The flag stays set until the awaited task finishes, so the guard covers the
                // whole asynchronous operation; finally clears it even when the task throws.
                await actionToExecute.Invoke();
            }
            finally
            {
                blockActions = false;
            }
        }

        protected async Task AllowOneAction(Func<object, Task> actionToExecute, object arg)
        {
            lock (actionLock)
            {
                if (blockActions)
                    return;

                blockActions = true;
            }

            try
            {
                await actionToExecute.Invoke(arg);
            }
            finally
            {
                blockActions = false;
            }
        }

        public Task BeginInvokeOnMainThreadAsync(Action a)
        {
            var tcs = new TaskCompletionSource<bool>();

            // The returned task completes once the action has run on the main thread, or faults
            // with the action's exception. This lets callers await work that
            // BeginInvokeOnMainThread alone would only schedule.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    a();
                    tcs.SetResult(true);
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            });

            return tcs.Task;
        }
    }
}
