using System.Collections.Generic;
using Microsoft.UI.Dispatching;
using uniffi.valbera_ffi;

namespace Valbera;

public sealed partial class MainWindow
{
    /// What one refresh read from the Core.
    private sealed partial record MainWindowSnapshot(
        Client Core,
        MainRefreshKind Kind,

        /// Non-null when the Core could not be opened — the only thing worth
        /// showing.
        Screen? OpenFailure,
        Identity Identity,
        bool ProfileNotChosen,
        DeviceCopy? DeviceCopy,
        bool WaitsToRelink,
        bool CanActAsMainDevice,
        ServerChoice ServerChoice,
        bool HoldsRecoveryWords,
        DeviceRemoved DeviceRemoved,
        bool MoveUnsettled,
        bool UpdateNeeded,
        SidebarLists Lists,
        IReadOnlyList<Contact>? PresenceContacts = null);
}
