using System;
using System.Drawing;

using VALBERA.Resources;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// A list row whose value is one of OptionsTexts: the selected option is the tail text, and
    /// a tap selects the next option (after the last, the first) and raises
    /// OnOptionsSelectedChanged.
    /// </summary>
    public class ucListComboItem : ucListItem
    {
        public event OnOptionsSelectedChangedHandler OnOptionsSelectedChanged;

        private string[] optionsTexts = new string[0];
        public string[] OptionsTexts
        {
            get { return optionsTexts; }
            set
            {
                // while string keys are set, their texts stay (see LocalizeableOptionsTextKeywords)
                optionsTexts = localizeableOptionsTextKeywords != null
                    ? Array.ConvertAll(localizeableOptionsTextKeywords, key => StringsManager.GetString(key))
                    : value ?? new string[0];
                ShowSelected();
            }
        }

        private string[] localizeableOptionsTextKeywords = null;
        /// <summary>
        /// The string keys of the options; setting them sets OptionsTexts in the current language.
        /// </summary>
        public string[] LocalizeableOptionsTextKeywords
        {
            get { return localizeableOptionsTextKeywords; }
            set
            {
                localizeableOptionsTextKeywords = value;
                if (value != null)
                    OptionsTexts = Array.ConvertAll(value, key => StringsManager.GetString(key));
            }
        }

        private int selectedIndex = -1;
        /// <summary>
        /// The selected option; setting it does not raise OnOptionsSelectedChanged.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value;
                ShowSelected();
            }
        }

        /// <summary>
        /// Alignment of the selected option's text.
        /// </summary>
        public Alignment Alignment { get; set; } = Alignment.MiddleRight;

        /// <summary>
        /// Shows the arrow that tells the row can be changed.
        /// </summary>
        public bool TailImageVisible { get; set; } = true;

        private void ShowSelected()
        {
            string text = selectedIndex >= 0 && selectedIndex < optionsTexts.Length ? optionsTexts[selectedIndex] : string.Empty;
            // Callers that name their options by string keys may then give one empty text per key
            // (015's search settings): the key's text shows in its place.
            if (string.IsNullOrEmpty(text) && localizeableOptionsTextKeywords != null
                && selectedIndex >= 0 && selectedIndex < localizeableOptionsTextKeywords.Length)
                text = StringsManager.GetString(localizeableOptionsTextKeywords[selectedIndex]);
            TailText = text;
        }

        protected override void OnTap(GestureEventArgs e)
        {
            if (Locked || !Enabled || optionsTexts.Length == 0)
                return;
            SelectedIndex = (selectedIndex + 1) % optionsTexts.Length;
            base.OnTap(e);
            OnOptionsSelectedChangedHandler handler = OnOptionsSelectedChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
