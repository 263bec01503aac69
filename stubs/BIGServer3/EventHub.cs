// Stands in for the BIGServer3 COM server: its connection point for IBIGServer3Events. Sinks
// advised here (BIG.Shared.Classes.BIGServer3EventSink and the like) get each event the server
// raises. As with a COM server, events reach a sink on the thread it was advised from when that
// thread has a message loop (its SynchronizationContext), otherwise on the server's own event
// thread, in the order they were raised.
namespace BIGServer3
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;

    internal sealed class EventHub : IConnectionPoint
    {
        private readonly BIGServerClass _server;
        private readonly SynchronizationContext _ownerContext;
        private readonly object _lock = new object();
        private readonly Dictionary<int, Sink> _sinks = new Dictionary<int, Sink>();
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private int _lastCookie;
        private Thread _thread;

        private sealed class Sink
        {
            public IBIGServer3Events Target;
            public SynchronizationContext Context;
        }

        public EventHub(BIGServerClass Server)
        {
            _server = Server;
            _ownerContext = LoopContext();
        }

        /// <summary>The caller's context when it has a message loop to post to, else null.</summary>
        private static SynchronizationContext LoopContext()
        {
            SynchronizationContext c = SynchronizationContext.Current;
            return c != null && c.GetType() != typeof(SynchronizationContext) ? c : null;
        }

        /// <summary>
        /// Calls Call on every advised sink and runs NetEvent (the IBIGServer3Events_Event
        /// handlers). Nothing runs on the caller's stack: events come after the call that caused
        /// them has returned.
        /// </summary>
        public void Raise(Action<IBIGServer3Events> Call, Action NetEvent)
        {
            List<Sink> sinks;
            lock (_lock)
                sinks = new List<Sink>(_sinks.Values);
            foreach (Sink s in sinks)
            {
                Sink sink = s;
                Post(sink.Context, () => Call(sink.Target));
            }
            Post(_ownerContext, NetEvent);
        }

        /// <summary>Runs Action on the server's event thread, after what is already queued.</summary>
        public void Run(Action Action)
        {
            Post(null, Action);
        }

        private void Post(SynchronizationContext Context, Action Action)
        {
            Action safe = () =>
            {
                try
                {
                    Action();
                }
                catch (Exception)
                {
                    // A failing handler must not stop the server's event thread.
                }
            };
            if (Context != null)
            {
                Context.Post(_ => safe(), null);
                return;
            }
            lock (_lock)
            {
                if (_thread == null)
                {
                    _thread = new Thread(Loop) { IsBackground = true, Name = "BIGServer3 events" };
                    _thread.Start();
                }
            }
            _queue.Add(safe);
        }

        private void Loop()
        {
            foreach (Action a in _queue.GetConsumingEnumerable())
                a();
        }

        // ---- IConnectionPoint ---------------------------------------------------------------

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            IBIGServer3Events target = pUnkSink as IBIGServer3Events;
            if (target == null)
                throw new InvalidCastException("The sink does not implement IBIGServer3Events.");
            lock (_lock)
            {
                pdwCookie = ++_lastCookie;
                _sinks[pdwCookie] = new Sink { Target = target, Context = LoopContext() };
            }
        }

        public void Unadvise(int dwCookie)
        {
            lock (_lock)
                _sinks.Remove(dwCookie);
        }

        public void GetConnectionInterface(out Guid pIID) { pIID = typeof(IBIGServer3Events).GUID; }

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { ppCPC = _server; }

        public void EnumConnections(out IEnumConnections ppEnum) { throw new NotImplementedException(); }
    }
}
