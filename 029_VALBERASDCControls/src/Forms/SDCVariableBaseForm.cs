namespace VALBERA.SDCControls.Forms
{
    public class SDCVariableBaseForm : SDCBaseForm
    {
    }
}
