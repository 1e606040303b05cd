namespace SelreFen.Formulae.Temperature
{
    // The sensor kinds that TemperatureSensor's data tags (ProtoInclude 100..600) name. Nothing
    // in the program creates them; sensors are made as RTDS.RTD and TCS.TC.

    public abstract class K : TemperatureSensor
    {
    }

    public abstract class T : TemperatureSensor
    {
    }

    public abstract class TDLG10 : TemperatureSensor
    {
    }

    public abstract class TDLG4 : TemperatureSensor
    {
    }

    public abstract class PT1000 : TemperatureSensor
    {
    }

    public abstract class PT100 : TemperatureSensor
    {
    }
}
