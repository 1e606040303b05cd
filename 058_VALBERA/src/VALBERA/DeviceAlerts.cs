using System.Collections.Generic;

namespace Valbera;

/// <summary>
/// Alert lines for the devices banner: at most eight are kept; a ninth and beyond only count
/// into <see cref="More"/>.
/// </summary>
internal sealed class DeviceAlerts
{
    readonly List<string> alerts = new();

    public IReadOnlyList<string> Lines => alerts;

    /// <summary>How many alerts arrived over the cap and so are not shown one by one.</summary>
    public int More { get; private set; }

    public bool Any => alerts.Count > 0;

    public void Add(string alert)
    {
        // Only the first eight are kept, in arrival order; later ones are only counted.
        if (alerts.Count < 8)
        {
            alerts.Add(alert);
        }
        else
        {
            More++;
        }
    }

    public void Dismiss()
    {
        alerts.Clear();
        // Both are reset, so the cap and the count start over.
        More = 0;
    }

    /// <summary>The lines joined for the banner, with a closing line for any over the cap.</summary>
    public string Message()
    {
        // The extra line appears only over the cap. For example, 11 alerts give 8 lines plus one
        // line built from 3.
        var lines = More > 0
            ? System.Linq.Enumerable.Append(alerts, LinkWording.MoreDeviceAlerts(More))
            : (IEnumerable<string>)alerts;
        return string.Join("\n", lines);
    }
}
