using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Autofac;
using Brilavel.CrossMvvm.Core.ViewModel;
using Brilavel.EsuControl.Core;
using Brilavel.EsuControl.Core.Application;
using Brilavel.EsuControl.Core.Communication.Transmitter;
using Brilavel.EsuControl.Core.Domain;
using Brilavel.EsuControl.Core.ViewModel;
using Brilavel.EsuControl.ProgrammerSimulator;
using Xunit;

namespace Brilavel.EsuControl.Tests
{
    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }

    /// <summary>
    /// One application started as the platform starts it, joined to one simulator on 127.0.0.1:1234,
    /// for the whole run: ApplicationBase initializes once per process and the view-model scope is static.
    /// </summary>
    public sealed class AppFixture : IAsyncLifetime
    {
        public const string SimulatorUri = "tcp://127.0.0.1:1234/";

        public readonly Simulator Simulator = new Simulator();
        public readonly RequestLog Requests = new RequestLog();
        public readonly Preferences Store = new Preferences();
        public readonly Popups Popups = new Popups();
        public readonly Platform Platform = new Platform();
        public readonly LoopbackTransmitterFactory Transmitters = new LoopbackTransmitterFactory();
        private readonly TestApplication _app;

        public AppFixture()
        {
            _app = new TestApplication(this);
        }

        public MainViewModel Main { get; private set; }
        /// <summary>Probes and requests seen when the terms popup appeared, and 300 ms later before it was accepted.</summary>
        public int ActivityWhenTermsShown { get; private set; }
        public int ActivityBeforeTermsAccepted { get; private set; }

        public async Task InitializeAsync()
        {
            Store.WriteString("programmer.ip.address", "127.0.0.1");
            Simulator.Output = Requests;
            Simulator.Start();

            Popups.Hold = true;
            _app.InitializeOnce();
            _app.StartServices();
            Main = ViewModel<MainViewModel>();
            Main.OnViewWillAppear();
            Lifecycle.AppStarting();

            await Popups.WaitFor(StringResources.LegalNoticeDialog_Title);
            ActivityWhenTermsShown = Transmitters.Count + Requests.Count;
            await Task.Delay(300);
            ActivityBeforeTermsAccepted = Transmitters.Count + Requests.Count;
            Popups.Release();
            await Settled();
        }

        public Task DisposeAsync()
        {
            Lifecycle.AppSuspending();
            Simulator.Stop();
            return Task.CompletedTask;
        }

        public ISuspendResumeActivator Lifecycle => _app.SuspendResumeActivator;
        public IAppPreferencesManager Preferences => Resolve<IAppPreferencesManager>();
        public IProgrammer Programmer => Resolve<IProgrammerProvider>().CurrentProgrammer;
        public IOutlet Outlet => Resolve<IOutletProvider>().CurrentOutlet;

        public T Resolve<T>() => _app.Resolve<T>();

        public static T ViewModel<T>() where T : IViewModel => (T)ViewModelCache.GetOrCreate(typeof(T));

        /// <summary>
        /// Waits for programmer and outlet to be connected with nothing of the start-up sequence left
        /// running: MainViewModel drops provider changes while its popup sequence runs (4 s after a
        /// search dialog closes), so a test that needs the dialog starts only once it has ended.
        /// </summary>
        public Task Settled()
        {
            var popupTask = typeof(MainViewModel).GetField("_popupTask", BindingFlags.NonPublic | BindingFlags.Instance);
            return Poll.Until(() => Programmer != null && Outlet != null && Outlet.Config != null
                && Main.SearchDialogViewModel == null && popupTask.GetValue(Main) == null, "programmer and outlet connected, start-up popups done", 30000);
        }

        /// <summary>
        /// Puts the simulator back to its start state and plugs the outlet in again, so the app reads
        /// it anew.
        /// </summary>
        public async Task ResetDevice()
        {
            Simulator.Reset();
            Simulator.Execute("outlet none");
            await Poll.Until(() => Outlet == null, "outlet unplugged");
            Simulator.Execute("outlet " + OutletType.GalrerioRv700_14E);
            await Settled();
        }

        private sealed class TestApplication : ApplicationBase
        {
            private readonly AppFixture _fixture;

            public TestApplication(AppFixture fixture)
            {
                _fixture = fixture;
            }

            public T Resolve<T>() => _injectionScope.Resolve<T>();

            protected override void RegisterServices(ContainerBuilder builder)
            {
                base.RegisterServices(builder);
                builder.RegisterInstance(_fixture.Store).As<IAppPreferences>();
                builder.RegisterInstance(_fixture.Popups).As<IPopupService>();
                builder.RegisterInstance(_fixture.Platform).As<IVersionProvider>().As<IWifiManager>().As<IUartMonitor>().As<IPdfViewer>();
                builder.RegisterInstance(_fixture.Transmitters).As<ITransmitterFactory>();
            }
        }
    }

    public static class Poll
    {
        /// <summary>Polls the condition every 25 ms for up to 15 s, or the given time.</summary>
        public static async Task Until(Func<bool> condition, string what, int timeoutMs = 15000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > timeoutMs)
                    Assert.Fail("Timed out after " + timeoutMs + " ms waiting for: " + what);
                await Task.Delay(25);
            }
        }
    }

    /// <summary>The simulator's output: counts the answered requests and keeps their lines.</summary>
    public sealed class RequestLog : TextWriter
    {
        private readonly List<string> _lines = new List<string>();

        public override System.Text.Encoding Encoding => System.Text.Encoding.UTF8;

        public int Count { get { lock (_lines) return _lines.Count; } }

        public string[] Since(int mark) { lock (_lines) return _lines.Skip(mark).ToArray(); }

        public override void WriteLine(string value)
        {
            if (value.Contains(" -> "))
                lock (_lines) _lines.Add(value);
        }
    }

    /// <summary>
    /// The real transmitter factory, recording each URI it is asked for and refusing any TCP host but
    /// loopback, so that the default programmer address is never connected to.
    /// </summary>
    public sealed class LoopbackTransmitterFactory : ITransmitterFactory
    {
        private readonly TransmitterFactory _factory = new TransmitterFactory();
        private readonly List<string> _uris = new List<string>();

        public int Count { get { lock (_uris) return _uris.Count; } }

        public string[] Since(int mark) { lock (_uris) return _uris.Skip(mark).ToArray(); }

        public ITransmitter CreateTransmitterFromUri(string uri)
        {
            lock (_uris) _uris.Add(uri);
            if (uri.StartsWith("tcp://") && !uri.StartsWith("tcp://127."))
                throw new TransmitterException("Not loopback: " + uri);
            return _factory.CreateTransmitterFromUri(uri);
        }
    }

    public sealed class Preferences : IAppPreferences
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public object this[string key] { get { lock (_values) return _values[key]; } }

        public bool HasValue(string key) { lock (_values) return _values.ContainsKey(key); }
        public void ClearValue(string key) { lock (_values) _values.Remove(key); }
        public void ClearAllValues() { lock (_values) _values.Clear(); }
        public void WriteBoolean(string key, bool value) => Write(key, value);
        public void WriteInt(string key, int value) => Write(key, value);
        public void WriteLong(string key, long value) => Write(key, value);
        public void WriteFloat(string key, float value) => Write(key, value);
        public void WriteString(string key, string value) => Write(key, value);
        public void WriteEnum<T>(string key, T value) where T : struct => Write(key, value);
        public bool ReadBoolean(string key, bool defaultValue) => Read(key, defaultValue);
        public int ReadInt(string key, int defaultValue) => Read(key, defaultValue);
        public long ReadLong(string key, long defaultValue) => Read(key, defaultValue);
        public float ReadFloat(string key, float defaultValue) => Read(key, defaultValue);
        public string ReadString(string key, string defaultValue) => Read(key, defaultValue);
        public T ReadEnum<T>(string key, T defaultValue) where T : struct => Read(key, defaultValue);

        private void Write(string key, object value) { lock (_values) _values[key] = value; }

        private T Read<T>(string key, T defaultValue) { lock (_values) return _values.TryGetValue(key, out var value) ? (T)value : defaultValue; }
    }

    /// <summary>Records every popup and answers it with <see cref="Accept"/>, or leaves it open while <see cref="Hold"/>.</summary>
    public sealed class Popups : IPopupService
    {
        public sealed class Popup
        {
            public string Title, Message, Accept, Cancel;
            public readonly TaskCompletionSource<bool> Answer = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        }

        private readonly List<Popup> _shown = new List<Popup>();

        public volatile bool Hold;
        public volatile bool Accept = true;

        public int Count { get { lock (_shown) return _shown.Count; } }

        public Popup[] Since(int mark) { lock (_shown) return _shown.Skip(mark).ToArray(); }

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            var popup = new Popup { Title = title, Message = message, Accept = accept, Cancel = cancel };
            lock (_shown) _shown.Add(popup);
            if (!Hold)
                popup.Answer.SetResult(Accept);
            return popup.Answer.Task;
        }

        /// <summary>Stops holding and answers every popup still open.</summary>
        public void Release()
        {
            Hold = false;
            foreach (var popup in Since(0))
                popup.Answer.TrySetResult(Accept);
        }

        /// <summary>Waits for a popup with this title shown after the mark.</summary>
        public async Task<Popup> WaitFor(string title, int mark = 0)
        {
            Popup found = null;
            await Poll.Until(() => (found = Since(mark).FirstOrDefault(p => p.Title == title)) != null, "popup '" + title + "'");
            return found;
        }
    }

    /// <summary>The platform services the core leaves to the platform, recording their calls.</summary>
    public sealed class Platform : IVersionProvider, IWifiManager, IUartMonitor, IPdfViewer
    {
        public const string Version = "1.2.3";

        public readonly List<string> Opened = new List<string>();
        public int WifiSettingsOpened;
        /// <summary>A file name that the PDF viewer does not find.</summary>
        public string MissingFile;

        public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }

        public IList<string> UartsAvailable { get; } = new List<string> { "/dev/ttyS0" };

        public string GetVersion() => Version;
        public int GetBuildNumber() => 42;
        public void OpenSystemSettings() => WifiSettingsOpened++;

        public void Open(string path)
        {
            if (path == MissingFile)
                throw new FileNotFoundException("No such manual.", path);
            Opened.Add(path);
        }
    }

    /// <summary>Every test class derived from this shares the application; each test starts with default popup answers.</summary>
    public abstract class AppTests
    {
        protected readonly AppFixture App;

        protected AppTests(AppFixture app)
        {
            App = app;
            app.Popups.Accept = true;
            app.Popups.Release();
            app.Platform.MissingFile = null;
        }
    }
}
