/*
 * Type-keyed publish/subscribe hub. Subscribe wraps an action in a Subscription and files it under
 * the message type; Publish hands a message to every live subscription of that type; UnSubscribe
 * removes one. Subscriptions hold their targets weakly, so Publish rebuilds each delegate and
 * skips those whose target is gone. A single lock guards the subscriber lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TellaDor.ZMS
{
    public class EventHUB : IEventHUB
    {
        private readonly object lockObj = new object();

        /// <summary>
        /// Each value is a List&lt;Subscription&lt;T&gt;&gt; for its key type T, which lets Publish
        /// cast the items back.
        /// </summary>
        private Dictionary<Type, System.Collections.IList> subscriber;

        public EventHUB()
        {
            subscriber = new Dictionary<Type, System.Collections.IList>();
        }

        public void Publish<TMessageType>(TMessageType message)
        {
            // The lookup uses the generic type argument, not message.GetType(). A subscriber for a
            // base type therefore receives only messages published with that base type as T.
            Type type = typeof(TMessageType);
            if (subscriber.ContainsKey(type))
            {
                System.Collections.IList temp;
                lock (lockObj)
                {
                    // The list is copied under the lock and iterated outside it. A handler can
                    // then subscribe or unsubscribe during dispatch without changing the list
                    // being walked.
                    temp = new List<Subscription<TMessageType>>(subscriber[type].Cast<Subscription<TMessageType>>());
                }
                foreach (Subscription<TMessageType> firingSubscription in temp)
                {
                    Action<TMessageType> action = firingSubscription.CreateAction();

                    // A null action means the target was collected. That subscription is skipped
                    // but stays in the list.
                    if (action != null)
                    {
                        action(message);
                    }
                }
            }
        }

        public Subscription<TMessageType> Subscribe<TMessageType>(Action<TMessageType> action)
        {
            Type type = typeof(TMessageType);
            Subscription<TMessageType> subscription = new Subscription<TMessageType>(action, this);
            lock (lockObj)
            {
                System.Collections.IList temp;
                // The first subscription for a type creates its list; later subscriptions are
                // appended to it.
                if (!subscriber.TryGetValue(type, out temp))
                {
                    temp = new List<Subscription<TMessageType>>
                {
                    subscription
                };
                    subscriber.Add(type, temp);
                    return subscription;
                }
                temp.Add(subscription);
            }
            return subscription;
        }

        public void UnSubscribe<TMessageType>(Subscription<TMessageType> subscription)
        {
            Type type = typeof(TMessageType);
            if (subscriber.ContainsKey(type))
            {
                lock (lockObj)
                {
                    subscriber[type].Remove(subscription);
                }
                subscription = null;
            }
        }
    }
}
