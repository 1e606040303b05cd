using System.Windows.Forms;
using FixedMath;
using System.Drawing.Imaging;
using SDCModule.SDCSupportModule;

namespace VALBERA.SDC
{
    /// <summary>
    /// Parameterless, so subscribers get no detail about the change.
    /// </summary>
    public delegate void OnZOrderChangedEventHandler();

    public delegate void OnRegisterSDCMainformShowDialogEventHandler(bool isRegister);
}
