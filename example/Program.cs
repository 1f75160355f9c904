/*
 * Converts the file named by the first argument into the second through the context's media
 * converter, printing each progress value and the returned code.
 */
using System;
using CYSAREX.Foundation;
using CYSAREX.Implement;

// Usage: dotnet run --project example -- SOURCE TARGET
using (ISystemContext context = SystemContextImpl.GetInstance(new ConsoleEventAggregator()))
{
    IMediaConverter converter = context.GetMediaConverter();
    converter.ProgressEvent += value => Console.WriteLine("progress: " + value);
    int result = converter.Convert(args[0], args[1]);
    Console.WriteLine("result: " + result);
}
