using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace BIG.Tests
{
    // A test of windows: it runs on the one UI thread of the test run, as the console runs its windows on one
    // thread. xunit runs a test on any thread of the pool, and under Mono every WindowsFormsSynchronizationContext
    // posts to the thread that made the first one: what a window or the BIGServer3 stand-in posted from a test on
    // another thread (the server's events) never ran.
    [XunitTestCaseDiscoverer("BIG.Tests.UIFactDiscoverer", "BIG.Tests")]
    public class UIFactAttribute : FactAttribute
    {
    }

    public class UIFactDiscoverer : FactDiscoverer
    {
        public UIFactDiscoverer(IMessageSink diagnosticMessageSink) : base(diagnosticMessageSink) { }

        protected override IXunitTestCase CreateTestCase(ITestFrameworkDiscoveryOptions discoveryOptions, ITestMethod testMethod, IAttributeInfo factAttribute)
        {
            return new UITestCase(DiagnosticMessageSink, discoveryOptions.MethodDisplayOrDefault(), discoveryOptions.MethodDisplayOptionsOrDefault(), testMethod);
        }
    }

    public class UITestCase : XunitTestCase
    {
        // The UI thread: an STA thread with its WinForms message loop, made before any window of the run.
        static readonly Lazy<SynchronizationContext> UI = new Lazy<SynchronizationContext>(() =>
        {
            SynchronizationContext context = null;
            using (ManualResetEvent ready = new ManualResetEvent(false))
            {
                Thread thread = new Thread(() =>
                {
                    context = new WindowsFormsSynchronizationContext();
                    SynchronizationContext.SetSynchronizationContext(context);
                    ready.Set();
                    Application.Run();
                }) { IsBackground = true, Name = "UI" };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.WaitOne();
            }
            return context;
        });

        [Obsolete("Called by the de-serializer")]
        public UITestCase() { }

        public UITestCase(IMessageSink diagnosticMessageSink, TestMethodDisplay defaultMethodDisplay, TestMethodDisplayOptions defaultMethodDisplayOptions, ITestMethod testMethod)
            : base(diagnosticMessageSink, defaultMethodDisplay, defaultMethodDisplayOptions, testMethod) { }

        public override Task<RunSummary> RunAsync(IMessageSink diagnosticMessageSink, IMessageBus messageBus, object[] constructorArguments, ExceptionAggregator aggregator, CancellationTokenSource cancellationTokenSource)
        {
            TaskCompletionSource<RunSummary> summary = new TaskCompletionSource<RunSummary>();
            UI.Value.Post(async _ =>
            {
                try
                {
                    summary.SetResult(await base.RunAsync(diagnosticMessageSink, messageBus, constructorArguments, aggregator, cancellationTokenSource));
                }
                catch (Exception e)
                {
                    summary.SetException(e);
                }
            }, null);
            return summary.Task;
        }
    }
}
