using System;
using System.Collections.Generic;

namespace Valbera;

/// <summary>
/// How a value crosses from the core's thread to the page that owns it.
///
/// The page subscribes when it loads and leaves when it unloads. Anything that happens
/// while no handler is subscribed is remembered rather than lost, and given to the
/// handler when there is one.
/// </summary>
internal sealed class EventHandover<T>
{
    /// <summary>
    /// Holds values posted while no handler is attached, oldest first.
    /// </summary>
    private readonly Queue<T> early = new Queue<T>();

    private readonly object gate = new object();
    private Action<T>? receiver;
    private bool ended;

    /// <summary>
    /// Gives the value to whoever is subscribed, or keeps it until someone subscribes.
    /// </summary>
    public void Post(T item)
    {
        lock (gate)
        {
            // After Detach, posts are dropped and never queued.
            if (ended)
            {
                return;
            }

            // The field is read once, so the null check and the call use the same handler even if
            // Detach clears the field in between.
            Action<T>? to = receiver;
            if (to is not null)
            {
                to(item);
                return;
            }

            early.Enqueue(item);
        }
    }

    /// <summary>
    /// Subscribes the handler and gives it everything that arrived before it subscribed,
    /// in the order it arrived.
    /// </summary>
    public void Attach(Action<T> receive)
    {
        // Attaching after Detach, or while a handler is attached, does nothing. The first handler
        // stays.
        lock (gate)
        {
            if (ended || receiver is not null)
            {
                return;
            }

            // The handler is stored before the queue is drained, so posts made after this point go to
            // it directly.
            receiver = receive;
            while (early.TryDequeue(out T? next))
            {
                receive(next!);
            }
        }
    }

    /// <summary>
    /// Stops giving events to the handler and forgets what had not yet been given.
    /// </summary>
    public void Detach()
    {
        // This is permanent: no later Attach or Post takes effect on this instance.
        lock (gate)
        {
            ended = true;
            receiver = null;
            // Values that were queued and never delivered are discarded.
            early.Clear();
        }
    }
}
