/*
 * Declares a typed publish and subscribe hub and subscriptions that can filter a message and build
 * its handler action. It also declares provider and subscriber roles that hold an EventHUB.
 */
using System;


namespace TellaDor.ZMS
{
    public interface IEventHUB
    {
        void Publish<TMessageType>(TMessageType message);
        Subscription<TMessageType> Subscribe<TMessageType>(Action<TMessageType> action);
        void UnSubscribe<TMessageType>(Subscription<TMessageType> subscription);
    }

    public interface IMessageFilter<TMessageType>
    {
        /// <summary>
        /// The message is passed by ref, so a filter can alter or replace it before delivery.
        /// </summary>
        void ApplyFilter(ref TMessageType message);
    }

    public interface ISubscription<TMessageType>:IMessageFilter<TMessageType>,IDisposable
    {
        Action<TMessageType> CreateAction();
    }

    public interface IZMSProvider
    {
        EventHUB eventAggregator { get; set; }
    }

    public interface IZMSSubscriber
    {
        EventHUB eventAggregator { get; set; }
    }
}
