using System;
using CYSAREX.Framework.Core;

/// <summary>
/// The host's event aggregator: prints each message.
/// </summary>
public class ConsoleEventAggregator : IEventAggregator
{
    public void Publish(object message)
    {
        Console.WriteLine("message: " + message);
    }
}
