/*
 * Serilog hands the sink batches of log events. Each event is rendered by Serilog's JsonFormatter,
 * encoded as UTF-8 and packed into Event Hub batches; a batch is sent each time it fills, and the
 * rest is sent at the end. The sink owns the producer client and closes it in Dispose.
 */
using System.Text;
using Azure.Messaging.EventHubs;
using Azure.Messaging.EventHubs.Producer;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting;
using Serilog.Formatting.Json;

namespace AppFramework.Core.Logging;

/// <summary>
/// Sends log events to an Azure Event Hub, one JSON document per event, in batches.
/// </summary>
public class EventHubSink : IBatchedLogEventSink, IDisposable
{
    private readonly EventHubProducerClient _producerClient;
    private readonly ITextFormatter _formatter = new JsonFormatter();

    public EventHubSink(EventHubProducerClient producerClient)
    {
        _producerClient = producerClient;
    }

    public async Task EmitBatchAsync(IReadOnlyCollection<LogEvent> batch)
    {
        // The variable is reassigned whenever a batch fills, and the finally disposes whichever
        // batch is current.
        var eventBatch = await _producerClient.CreateBatchAsync().ConfigureAwait(false);
        try
        {
            foreach (var logEvent in batch)
            {
                var eventData = ToEventData(logEvent);
                if (eventBatch.TryAdd(eventData))
                {
                    continue;
                }

                // The batch is full: send it and start the next one with this event.
                await _producerClient.SendAsync(eventBatch).ConfigureAwait(false);
                // Disposed here because the finally only sees the newest batch.
                eventBatch.Dispose();
                eventBatch = await _producerClient.CreateBatchAsync().ConfigureAwait(false);
                if (!eventBatch.TryAdd(eventData))
                {
                    // An event that will not fit even an empty batch can never be sent. Throwing
                    // ends this call, and the batches already sent stay sent.
                    throw new InvalidOperationException("A log event is larger than an Event Hub batch");
                }
            }

            // An empty batch is not sent, for example when Serilog passes no events.
            if (eventBatch.Count > 0)
            {
                await _producerClient.SendAsync(eventBatch).ConfigureAwait(false);
            }
        }
        finally
        {
            eventBatch.Dispose();
        }
    }

    public Task OnEmptyBatchAsync()
    {
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        // Blocks on the async close because IDisposable has no async form.
        _producerClient.DisposeAsync().AsTask().GetAwaiter().GetResult();
    }

    private EventData ToEventData(LogEvent logEvent)
    {
        using var writer = new StringWriter();
        _formatter.Format(logEvent, writer);
        return new EventData(Encoding.UTF8.GetBytes(writer.ToString()));
    }
}
