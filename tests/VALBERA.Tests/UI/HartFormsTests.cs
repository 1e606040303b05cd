using System.Windows.Forms;
using VALBERA.Tests.Apps;
using VALBERA.UI.HART;
using Xunit;

namespace VALBERA.Tests.UI
{
    [Collection("UI")]
    public class HartFormsTests
    {
        /// <summary>
        /// The Task app's HART menu opens the polling form by its name and starts a search only
        /// when it is confirmed; with no device there is no service or process menu to show.
        /// </summary>
        [Fact]
        public void ThePollingFormOpensByItsNameAndTheDeviceMenusNeedADevice()
        {
            object result = null;
            System.Threading.Thread ui = AppUi.Open(() => result = HartFormManager.ShowHartForms("PollingForm"));
            PollingForm polling = AppUi.WaitFor<PollingForm>();
            AppUi.Tap(((VALBERA.UI.Components.ucTitleBar)AppUi.Field(polling, "titleBar")).LeftButton);
            Assert.True(ui.Join(20000));
            Assert.Equal(DialogResult.Cancel, result);

            Assert.Equal(DialogResult.None, HartFormManager.ShowHartForms("NoSuchForm"));
            Assert.Equal(DialogResult.None, ServiceForm.ShowServiceForm(null, null));
            Assert.Equal(DialogResult.None, ProcessForm.ShowProcessForm(null, false, false));
        }
    }
}
