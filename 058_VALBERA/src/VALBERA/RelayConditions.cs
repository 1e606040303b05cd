using System;

namespace Valbera;

// Whether relaying now costs the machine doing it: on battery, or on a network that is metered. The rule,
// as plain values, is testable; the calls that read the platform sit behind IRelayConditionsSource.
internal static class RelayConditions
{
   /// <summary>
   /// Any other cost type, an unknown one included, counts as not metered.
   /// </summary>
   internal const int CostFixed = 2;

   internal const int CostVariable = 3;

   // Any AC line status other than offline (0) counts as mains.
   internal static bool OnMains(byte acLineStatus) => acLineStatus != 0;

   // A fixed or variable cost means the network is metered.
   internal static bool Metered(int networkCostType) => networkCostType is CostFixed or CostVariable;
}

internal sealed class RelayConditionsSignal : IDisposable
{
   private readonly IRelayConditionsSource source;

   private readonly Action<Action> post;

   private readonly Action<bool, bool> changed;

   /// <summary>
   /// Null until the first read, so the first Read always reports.
   /// </summary>
   private bool? lastOnMains;

   private bool? lastMetered;

   private bool stopped;

   public RelayConditionsSignal(IRelayConditionsSource source, Action<Action> post, Action<bool, bool> changed)
   {
      this.source = source;
      this.post = post;
      this.changed = changed;
   }

   public void Start()
   {
      source.Changed += OnSourceChanged;
      // Read after subscribing, so a change between the two is not missed. This first read runs on
      // the caller's thread, not through post.
      Read();
   }

   public void Dispose()
   {
      // A read already posted before Dispose then does nothing.
      stopped = true;
      source.Changed -= OnSourceChanged;
   }

   // The source's threads only ever schedule the read; the read, the comparison, and so the transitions,
   // all run where the caller posted, in order.
   private void OnSourceChanged() => post(Read);

   private void Read()
   {
      if (stopped)
         return;

      var onMains = source.OnMains();
      var metered = source.Metered();
      // Only a change in either value is reported. A source event that changes neither is dropped.
      if (lastOnMains == onMains && lastMetered == metered) return;

      lastOnMains = onMains;
      lastMetered = metered;
      changed(onMains, metered);
   }
}
