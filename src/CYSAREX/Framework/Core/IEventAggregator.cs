namespace CYSAREX.Framework.Core
{
    /// <summary>
    /// Publishes messages to their subscribers; the host hands it in.
    /// </summary>
    public interface IEventAggregator
    {
        void Publish(object message);
    }
}
