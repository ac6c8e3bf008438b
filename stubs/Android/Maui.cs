// Stand-in for MAUI's Android layer (MauiApplication, MauiAppCompatActivity, the handlers that put
// pages on the screen and the platform's alert dialogs): what it does at start, without Android.
using Android.OS;
using Android.Runtime;
using Android.StandIn;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui
{
    /// <summary>
    /// The app's Android application object. Android creates it first and calls <see cref="OnCreate"/>:
    /// the device services, the UI thread's dispatcher, then the app built from <see cref="CreateMauiApp"/>.
    /// </summary>
    public abstract class MauiApplication : IPlatformApplication
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership)
        {
            Current = this;
            IPlatformApplication.Current = this;
        }

        public static MauiApplication Current { get; private set; }

        public IServiceProvider Services { get; private set; }

        public IApplication Application { get; private set; }

        protected abstract MauiApp CreateMauiApp();

        public virtual void OnCreate()
        {
            DispatcherProvider.SetCurrent(new LooperDispatcherProvider());
            Android.StandIn.Essentials.Install(GetType().Assembly);
            Services = CreateMauiApp().Services;
            Application = Services.GetRequiredService<IApplication>();
            Application.Handler = new StandInHandler(new MauiContext(new PhoneServices(Services)));
        }
    }

    /// <summary>
    /// The app's launcher activity: <see cref="OnCreate"/> creates the MAUI window from
    /// <see cref="IApplication.CreateWindow"/>, with the app's services on its handler.
    /// </summary>
    public class MauiAppCompatActivity
    {
        /// <summary>The Android window (its flags, e.g. Secure).</summary>
        public Android.Views.Window Window { get; } = new();

        /// <summary>The MAUI window shown in this activity.</summary>
        public Controls.Window MauiWindow { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            var app = MauiApplication.Current;
            var context = new MauiContext(new PhoneServices(app.Services.CreateScope().ServiceProvider));
            MauiWindow = (Controls.Window)app.Application.CreateWindow(new ActivationState(context));
            MauiWindow.Handler = new StandInHandler(context);
            MauiWindow.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(Controls.Window.Page)) ShowPages(); };
            MauiWindow.ModalPushed += (_, _) => ShowPages();
            ((IWindow)MauiWindow).Created();
            ShowPages();
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
            ((IWindow)MauiWindow).Activated();
            ((IWindow)MauiWindow).Resumed();
        }

        /// <summary>Gives the pages now on the screen a handler, as the platform does when it shows them.</summary>
        public void ShowPages()
        {
            var context = MauiWindow.Handler?.MauiContext;
            void Show(Page page)
            {
                if (page != null && page.Handler == null)
                    page.Handler = new StandInHandler(context);
            }
            Show(MauiWindow.Page);
            if (MauiWindow.Page is Shell shell)
            {
                shell.Navigated -= OnNavigated;
                shell.Navigated += OnNavigated;
                // The shell's platform renderer creates the page of the ShellContent it shows.
                (shell.CurrentItem?.CurrentItem?.CurrentItem as IShellContentController)?.GetOrCreateContent();
                Show(shell.CurrentPage);
                foreach (var page in shell.Navigation.NavigationStack)
                    Show(page);
            }
            foreach (var page in MauiWindow.Navigation.ModalStack)
                Show(page);
        }

        void OnNavigated(object sender, ShellNavigatedEventArgs e) => ShowPages();
    }

    /// <summary>A handler with no platform view: it carries the MauiContext (and so the app's services).</summary>
    public sealed class StandInHandler : IViewHandler
    {
        public StandInHandler(IMauiContext context) => MauiContext = context;

        public IMauiContext MauiContext { get; private set; }
        public IElement VirtualView { get; private set; }
        IView IViewHandler.VirtualView => VirtualView as IView;
        public object PlatformView => VirtualView;
        public bool HasContainer { get; set; }
        public object ContainerView => null;

        public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;
        public void SetVirtualView(IElement view) => VirtualView = view;
        public void UpdateValue(string property) { }
        public void Invoke(string command, object args = null) { }
        public void DisconnectHandler() => VirtualView = null;
        public Size GetDesiredSize(double widthConstraint, double heightConstraint) => Size.Zero;
        public void PlatformArrange(Rect frame) { }
    }

    /// <summary>The app's services, plus the platform's alert dialogs that MAUI asks for by key.</summary>
    sealed class PhoneServices : IKeyedServiceProvider
    {
        const string Prefix = "Microsoft.Maui.Controls.";
        readonly IServiceProvider services;

        public PhoneServices(IServiceProvider services) => this.services = services;

        public object GetService(Type serviceType) =>
            serviceType == typeof(IServiceProvider) || serviceType == typeof(IKeyedServiceProvider) ? this : services.GetService(serviceType);

        public object GetKeyedService(Type serviceType, object serviceKey) => serviceKey switch
        {
            Prefix + "DisplayAlert" => new Func<Page, AlertArguments, Task<bool>>(Dialog.ShowAlert),
            Prefix + "DisplayActionSheet" => new Func<Page, ActionSheetArguments, Task<string>>(Dialog.ShowActionSheet),
            Prefix + "DisplayPrompt" => new Func<Page, PromptArguments, Task<string>>(Dialog.ShowPrompt),
            _ => (services as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey)
        };

        public object GetRequiredKeyedService(Type serviceType, object serviceKey) =>
            GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service {serviceType} for key {serviceKey}.");
    }
}

namespace Android.StandIn
{
    /// <summary>An alert, action sheet or prompt on the screen, waiting for a button.</summary>
    public sealed class Dialog
    {
        static readonly List<Dialog> open = new();
        readonly Action<string> answer;

        Dialog(string kind, string title, string message, IEnumerable<string> buttons, Action<string> answer)
        {
            Kind = kind;
            Title = title;
            Message = message;
            Buttons = buttons.Where(b => !string.IsNullOrEmpty(b)).ToList();
            this.answer = answer;
            lock (open) open.Add(this);
        }

        /// <summary>The dialog on top, or null.</summary>
        public static Dialog Current { get { lock (open) return open.LastOrDefault(); } }

        /// <summary>Closes every dialog without an answer (a new start of the app).</summary>
        public static void DismissAll()
        {
            lock (open) open.Clear();
        }

        public string Kind { get; }
        public string Title { get; }
        public string Message { get; }
        public IReadOnlyList<string> Buttons { get; }
        /// <summary>A prompt's input field: its placeholder and the text typed in it.</summary>
        public string Placeholder { get; private init; }
        public string Text { get; set; }

        /// <summary>Taps one of <see cref="Buttons"/>; the dialog closes.</summary>
        public void Answer(string button)
        {
            if (!Buttons.Contains(button))
                throw new ArgumentException($"The {Kind} has no button \"{button}\" (it has: {string.Join(", ", Buttons)}).");
            lock (open) open.Remove(this);
            answer(button);
        }

        internal static Task<bool> ShowAlert(Page page, AlertArguments a)
        {
            var result = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            new Dialog("alert", a.Title, a.Message, new[] { a.Accept, a.Cancel }, b => result.SetResult(b == a.Accept && a.Accept != null));
            return result.Task;
        }

        internal static Task<string> ShowActionSheet(Page page, ActionSheetArguments a)
        {
            var result = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            new Dialog("action sheet", a.Title, null, a.Buttons.Append(a.Destruction).Append(a.Cancel), b => result.SetResult(b));
            return result.Task;
        }

        internal static Task<string> ShowPrompt(Page page, PromptArguments a)
        {
            var result = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            Dialog dialog = null;
            dialog = new Dialog("prompt", a.Title, a.Message, new[] { a.Accept, a.Cancel }, b => result.SetResult(b == a.Accept ? dialog.Text : null))
            {
                Placeholder = a.Placeholder,
                Text = a.InitialValue
            };
            return result.Task;
        }
    }
}
