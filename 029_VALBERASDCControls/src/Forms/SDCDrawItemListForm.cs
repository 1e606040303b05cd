namespace VALBERA.SDCControls.Forms
{
    public class SDCDrawItemListForm : SDCBaseForm
    {
    }
}
