using System;
using System.Drawing;
using System.Windows.Forms;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// Defines the <see cref="VALBERA.Windows.Forms.NumericButton" />
    /// </summary>
    public class NumericButton : IDisposable
    {
        /// <summary>
        /// Gets or sets the Text
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// Gets or sets the ClientRectangle
        /// </summary>
        public Rectangle ClientRectangle
        {
            get { return _clientRectangle; }
            set { _clientRectangle = value; }
        }

        /// <summary>
        /// Gets or sets the Enabled
        /// </summary>
        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        /// <summary>
        /// Gets or sets the Key
        /// </summary>
        public Keys Key
        {
            get { return _key; }
            set { _key = value; }
        }

        private string _text = string.Empty;
        /// <summary>
        /// Stays empty until a layout assigns the key's screen area.
        /// </summary>
        private Rectangle _clientRectangle = new Rectangle(0, 0, 0, 0);
        private bool _Enabled = true;
        private Keys _key = Keys.D0;
        private bool disposed = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericButton"/> class.
        /// </summary>
        /// <param name="text">The text<see cref="string"/></param>
        /// <param name="key">The key<see cref="Keys"/></param>
        public NumericButton(string text, Keys key)
        {
            // The caption is stored as given, so a null text stays null until disposal.
            Text = text;
            Key = key;
        }

        ~NumericButton()
        {
            // Runs only when Dispose was never called, because Dispose suppresses finalization.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            //Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the resources held by this button.
        /// </summary>
        /// <param name="disposing">The disposing<see cref="bool"/></param>
        protected virtual void Dispose(bool disposing)
        {
            // Later calls return here, so Dispose can be called any number of times and only the
            // first one acts.
            if (disposed) return;

            // Only an explicit Dispose clears the caption; the finalizer passes false and changes
            // just the flag.
            if (disposing)
            {
                //Dispose managed resources.
                _text = string.Empty;
            }
            disposed = true;
        }
    }
}
