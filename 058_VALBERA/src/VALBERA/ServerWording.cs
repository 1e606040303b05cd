using System;
using System.Collections.Generic;
using System.Linq;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// The words the server settings show, kept out of the XAML so a unit test can pin down the
/// properties that matter: honesty, and that both paths survive restarts.
/// </summary>
internal static class ServerWording
{
    internal const string VALBERAWorksWithoutAnyServerAServer =
        "VALBERA works without any server. A server only helps when a contact can't be found on the same network or at the addresses you already have for them. Use VALBERA's helper servers (recommended) or host your own (advanced).";
    internal const string MatrixIsASharedAddressBookHeld =
        "Matrix is a shared address book, held by a set of servers. When a contact can't be found on the same network or at the addresses you already have, your device looks them up in Matrix, and they look you up.";
    internal const string WhatItHoldsIsSealedEachRecord =
        "What it holds is sealed. Each record is stored under a name that only you and that one contact can work out, changes every hour, and can be read only by the two of you. VALBERA runs one of the servers, and anyone can run their own.";
    internal const string ItHasNothingToDoWithThe =
        "It has nothing to do with the Matrix chat network.";
    internal const string ConstructIsAMeetingPointYourDevice =
        "Construct is a meeting point. Your device leaves a sealed note there saying where it can be reached, and reads the note a contact left for you.";
    internal const string AConstructServerKeepsEachNoteFor =
        "A Construct server keeps each note for about two hours and can't read it. It does the same job as Matrix with a single server, which makes it the simpler one to run yourself.";
    internal const string TheVALBERAProjectRunsAMatrixServer =
        "The VALBERA project runs a Matrix server and a Construct server, hosted on Google Cloud. Each sees the network address of this device, when it connects, and the name of each record this device stores or looks up.";
    internal const string ItCanTellThatTheNamesOne =
        "It can tell that the names one device asks for together come from one device, so it can estimate how many contacts you have. It can't see who you are, who your contacts are, what a record says, or any message.";
    internal const string ItCanNoticeThatTwoAddressesUsed =
        "It can notice that two addresses used the same record name within the same hour, and guess that those two devices talk.";
    internal const string BecauseTheProjectRunsThemThatIs =
        "Because the project runs them, that is what the project could see. Google, as host, can see traffic volumes and the servers' logs.";
    internal const string MatrixIsOpenDPCsServersNameOther =
        "Matrix is open: VALBERA's servers name other servers, which the project does not run, and those see requests too.";
    internal const string RunAServerYourselfSoThatYou =
        "Run a server yourself, so that you see this instead of the project. The company hosting it can see its traffic. We show you how, and you can add its address now or later.";
    internal const string TurnsOnNoneOfDPCsServersAny =
        "Turns on none of VALBERA's servers. Any server you added yourself keeps working. Otherwise your devices find contacts only on the same network and at the addresses in an invite. You can choose later in Settings.";
    internal const string WhenYourContactsCantBeFoundOn =
        "When your contacts can't be found on the local network or at the addresses you have for them, helper servers can help. They store sealed records that only your contacts can read. A server sees that a record exists and when it is looked up, never who it belongs to or what it says.";
    /// <summary>
    /// Only Directory gets the lookup wording. Every other ProjectService value, Rendezvous
    /// included, reads as the meeting-point server.
    /// </summary>
    public static string Label(ProjectService service) =>
        service == ProjectService.Directory ? "VALBERA's lookup server" : "VALBERA's meeting-point server";

    internal const string DPCsServersAndYourOwn = "VALBERA's servers and your own";

    // Wording for networks where VALBERA cannot reach the router.
    internal const string NoRouterToAskOnThisNetwork =
        "No router to ask on this network";
    /// <summary>
    /// Label(PortMappingState) shows this for NotForwardable. The line above is its NoRouter text
    /// and the next one its RouterBehindNat text.
    /// </summary>
    internal const string ThisDeviceCantBeReachedThroughA =
        "This device can't be reached through a router's forward";
    internal const string YourRouterIsBehindAnotherOneOften =
        "Your router is behind another one, often your provider's, so it can't forward a port";

    // The line shown once a contact reported back. Plain, and says who checked.
    internal const string AContactOnAnotherNetworkCouldntReach =
        "A contact on another network couldn't reach it";
    internal const string YourRouterMayHaveOpenedThePort =
        "Your router may have opened the port while its firewall still blocks incoming connections. Check the router's firewall, or open the port by hand, then restart VALBERA to check again.";
    internal const string KeepsConnectionsToContactsOnYourRelay =
        "Keeps connections to contacts on your relay, so contacts don't see your network address from connections you make. Chats are slower. Contacts who don't use a relay may show as offline unless they connect to you. Contacts on the same Wi-Fi, or who already have your address, can still connect directly. Also stops asking your router to forward a port and stops telling contacts your addresses.";

    // The port-mapping line, so "Port" never sits there empty once the router has answered.
    public static string Label(PortMappingState state) => state switch
    {
        PortMappingState.Asking => "Asking the router…",
        PortMappingState.Refused => "The router said no",
        PortMappingState.NoRouter => NoRouterToAskOnThisNetwork,
        PortMappingState.Forwarded f => $"Forwarded at {f.Address}",
        PortMappingState.NotForwardable => ThisDeviceCantBeReachedThroughA,
        PortMappingState.RouterBehindNat => YourRouterIsBehindAnotherOneOften,
        _ => "Off",
    };

    // What a contact's check of the forward found. Null while nobody has tried yet.
    public static string Label(ForwardCheck check) => check switch
    {
        ForwardCheck.Reached => "Checked by a contact",
        ForwardCheck.Unreachable => AContactOnAnotherNetworkCouldntReach,
        _ => null,
    };

    // One line for the switch that controls whether this device stays relayed.
    public static string StayRelayedInfo(bool hasRelay) => hasRelay
        ? "Keeps connections to contacts on your relay, so contacts don't see your network address from connections you make. Chats are slower. Contacts who don't use a relay may show as offline unless they connect to you. Contacts on the same Wi-Fi, or who already have your address, can still connect directly. Also stops asking your router to forward a port and stops telling contacts your addresses."
        : "Needs a relay to hide your network address from contacts. Add one under Relays first.";
    /// <summary>
    /// Refers to the constant instead of repeating the text, so the intro and that sentence can't
    /// drift apart. DirectoryExplanation does the same.
    /// </summary>
    public const string Intro = VALBERAWorksWithoutAnyServerAServer;
    public const string Summary = "VALBERA's servers see your device's network address and when it connects. More below.";
    public const string ProjectTitle = "Use VALBERA's helper servers (recommended)";
    public const string OwnTitle = "Host your own (advanced)";
    public const string SkipTitle = "Not now";

    // The title of the popup holding the detail the boxes used to carry.
    public const string ProjectHeading = "What VALBERA's servers can see";
    public const string OwnHeading = "If you host your own";
    public const string OwnBody =
        "Run a server yourself, so that you see this instead of the project. The company hosting it can see its traffic. We show you how, and you can add its address now or later.";
    public const string SkipHeading = "If you choose Not now";
    public const string SkipBody =
        "Turns on none of VALBERA's servers. Any server you added yourself keeps working. Otherwise your devices find contacts only on the same network and at the addresses in an invite. You can choose later in Settings.";

    public const string OwnSetupBody =
        "Use a small virtual machine with a fixed public address and one open UDP port, and run a Matrix or Construct server on it. The steps are in the FAQ, \"How do I run a Matrix or Construct server on a VPS?\". The company hosting the machine can see its traffic.";
    public const string OwnEntryHint =
        "Paste the address the server prints, such as libp2p-kad:203.0.113.5:4433/… (Matrix) or valbera-construct:203.0.113.5:4433/… (Construct).";
    public const string Faq =
        "https://valbera.example/docs/faq.md#how-do-i-run-a-matrix-or-construct-server-on-a-vps";

    public const string RelayHint =
        "Paste an address that looks like libp2p-relay:203.0.113.5:4433/… as the relay's owner gave it to you. A relay sees which devices connect through it and when, never what you say.";
    public const string DirectoryHint =
        "Paste an address that looks like libp2p-kad:203.0.113.5:4433/… (Matrix) or valbera-construct:203.0.113.5:4433/… (Construct) as the server's owner gave it to you. You can add up to ten.";
    public const string DirectoryProxyHeading = "Directory proxy (SOCKS5)";
    public const string DirectoryProxyLabel = "Proxy address";
    public const string DirectoryProxyPlaceholder = "127.0.0.1:9050";
    public const string DirectoryProxyHint =
        "Optional literal IP and port (such as 127.0.0.1:9050 or [::1]:9050; no hostnames) for Matrix and Construct directory lookups and publishes only. Fails closed with no DNS leaks if the proxy is unreachable. Does not hide your IP address from direct peers. Leave blank for no proxy.";
    public const string DirectoryExplanation = ServerWording.WhenYourContactsCantBeFoundOn;
    public const string ShareAddressesInfo =
        "Sends your device's direct network addresses, only to your contacts and over the encrypted link, so they can reach you directly. Turning it on takes effect at the next connection or change of address. Turning it off stops future sends, but contacts keep the addresses they already have.";
    // What the two DHT protocols are, and what is sent to whoever runs the server.
    public static readonly string[] MatrixInfo =
    {
        MatrixIsASharedAddressBookHeld,
        WhatItHoldsIsSealedEachRecord,
        ItHasNothingToDoWithThe,
    };

    public static readonly string[] ConstructInfo =
    {
        ConstructIsAMeetingPointYourDevice,
        AConstructServerKeepsEachNoteFor,
    };

    // What the project's own servers can see, spelt out for Matrix and the VALBERA project.
    public static readonly string[] ProjectSees =
    {
        TheVALBERAProjectRunsAMatrixServer,
        ItCanTellThatTheNamesOne,
        ItCanNoticeThatTwoAddressesUsed,
        BecauseTheProjectRunsThemThatIs,
        MatrixIsOpenDPCsServersNameOther,
    };

    // The scheme a Matrix server entry starts with.
    private const string MatrixScheme = "libp2p-kad:";

    public const string ForwardUnreachableHint =
        "Your router may have opened the port while its firewall still blocks incoming connections. Check the router's firewall, or open the port by hand, then restart VALBERA to check again.";
    public const string PortForwardingInfo =
        "Asks your home router to open a port to this device, so contacts on other networks can reach you directly. A router that agrees opens the port to anyone who has the address. The line under the switch says how far it got. It only helps on Wi-Fi at home.";

    /// <summary>
    /// The two project servers, in order, so the switches bind by service rather than by
    /// position. Directory locates people; Rendezvous is the meeting point.
    /// </summary>
    public static readonly ProjectService[] Services =
    {
        ProjectService.Directory,
        ProjectService.Rendezvous,
    };

    /// <summary>
    /// Whether any configured server carries Matrix: the project's Matrix server, or an entry of
    /// its own with the Matrix scheme.
    /// </summary>
    public static bool HasActiveMatrixServer(
        bool directoryEnabled, bool projectMatrixOn, IEnumerable<string> directoryEntries)
    {
        // Discovery off overrides everything. With it off, neither the project switch nor any own
        // entry counts.
        if (!directoryEnabled) return false;
        // The project's Matrix server is enough on its own, so entries are scanned only when it is
        // off.
        if (projectMatrixOn) return true;
        return directoryEntries.Any(entry => entry.Trim().StartsWith(
            MatrixScheme, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Whether any configured server carries Construct. Mirrors <see cref="HasActiveMatrixServer"/>.
    /// </summary>
    public static bool HasActiveConstructServer(
        bool directoryEnabled, bool projectConstructOn, IEnumerable<string> directoryEntries) =>
        DropboxPushRules.HasActiveConstructServer(
            directoryEnabled, projectConstructOn, directoryEntries);

    /// <summary>
    /// What the device is paying attention to, spelt out, instead of two counts that mean nothing
    /// together.
    /// </summary>
    public static string InUse(int projectServicesOn, int ownEntries)
    {
        // A count above zero means on. Zero, or any negative count, reads as not in use.
        bool project = projectServicesOn > 0, own = ownEntries > 0;
        // Example: 2 project services and 0 own entries give (true, false), which reads "VALBERA's
        // servers".
        return (project, own) switch
        {
            (true, true) => DPCsServersAndYourOwn,
            (true, false) => "VALBERA's servers",
            (false, true) => "Your own servers",
            _ => "None",
        };
    }

    /// <summary>
    /// Server use as the device actually has it. While discovery is off no directory lookup
    /// is looking anything up, so a listed server is not "in use".
    /// </summary>
    public static string InUse(int projectServicesOn, int ownEntries, bool directoryEnabled) =>
        directoryEnabled ? InUse(projectServicesOn, ownEntries) : "None";

    /// <summary>
    /// What a server answered once it has been asked. A server that is configured and enabled but
    /// not yet used reads "Waiting"; one that is not configured and enabled reads "not in use".
    /// </summary>
    public static ServerReach EffectiveReach(ServerReach reported, bool configuredAndEnabled) =>
        configuredAndEnabled
            ? (reported == ServerReach.NotUsed ? ServerReach.Waiting : reported)
            : ServerReach.NotUsed;

    /// <summary>
    /// Callers that know whether the server is configured should use the three-argument overload.
    /// It first turns a reported NotUsed into Waiting for a configured, enabled server, and forces
    /// NotUsed otherwise. Any value outside the three named ones reads "not in use".
    /// </summary>
    public static string Line(string name, ServerReach reach) => reach switch
    {
        ServerReach.Waiting => $"{name}: not asked yet",
        ServerReach.Reached => $"{name}: answered",
        ServerReach.Unreachable => $"{name}: did not answer",
        _ => $"{name}: not in use",
    };

    /// <summary>The same line with <see cref="EffectiveReach"/> applied.</summary>
    public static string Line(string name, ServerReach reach, bool configuredAndEnabled) =>
        Line(name, EffectiveReach(reach, configuredAndEnabled));
}
