namespace Valbera;

/// <summary>The group info dialog's three zones, one shown at a time under its selector bar.</summary>
internal enum GroupInfoTab
{
    Members,
    Settings,
    RelaysAndPush,
}
