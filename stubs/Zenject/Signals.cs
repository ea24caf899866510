// Stand-in for Zenject's signals: SignalBus, DeclareSignal, SignalBusInstaller.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenject
{
    public enum SignalMissingHandlerResponses { Ignore, Warn, Throw }

    public class SignalDeclaration
    {
        public Type SignalType;
        public object Identifier;
        public SignalMissingHandlerResponses MissingHandlerResponse = SignalMissingHandlerResponses.Ignore;
        public bool RunAsync;
        internal readonly List<KeyValuePair<object, Action<object>>> Subscriptions = new List<KeyValuePair<object, Action<object>>>();
        internal readonly Queue<object> Pending = new Queue<object>();

        internal void Fire(object signal)
        {
            if (Subscriptions.Count == 0)
            {
                if (MissingHandlerResponse == SignalMissingHandlerResponses.Throw)
                    throw new ZenjectException("Fired signal '" + SignalType.Name + "' but no subscriptions found, and it requires one");
                if (MissingHandlerResponse == SignalMissingHandlerResponses.Warn)
                    UnityEngine.Debug.LogWarning("Fired signal '" + SignalType.Name + "' but no subscriptions found");
            }
            foreach (var s in Subscriptions.ToList()) s.Value(signal);
        }
    }

    /// <summary>
    /// This binder offers none of Zenject's settings (RunAsync, RequireSubscriber and the like), so
    /// DeclareSignal leaves each declaration synchronous with the Ignore response.
    /// </summary>
    public class DeclareSignalBinder
    {
        readonly SignalDeclaration _declaration;
        public DeclareSignalBinder(SignalDeclaration declaration) { _declaration = declaration; }
    }

    public static class SignalExtensions
    {
        public static DeclareSignalBinder DeclareSignal<TSignal>(this DiContainer container) { return container.DeclareSignal(typeof(TSignal)); }

        // A container that declares signals gets its own bus (child of the parent containers' bus) if it has none yet.
        public static DeclareSignalBinder DeclareSignal(this DiContainer container, Type signalType)
        {
            // This stub installs a local SignalBus on first declaration; Zenject leaves that to an
            // explicit SignalBusInstaller.Install call.
            if (!container.HasBinding(new InjectContext(container, typeof(SignalBus)) { SourceType = InjectSources.Local }))
                SignalBusInstaller.Install(container);
            var declaration = new SignalDeclaration { SignalType = signalType };
            container.Bind<SignalDeclaration>().FromInstance(declaration);
            return new DeclareSignalBinder(declaration);
        }
    }

    public static class SignalBusInstaller
    {
        public static void Install(DiContainer container)
        {
            container.BindInterfacesAndSelfTo<SignalBus>().AsSingle().CopyIntoAllSubContainers();
        }
    }

    public class SignalBus : ITickable
    {
        readonly DiContainer _container;
        readonly SignalBus _parentBus;

        public SignalBus(DiContainer container, [Inject(Source = InjectSources.AnyParent, Optional = true)] SignalBus parentBus)
        {
            _container = container;
            _parentBus = parentBus;
        }

        // Read from the container each time, so that signals declared after the bus was built are found too.
        List<SignalDeclaration> _declarations { get { return _container.ResolveAllLocal<SignalDeclaration>(); } }

        SignalDeclaration Find(Type signalType, object identifier, bool required)
        {
            for (var bus = this; bus != null; bus = bus._parentBus)
            {
                var d = bus._declarations.FirstOrDefault(x => x.SignalType == signalType && Equals(x.Identifier, identifier));
                if (d != null) return d;
            }
            if (required) throw new ZenjectException("Tried to use signal '" + signalType.Name + "'" + (identifier == null ? "" : " with ID '" + identifier + "'") + " that was not declared (use Container.DeclareSignal)");
            return null;
        }

        void FireDeclared(SignalDeclaration d, object signal)
        {
            if (d.RunAsync) d.Pending.Enqueue(signal);
            else d.Fire(signal);
        }

        public void Fire<TSignal>() { FireId<TSignal>(null); }
        public void Fire<TSignal>(TSignal signal) { FireId(null, signal); }
        public void FireId<TSignal>(object identifier) { FireDeclared(Find(typeof(TSignal), identifier, true), Activator.CreateInstance(typeof(TSignal))); }
        public void FireId<TSignal>(object identifier, TSignal signal) { FireDeclared(Find(typeof(TSignal), identifier, true), signal); }

        public void Subscribe<TSignal>(Action callback) { SubscribeId<TSignal>(null, callback); }
        public void Subscribe<TSignal>(Action<TSignal> callback) { SubscribeId<TSignal>(null, callback); }
        public void SubscribeId<TSignal>(object identifier, Action callback) { Add(typeof(TSignal), identifier, callback, s => callback()); }
        public void SubscribeId<TSignal>(object identifier, Action<TSignal> callback) { Add(typeof(TSignal), identifier, callback, s => callback((TSignal)s)); }

        public void Unsubscribe<TSignal>(Action callback) { Remove(typeof(TSignal), null, callback, true); }
        public void Unsubscribe<TSignal>(Action<TSignal> callback) { Remove(typeof(TSignal), null, callback, true); }

        void Add(Type signalType, object identifier, object token, Action<object> handler)
        {
            var d = Find(signalType, identifier, true);
            if (d.Subscriptions.Any(s => Equals(s.Key, token)))
                throw new ZenjectException("Tried subscribing to the same signal '" + signalType.Name + "' with the same callback twice");
            d.Subscriptions.Add(new KeyValuePair<object, Action<object>>(token, handler));
        }

        void Remove(Type signalType, object identifier, object token, bool required)
        {
            var d = Find(signalType, identifier, required);
            if (d == null) return;
            int index = d.Subscriptions.FindIndex(s => Equals(s.Key, token));
            if (index >= 0) d.Subscriptions.RemoveAt(index);
            else if (required) throw new ZenjectException("Called unsubscribe for signal '" + signalType.Name + "' but could not find the subscription");
        }

        // Asynchronous signals are delivered on the next frame's tick.
        public void Tick()
        {
            foreach (var d in _declarations)
                while (d.Pending.Count > 0) d.Fire(d.Pending.Dequeue());
        }
    }
}
