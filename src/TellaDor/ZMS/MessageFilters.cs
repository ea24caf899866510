using UnityEngine;

namespace TellaDor.ZMS
{
    #region abstract variables
    /// <summary>
    /// Abstract class use like template for assigned messages
    /// </summary>
    /// <typeparam name="TMessageType"></typeparam>
    public abstract class AbstractFilter<TMessageType> : IMessageFilter<TMessageType>
    {
        protected IMessageFilter<TMessageType> decorator;

        public AbstractFilter(IMessageFilter<TMessageType> decorator)
        {
            this.decorator = decorator;
        }

        public abstract void ApplyFilter(ref TMessageType message);
    }
    #endregion
    /// <summary>
    /// Rawmessage filter is an empty filter
    /// </summary>
    /// <typeparam name="TMessageType"></typeparam>
    public class RawFilter<TMessageType> : AbstractFilter<TMessageType>
    {
        public RawFilter(IMessageFilter<TMessageType> decorator) : base(decorator)
        {
        }

        /// <summary>
        /// Pass-through filter that leaves the message unchanged and does not call the decorator.
        /// </summary>
        public override void ApplyFilter(ref TMessageType message)
        {
            return;
        }
    }
}
