using Azure.Messaging.EventHubs.Producer;
using Serilog;
using Serilog.Configuration;

namespace AppFramework.Core.Logging;

public static class LoggerSinkConfigurationExtensions
{
    /// <summary>
    /// Writes the log to the named Event Hub of the connection string, in batches.
    /// </summary>
    public static LoggerConfiguration EventHub(this LoggerSinkConfiguration sinkConfiguration, string connectionString, string eventHubName)
    {
        var producerClient = new EventHubProducerClient(connectionString, eventHubName);
        return sinkConfiguration.Sink(new EventHubSink(producerClient), new BatchingOptions());
    }
}
