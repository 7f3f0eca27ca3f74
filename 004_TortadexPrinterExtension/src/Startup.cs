/*
 * Boots the printer extension process and routes a single driver request to its handler. Start
 * registers app-specific implementations with AppSpecificFactory, reads the printer GUID from the
 * first of exactly two arguments, subscribes to driver events for it and starts a ten-second
 * fallback timer. OnDriverEvent stores the event args, sets the flow direction from the app
 * localization, then either shows the print preferences window or opens the printer queue UI. Each
 * finishing path calls QuitApp, which detaches from the manager and shuts down the WPF
 * application.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using Tortadex.Common;
using Tortadex.Common.COMAdapter;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Help;
using Tortadex.Common.Presets;
using Tortadex.Common.PrintSchema;
using Tortadex.Common.Resources;
using MessageBox = System.Windows.MessageBox;
using Tortadex.Common.WatermarkManagement;
using Tortadex.PrinterExtension.Help;
using Tortadex.PrinterExtension.WatermarkManagement;
using Tortadex.PrinterExtension.Resources;

namespace Tortadex.PrinterExtension
{
    public class Startup
    {
        /// <summary>
        /// Set by OnDriverEvent and read by OnTimeoutOccurred to decide whether to quit; nothing
        /// resets it to false.
        /// </summary>
        bool _driverEventReceived;
        /// <summary>
        /// Created on first registration and cleared by QuitApp, so a repeated QuitApp call skips
        /// the unsubscription block.
        /// </summary>
        PrinterExtensionManager _mgr = null;


        public void Start(string[] args)
        {
            // Any failure here, including a first argument that new Guid cannot parse, is logged
            // and ends in QuitApp.
            try
            {
                // Registered first so later code that resolves these interfaces through
                // AppSpecificFactory gets the printer extension implementations.
                AppSpecificFactory.SetFactory<ILoggerFileIo>(() => new LoggerFileIoPe());
                AppSpecificFactory.SetFactory<IDiagFileIo>(() => new DiagFileIoPe());
                AppSpecificFactory.SetFactory<Assembly>(() => Assembly.GetExecutingAssembly());
                AppSpecificFactory.SetFactory<IHelpSystemImpl>(() => new HelpSystemImplPE());
                AppSpecificFactory.SetFactory<IResourceSystemImpl>(() => new ResourceSystemImplPE());
                AppSpecificFactory.SetFactory<IThreadDispatcher>(() => new ThreadDispatcher());
                AppSpecificFactory.SetFactory<IPresetManager>(() => new PresetManagerImplPE());
                AppSpecificFactory.SetFactory<WatermarkViewUtilsImplBase>(() => new WatermarkViewUtilsImplPE());

                Log.Msg(LogLevel.INFO, "PE Launched");

                // check arguments
                if (args.Length == 2)
                {
                    // first argument must be a GUID
                    var printerGuid = new Guid(args[0]);
                    // to be ready when driver will show up
                    RegisterForDriverEvent(printerGuid);
                    // in case something goes wrong and driver event fails
                    RegisterForTimeout();
                    // indicate that application has been launched
                    Log.Msg(LogLevel.DEBUG, String.Format("Launched with arguments: {0} {1}", args[0], args[1]));
                }
                else
                {
                    // ERROR: Wrong number of arguments.
                    string strWarning = "There was a problem launching the Printer Extension with an invalid number of arguments:\n\t";
                    // With zero arguments the warning holds only its header; otherwise each
                    // argument goes on its own indented line.
                    foreach (string strArgument in args)
                    {
                        strWarning += "\n\t" + strArgument;
                    }
                    Log.Msg(LogLevel.WARNING, strWarning);
                    QuitApp();
                }
                // Also reached on the wrong-argument path, because QuitApp requests shutdown and
                // returns.
                Log.Msg(LogLevel.DEBUG, "Current UI Culture is set to {0}.", Thread.CurrentThread.CurrentUICulture.Name);
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.WARNING, ex);
                QuitApp();
            }
        }

        /// <summary>
        /// Null until OnDriverEvent runs, so ShowPrintPreferences, PreferencesWindow_Closed and
        /// HandleNotification depend on being called after it.
        /// </summary>
        IPrinterExtensionEventArgs PrinterExtensionArgs
        {
            get;
            set;
        }

        /// <summary>
        ///     Register for notifications when the driver shows up
        /// </summary>
        /// <param name="printerGuid"></param>
        private void RegisterForDriverEvent(Guid printerGuid)
        {
            // Only the first call creates and subscribes; later calls, even with another GUID,
            // change nothing.
            if (_mgr == null)
            {
                _mgr = CreatePrinterExtensionManager();
                // The handler is attached before EnableEvents, so an event raised during or right
                // after enabling finds it in place.
                _mgr.OnDriverEvent += OnDriverEvent;
                _mgr.EnableEvents(printerGuid);
            }
        }

        /// <summary>
        ///     React to driver's request 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnDriverEvent(object sender, IPrinterExtensionEventArgs e)
        {
            Log.Enter();
            try
            {
                // Set before anything that can throw, so the timer stays quiet even when handling
                // fails; the catch below quits instead.
                _driverEventReceived = true; // stop timeout from going off

                PrinterExtensionArgs = e;
                // The lambda reads the property when resolved, so consumers get the args current
                // at resolution time, not at registration.
                AppSpecificFactory.SetFactory<IPrinterExtensionContext>(() => PrinterExtensionArgs);  // make event args available thru IoC
                if (DiagSettings.IsWaitForDebuggerOn && !Debugger.IsAttached ) Debugger.Launch();

                // Runs before any window is created so the defaultFlowDirection resource is in
                // place when the window loads.
                LocalizationInit();

                // determine what drew us up
                if (PrinterExtensionArgs.ReasonId == PrinterExtensionReason.PrintPreferences)
                {
                    ShowPrintPreferences();
                }
                else if (PrinterExtensionArgs.ReasonId == PrinterExtensionReason.DriverEvent)
                {
                    HandleNotification();
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.ERROR, ex, "Fatal error!");
                QuitApp();
            }
            Log.Exit();
        }

        void LocalizationInit()
        {
            string localization = ResourceSystem.GetAppLocalization();
            // An unknown localization name makes the CultureInfo constructor throw, which
            // OnDriverEvent's catch turns into a quit.
            CultureInfo ci = new CultureInfo(localization);
            // For example "ar-SA" yields RightToLeft and "en-US" yields LeftToRight.
            FlowDirection dir = ci.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            if (Application.Current != null)
                Application.Current.Resources["defaultFlowDirection"] = dir;
        }

        static readonly TimeSpan _timeoutDuration = new TimeSpan(0, 0, 10); // 10 seconds
        void RegisterForTimeout()
        {
            // add timer just in case
            var timer = new DispatcherTimer();
            timer.Tick += OnTimeoutOccurred;
            // A DispatcherTimer ticks on the dispatcher of the thread that created it, so Start
            // must run on the UI thread.
            timer.Interval = _timeoutDuration;
            timer.Start();
        }

        void OnTimeoutOccurred(object sender, EventArgs e)
        {
            // Stopping on the first tick makes this a one-shot check after ten seconds.
            if (sender is DispatcherTimer timer) timer.Stop();
            if (!_driverEventReceived)
            {
                Log.Msg(LogLevel.WARNING, "No driver event received!");
                QuitApp();
            }
        }

        void ShowPrintPreferences()
        {
            Log.Enter();
            Log.Msg(LogLevel.INFO, "Before CreatePrintPreferencesWindow");
            // The cast requires the created object to be a Window; any other IPreferencesWindow
            // throws InvalidCastException here.
            var window = (Window)CreatePrintPreferencesWindow();
            Log.Msg(LogLevel.INFO, "After CreatePrintPreferencesWindow");

            window.Closed += PreferencesWindow_Closed;

            // The owner is assigned before Show so the window opens already tied to the caller's
            // window.
            AttachToParent(window, (Hwnd)PrinterExtensionArgs.WindowParent, PrinterExtensionArgs.WindowModal);

            var interop = new WindowInteropHelper(window);
            // The handle is read after Show, when the window has one, to bring the window to the
            // foreground.
            window.Show();
            WindowInterop.SetForegroundWindowInternal(interop.Handle);
            Log.Exit();
        }

        void AttachToParent(Window prefsWindow, Hwnd owner, bool modal)
        {
            Log.Enter("owner={0}, modal={1}", owner, modal);
            // With no usable owner the window is shown unowned and the modal flag has no effect.
            if (!owner.IsValid)
            {
                Log.Exit("Invalid owner");
                return;
            }

            // The owner's root window is used, so in modal mode the whole top-level window of the
            // caller is disabled, not just a child control.
            Hwnd actualOwner = owner.GetRootWindow();
            Log.Msg(LogLevel.DEBUG, "actualOwner={0}", actualOwner);

            if (actualOwner.IsDesktop)
            {
                Log.Exit("Owner was desktop");
                return;
            }

            var attachment = new WindowInteropHelper(prefsWindow);
            attachment.Owner = actualOwner.RawHandle;
            if (modal)
            {
                // Modality is emulated by disabling the owner once the window loads and
                // re-enabling it while closing, before this window goes away.
                prefsWindow.Loaded += (o, e) => actualOwner.Enabled = false;
                prefsWindow.Closing += (o, e) => actualOwner.Enabled = true;
            }

            Log.Exit();
        }

        void PreferencesWindow_Closed(object sender, EventArgs e)
        {
            Log.Enter();
            // If the sender is not an IPreferencesWindow, the request is neither cancelled nor
            // completed, yet the app still quits.
            var dlg = sender as IPreferencesWindow;
            if (dlg != null)
            {
                if (dlg.Canceled)
                {
                    Log.Msg(LogLevel.DEBUG, "Closed without saving");
                    PrinterExtensionArgs.Request.Cancel(1, "User Canceled");
                }
                else
                {
                    Log.Msg(LogLevel.DEBUG, "Save and close");

                    // save print settings
                    try
                    {
                        // A save failure shows a message and is logged, but the request is still
                        // completed below.
                        PrintSchemaCore.ChangePreferenceProcess(false);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ResourceSystem.GetString("ProblemSavingSettings"));
                        Log.Exception(LogLevel.ERROR, ex, "There was a problem saving print settings.");
                    }

                    PrinterExtensionArgs.Request.Complete();
                }
            }
            Log.Exit();
            // Runs for both branches, so closing the window always ends the process.
            QuitApp();
        }

        /// <summary>
        ///     Handle print job notification from the driver
        /// </summary>
        void HandleNotification()
        {
            Log.Enter();
            string printerName = PrinterExtensionArgs.Queue.Name;

            // launch the print queue
            Log.Msg(LogLevel.DEBUG, String.Format("Launching {0} printer queue", printerName));
            LaunchPrintQueue(printerName);
            Log.Exit();
            // The queue UI runs in its own process, so this process quits right after starting it.
            QuitApp();
        }

        public virtual void LaunchPrintQueue(string printerName)
        {
            // Embedded quotes are escaped for the quoted argument; a name like A "B" becomes /o /n
            // "A \"B\"", and null becomes an empty name.
            string quotedName = (printerName ?? String.Empty).Replace("\"", "\\\"");

            // Disposing the Process object releases this process's handle to PrintUI without
            // ending PrintUI itself.
            using (var process = new Process())
            {
                process.StartInfo = new ProcessStartInfo("PrintUI.exe", String.Format("/o /n \"{0}\"", quotedName));
                try
                {
                    process.Start();
                }
                catch (Exception ex)
                {
                    // A launch failure is only logged; HandleNotification still quits afterwards.
                    Log.Exception(LogLevel.WARNING, ex,"Failed to launch printer queue: {0}", printerName);
                }
            }
        }

        /// <summary>
        /// Virtual, like the other factory methods here, so a subclass can supply a different
        /// window.
        /// </summary>
        public virtual IPreferencesWindow CreatePrintPreferencesWindow()
        {
            return new PrintPreferencesWindow();
        }

        public virtual PrinterExtensionManager CreatePrinterExtensionManager()
        {
            return new PrinterExtensionManager();
        }

        public virtual void QuitApp()
        {
            Log.Msg(LogLevel.MESSAGE, "Shutting down App.");
            if (_mgr != null)
            {
                _mgr.OnDriverEvent -= OnDriverEvent;
                _mgr.DisableEvents();
                _mgr = null;
            }

            // Shutdown is requested only when a WPF Application exists.
            if (Application.Current != null)
                Application.Current.Shutdown();
        }

        /// <summary>
        /// Runs delegates on the UI thread: from another thread Dispatcher.Invoke blocks until the
        /// delegate finishes and returns its result; on the UI thread the delegate is called
        /// directly. Both methods require Application.Current to be non-null.
        /// </summary>
        private class ThreadDispatcher : IThreadDispatcher
        {
            public TResult RunOnUi<TResult>(Func<TResult> func)
            {
                if (Thread.CurrentThread != Application.Current.Dispatcher.Thread)
                {
                    return Application.Current.Dispatcher.Invoke(func);
                }
                else
                {
                    return func.Invoke();
                }
            }

            public void RunOnUi(Action func)
            {
                if (Thread.CurrentThread != Application.Current.Dispatcher.Thread)
                {
                    Application.Current.Dispatcher.Invoke(func);
                }
                else
                {
                    func.Invoke();
                }
            }
        }
    }
}
