namespace Valbera;

/// <summary>Keeps the machine from sleeping while this device serves as a relay.</summary>
internal interface IKeepAwake
{
    void Hold();
    void Release();
}
