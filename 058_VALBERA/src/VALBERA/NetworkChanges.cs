namespace Valbera;

using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;

/// <summary>Watching the network's shape - settling bursts of platform events before reconciling.</summary>
///
/// <remarks>The platform events that announce a network change arrive in bursts. The
/// watcher settles each burst first - every new event resets the clock - and then
/// reads the network once. It hands the gateway and presence to their listeners on
/// every settled read. It runs the reaction only when the signature moved since it
/// was last acted on, or when a report was forced.</remarks>
public sealed class NetworkChanges : IDisposable {
  /// <summary>How long a burst of network events must fall silent by default before reconciling.</summary>
  public static readonly TimeSpan DefaultSettle = TimeSpan.FromMilliseconds(500);

  readonly TimeSpan settle;
  readonly Func<Task> changed;
  readonly Func<NetworkState> read;
  readonly Action<string?> setGateway;
  readonly Action<bool> setPresent;
  readonly Func<TimeSpan, CancellationToken, Task> delay;
  readonly Action<Exception>? failed;
  readonly object gate = new();

  // The settle still waiting - a new event inside it cancels it - and whether the
  // reaction is in flight, and whether another turn was asked for while it was.
  CancellationTokenSource? waiting;
  bool disposed;
  bool calling;
  bool again;
  bool forced;
  string? standing;

  /// <summary>A watcher of a platform's network events.</summary>
  /// <param name="changed">The reaction - run when the network's signature moved, or when a report is forced.</param>
  /// <param name="read">The network's state, as the platform knows it just now.</param>
  /// <param name="setGateway">Told the state's gateway - on <see cref="Start"/>, and on every settled read.</param>
  /// <param name="setPresent">Told <see cref="NetworkState.Present"/> - likewise.</param>
  /// <param name="settle">How long to let a burst of events fall silent before reconciling; defaults
  ///   to <see cref="DefaultSettle"/>.</param>
  /// <param name="delay">How to wait - real time in production, a test's own in the tests.</param>
  /// <param name="failed">Given a failure - a read that threw, or a reaction that did. Never given
  ///   the cancellation of a settle that a newer event replaced. Left <c>null</c>, a failure is swallowed.</param>
  public NetworkChanges(Func<Task> changed, Func<NetworkState> read,
                        Action<string?> setGateway, Action<bool> setPresent,
                        TimeSpan? settle = null,
                        Func<TimeSpan, CancellationToken, Task>? delay = null,
                        Action<Exception>? failed = null) {
    this.changed = changed;
    this.read = read;
    this.setGateway = setGateway;
    this.setPresent = setPresent;
    this.settle = settle ?? DefaultSettle;
    this.delay = delay ?? Task.Delay;
    this.failed = failed;
  }

  /// <summary>Reads the standing state, hands its gateway and presence on, and keeps its signature.</summary>
  /// <remarks>A read that throws is given to <c>failed</c>.</remarks>
  public void Start() {
    try {
      var state = this.read();
      this.setGateway(state.Gateway);
      this.setPresent(state.Present);
      // Keeping the signature here stops the first settle from reacting to an unchanged network.
      // If the read throws, the signature stays null, so the first settled read always runs the
      // reaction.
      this.standing = state.Signature;
    } catch (Exception ex) {
      this.failed?.Invoke(ex);
    }
  }

  /// <summary>The platform announced a network change - reconcile once the burst of announcements falls silent.</summary>
  /// <remarks>Every new announcement resets the settle, so the reconcile happens once, on the
  /// shape the network settled at. The reaction runs only if the signature differs from the
  /// one last acted on, or if a report was forced. A settle that finds the reaction still in
  /// flight does not run it alongside; it asks for one more turn once the reaction returns.
  /// A forced report whose reaction threw stays forced for the next turn.</remarks>
  /// <param name="always">Run the reaction whether or not the signature moved.</param>
  public void Notify(bool always = false) {
    CancellationToken token;
    lock (this.gate) {
      if (this.disposed) return;   // announcements can run on after a stop
      this.forced |= always;
      this.waiting?.Cancel();
      this.waiting?.Dispose();
      this.waiting = new CancellationTokenSource();
      token = this.waiting.Token;
    }
    _ = this.Run(token);
  }

  async Task Run(CancellationToken token) {
    try {
      await this.Settle(token);
    } catch (Exception ex) {
      this.failed?.Invoke(ex);
    }
  }

  // The settle, then the reaction. While a reaction is running, a settle that ends
  // only marks another turn; the running loop reads again once it returns. The forced
  // flag is taken at each turn of the loop.
  async Task Settle(CancellationToken token) {
    try {
      await this.delay(this.settle, token);
    } catch (OperationCanceledException) {
      return;   // replaced by a newer announcement
    }

    lock (this.gate) {
      // The delay may finish even though a newer announcement cancelled this token just before.
      // Without this check the replaced settle would still reconcile, and a settle outliving
      // Dispose would too.
      if (this.disposed || token.IsCancellationRequested) return;
      // Only one loop runs the reaction at a time. A settle that ends during a reaction leaves a
      // mark, and the running loop takes one more turn for it.
      if (this.calling) { this.again = true; return; }
      this.calling = true;
    }

    while (true) {
      bool always;
      lock (this.gate) {
        always = this.forced;
        // The flag is cleared before the read. A forced Notify arriving during this turn sets it
        // again and is honoured on the next turn.
        this.forced = false;
      }
      try {
        var state = this.read();
        this.setGateway(state.Gateway);
        this.setPresent(state.Present);
        if (always || state.Signature != this.standing) {
          await this.changed();
          // The signature is kept only after the reaction returns. If the reaction throws, the old
          // signature stays, so the next settle reruns the reaction even though the network did
          // not move again.
          this.standing = state.Signature;  // acted on, now - forced or not
        }
      } catch (Exception ex) {
        this.failed?.Invoke(ex);
        // a forced report that failed stays owed
        if (always) { lock (this.gate) { this.forced = true; } }
      }

      lock (this.gate) {
        // Clearing calling and again together under the lock means a settle ending after this
        // point finds calling false and starts its own loop, so its mark is not lost.
        if (!this.again || this.disposed) {
          this.calling = false;
          this.again = false;
          break;
        }
        this.again = false;
      }
    }
  }

  /// <summary>Retires the watcher: a settle still waiting reconciles nothing when it returns.</summary>
  public void Dispose() {
    lock (this.gate) {
      // A reaction already running is not interrupted. Its loop ends after the current turn.
      this.disposed = true;
      this.waiting?.Cancel();
      this.waiting?.Dispose();
      this.waiting = null;
    }
  }
}

/// <summary>One network adapter - the addresses it answers to, the gateways it points at, and what it physically is.</summary>
/// <param name="Id">A stable identifier; the usable adapters are ordered by it.</param>
/// <param name="Type">The adapter's interface type.</param>
/// <param name="Up">Up at the link layer.</param>
/// <param name="Addresses">The adapter's unicast addresses.</param>
/// <param name="Gateways">The adapter's configured default gateways.</param>
/// <param name="Index">Its operating-system index, matched against a route's interface.</param>
public sealed record Adapter(string Id, System.Net.NetworkInformation.NetworkInterfaceType Type,
                             bool Up, IReadOnlyList<AdapterAddress> Addresses,
                             IReadOnlyList<System.Net.IPAddress> Gateways, int Index = 0);

/// <summary>One of an adapter's unicast addresses - and whether the adapter itself calls it temporary.</summary>
public sealed record AdapterAddress(System.Net.IPAddress Address, bool Temporary);

/// <summary>One of the machine's default IPv4 routes - which interface it leaves by, and what it names.</summary>
/// <param name="InterfaceIndex">The route's operating-system interface index.</param>
/// <param name="NextHop">Where the route points - possibly <see cref="System.Net.IPAddress.Any"/>, for a route with nowhere to point.</param>
/// <param name="Metric">The route's cost - the lowest metric is taken first.</param>
public sealed record DefaultRoute(int InterfaceIndex, System.Net.IPAddress? NextHop, long Metric);

/// <summary>The network's shape - where its gateway points, and whether there is a network to speak of at all.</summary>
///
/// <remarks>Pure data and pure functions: the running platform reads the machine's
/// adapters and, where it can, its default routes, and hands them here.</remarks>
public static class NetworkReading {
  /// <summary>Reads the network from its adapters - preferring the machine's default routes, when they are given.</summary>
  /// <param name="adapters">Every network interface the machine knows.</param>
  /// <param name="routes">The machine's IPv4 default routes - the empty list, for a machine carrying none at all - or <c>null</c>, for a platform that cannot read them and reads the adapters' own configured gateways instead.</param>
  /// <remarks>Only usable adapters count: up, neither loopback nor tunnel, and carrying at
  /// least one address that is neither IPv6 link-local nor IPv4 link-local. With routes,
  /// the gateway is the next hop of the lowest-metric default route on a usable adapter,
  /// provided that adapter is not mobile broadband and the hop is a real IPv4 address.
  /// Without routes, the gateway is the first IPv4 gateway among the non-mobile adapters,
  /// with Wi-Fi adapters taken after the others. Presence is whether any usable adapter is
  /// mobile broadband or has a gateway that is not the all-zero address. The signature
  /// joins, per usable adapter, its id, type, counted non-temporary addresses and
  /// gateways.</remarks>
  public static NetworkState Read(IEnumerable<Adapter> adapters, IReadOnlyList<DefaultRoute>? routes = null) {
    // Ordering by id makes the signature independent of the order the platform lists adapters in.
    // The no-routes guess also takes its first gateway in this order.
    var usable = adapters.Where(Usable).OrderBy(adapter => adapter.Id, StringComparer.Ordinal).ToList();
    var gateway = routes is null ? GuessGateway(usable) : RouteGateway(usable, routes);
    var signature = string.Join('\n',
      usable.Select(adapter => string.Join('|', adapter.Id, adapter.Type,
                                           Sorted(adapter.Addresses.Where(a => !a.Temporary && Counts(a.Address)).Select(a => a.Address)),
                                           Sorted(adapter.Gateways))));
    // Presence counts IPv6 gateways and mobile adapters, while the gateway is IPv4 only. An
    // IPv6-only or mobile network therefore reads as present with a null gateway.
    return new NetworkState(gateway?.ToString(), usable.Any(HasRoute), signature);
  }

  /// <summary>
  /// Only the single lowest-metric route is weighed. If it leaves by a mobile adapter, a costlier
  /// route on another adapter is not tried, and the gateway is null. Equal metrics fall to the
  /// lower interface index.
  /// </summary>
  static IPAddress? RouteGateway(List<Adapter> usable, IReadOnlyList<DefaultRoute> routes) {
    // The lowest-metric route that leaves by a usable adapter. If that adapter is
    // mobile broadband, or the route points nowhere usable, there is no gateway.
    var standing = routes
      .Select(route => (Route: route, Adapter: usable.FirstOrDefault(a => a.Index == route.InterfaceIndex)))
      .Where(pair => pair.Adapter is not null)
      .OrderBy(pair => pair.Route.Metric)
      .ThenBy(pair => pair.Route.InterfaceIndex)
      .FirstOrDefault();
    // A route list that is empty or names no usable adapter yields the default tuple, so the
    // gateway is null. A null list instead falls back to the adapters' own gateways.
    if (standing.Adapter is not null && !IsMobile(standing.Adapter)
        && standing.Route.NextHop is { } next && IsIpv4Router(next))
      return next;
    return null;
  }

  // Without routes: the first IPv4 gateway of a non-mobile adapter.
  static IPAddress? GuessGateway(List<Adapter> usable)
    => usable.Where(adapter => !IsMobile(adapter))
             .OrderBy(adapter => adapter.Type == NetworkInterfaceType.Wireless80211)   // wifi last
             .SelectMany(adapter => adapter.Gateways)
             .FirstOrDefault(IsIpv4Router);

  // An IPv4 address other than the all-zero one.
  static bool IsIpv4Router(IPAddress address)
    => address.AddressFamily == AddressFamily.InterNetwork && !address.Equals(IPAddress.Any);

  static bool HasRoute(Adapter adapter)
    => IsMobile(adapter)
       || adapter.Gateways.Any(g => !g.Equals(IPAddress.Any) && !g.Equals(IPAddress.IPv6Any));

  // Mobile broadband adapters.
  static bool IsMobile(Adapter adapter)
    => adapter.Type is NetworkInterfaceType.Wwanpp or NetworkInterfaceType.Wwanpp2;

  static bool Usable(Adapter adapter) {
    // An adapter carrying only link-local addresses is not usable, so it adds nothing to presence,
    // the gateway or the signature.
    if (!adapter.Up || adapter.Type is NetworkInterfaceType.Loopback or NetworkInterfaceType.Tunnel) return false;
    return adapter.Addresses.Any(a => Counts(a.Address));
  }

  static bool Counts(System.Net.IPAddress address) {
    if (address.IsIPv6LinkLocal) return false;                 // fe80::/10
    if (address.AddressFamily == AddressFamily.InterNetwork) { // 169.254.0.0/16
      var o = address.GetAddressBytes();
      if (o is not null && o.Length >= 2 && o[0] == 169 && o[1] == 254) return false;
    }
    return true;
  }

  static string Sorted(IEnumerable<System.Net.IPAddress> addresses)
    => string.Join(',', addresses.Select(a => a.ToString()).Order(StringComparer.Ordinal));
}
