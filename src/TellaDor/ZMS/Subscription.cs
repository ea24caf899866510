/*
 * Represents one EventHUB subscriber, stored as the method plus a weak reference to its target, so
 * the subscription does not keep the subscriber alive. CreateAction rebuilds a delegate on each
 * publish. Dispose, or the finalizer if Dispose never ran, removes the subscription from its hub.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace TellaDor.ZMS
{
    public class Subscription<TMessageType> : ISubscription<TMessageType>, IMessageFilter<TMessageType>, IDisposable
    {
        public readonly MethodInfo MethodInfo;
        private readonly EventHUB EventAggregator;
        public readonly WeakReference TargetObjet;
        public readonly bool IsStatic;
        public readonly IMessageFilter<TMessageType> messageFilter;
        private bool isDisposed;

        public Subscription(Action<TMessageType> action, EventHUB eventAggregator)
        {
            MethodInfo = action.Method;
            // A null target marks a static method; CreateAction then builds an unbound delegate
            // for it.
            if (action.Target == null)
            {
                IsStatic = true;
            }
            TargetObjet = new WeakReference(action.Target);
            EventAggregator = eventAggregator;
        }

        /// <summary>
        /// Same as the two-argument form, and also stores a filter.
        /// </summary>
        public Subscription(Action<TMessageType> action, EventHUB eventAggregator, IMessageFilter<TMessageType> filter)
                                                                                    : this(action, eventAggregator)
        {
            messageFilter = filter;
        }

        #region IDispose pattern

        ~Subscription()
        {
            if (!isDisposed)
            {
                Dispose();
            }
        }

        /// <summary>
        /// Removes this subscription from the hub that created it. The flag stops the finalizer
        /// from removing it again.
        /// </summary>
        public void Dispose()
        {
            EventAggregator.UnSubscribe(this);
            isDisposed = true;
        }
        #endregion

        /// <summary>
        /// Create an action from the subscription
        /// </summary>
        /// <returns>Returns the action message, null otherwise</returns>
        public Action<TMessageType> CreateAction()
        {
            // The instance case binds MethodInfo to the still-live target. For a static method the
            // weak reference holds null, so this branch is skipped and the next one builds an
            // unbound delegate. With a dead instance target the result is null, which Publish
            // skips.
            if (TargetObjet.Target != null && TargetObjet.IsAlive)
            {
                return (Action<TMessageType>)Delegate.CreateDelegate(typeof(Action<TMessageType>), TargetObjet.Target, MethodInfo);
            }
            else if (IsStatic)
            {
                return (Action<TMessageType>)Delegate.CreateDelegate(typeof(Action<TMessageType>), MethodInfo);
            }
            return null;
        }

        public void ApplyFilter(ref TMessageType message){}
    }
}
