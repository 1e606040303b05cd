/*
 * Startup modes stored as integers, with None at -1 outside the two real modes.
 */
using SelreFen.IO.Profile;
using VALBERA.Core.Settings;
using VALBERA.Core;
using SelreFen.Application.Core;
using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.UI
{
    public enum StartupStyle
    {
        None = -1,
        //启动后，进入Waiting等待用户操作。用于手持式。
        Waiting = 0,
        //待机，启动后机，直接进入到任务
        StandBy = 1
    }
}
