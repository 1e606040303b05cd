/*
 * Shows the personalization settings page. It has four rows: three open the date-time, sound and
 * language dialogs modally, and the fourth lets the user choose the CSV decimal symbol. The
 * constructor sets each row's image and localized text. Both the constructor and the CSV handler
 * derive the CSV row's tail text from CsvFormatEx.DecimalSymbol, so that row reflects the stored
 * setting.
 */
using VALBERA.UI.Components.Components;
using VALBERA.Resources;
using VALBERA.UI.Setup.Personalization;
using SelreFen.Application.Core;

namespace VALBERA.UI.Setup
{
    using System;
    using System.Windows.Forms;

    public partial class PersonalizationForm : VALBERA.Windows.Forms.ucForm
    {
        public PersonalizationForm()
        {
            this.InitializeComponent();
            // Layout is suspended again after InitializeComponent so that the text and image
            // changes below are laid out once, at ResumeLayout.
            this.SuspendLayout();
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.InnerPage;
            this.titleBar.Title = StringsManager.GetString("Setup_Personalization");

            this.liDate.HeadImage = ImagesManager.Setup.DateTime;
            this.liDate.HeadText = StringsManager.GetString("DateTime_Title");

            this.liSound.HeadImage = ImagesManager.Setup.Sound;
            this.liSound.HeadText = StringsManager.GetString("Sound");

            this.liLanguage.HeadImage = ImagesManager.Setup.Language;
            this.liLanguage.HeadText = StringsManager.GetString("Language");

            this.liCSVDelimiter.HeadImage = null;
            this.liCSVDelimiter.HeadText = StringsManager.GetString("CSVDecimalPoint");
            // Dot is detected by comparing ASCII indexes; any other stored symbol is shown as
            // comma.
            this.liCSVDelimiter.TailText = (CsvFormatEx.DecimalSymbol.AsciiIndex == iSymbolInfo.SIDot.AsciiIndex) ? string.Format(".{0}", StringsManager.GetString("DecimalPoint")) : string.Format(",{0}", StringsManager.GetString("Comma"));
            this.ResumeLayout(false);
        }

        private void liDate_Tapped(object sender, EventArgs e)
        {
            // Each dialog is disposed on close; nothing on this page is refreshed afterwards.
            using (DateTimeForm dateTimeForm = new DateTimeForm())
            {
                dateTimeForm.ShowDialog();
            }
        }

        private void liSound_Tapped(object sender, EventArgs e)
        {
            using (SoundSettingForm settingForm = new SoundSettingForm())
            {
                settingForm.ShowDialog();
            }
        }
        private void liLanguage_Tapped(object sender, EventArgs e)
        {
            using (LanguageForm languageForm = new LanguageForm())
            {
                languageForm.ShowDialog();
            }
        }

        private void liCSVFormat_Tapped(object sender, EventArgs e)
        {
            // Index 0 is dot and index 1 is comma, which matches the preselected index computed
            // from the current symbol.
            string[] items = new string[] { string.Format(".{0}", StringsManager.GetString("DecimalPoint")), string.Format(",{0}", StringsManager.GetString("Comma")) };
            using (RadioListForm rmd = new RadioListForm(StringsManager.GetString("CSVDecimalPoint"), items, CsvFormatEx.DecimalSymbol.AsciiIndex == iSymbolInfo.SIDot.AsciiIndex ? 0 : 1))
            {
                if (rmd.ShowDialog() == DialogResult.OK)
                {
                    // The decimal symbol and the field separator are saved as a pair: dot decimals
                    // with a comma separator, comma decimals with a tab. Both choices use Windows
                    // line breaks.
                    if (rmd.SelectedIndex == 0)
                        CsvFormatEx.SaveProfile(iSymbolInfo.SIDot, iSymbolInfo.SIComma, iSymbolInfo.SILineBreakWin);
                    else
                        CsvFormatEx.SaveProfile(iSymbolInfo.SIComma, iSymbolInfo.SITab, iSymbolInfo.SILineBreakWin);

                    // Re-read from CsvFormatEx after saving, so the row shows what was stored; a
                    // cancelled dialog leaves the row unchanged.
                    this.liCSVDelimiter.TailText = (CsvFormatEx.DecimalSymbol.AsciiIndex == iSymbolInfo.SIDot.AsciiIndex) ? string.Format(".{0}", StringsManager.GetString("DecimalPoint")) : string.Format(",{0}", StringsManager.GetString("Comma"));
                }
            }
        }
    }
}
