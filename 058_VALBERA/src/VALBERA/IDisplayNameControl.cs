namespace Valbera;

/// <summary>This profile's display name, as the settings name card uses it.</summary>
internal interface IDisplayNameControl
{
    string DisplayName();
    void SetDisplayName(string name);
}
