/*
 * A borderless, topmost splash form shows a message and an optional loading animation, used mostly
 * as one shared instance. Entity creates and shows it on first access, and CloseBox closes it and
 * clears the reference so the next access builds a fresh one.
 */
using System.Windows.Forms;

namespace VALBERA.UI.Setup.Service.Update
{
    public partial class Splash : Form
    {
        private static volatile Splash entity = null;

        public Splash()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 訊息方塊的訊息
        /// </summary>
        /// <param name="message">訊息文字</param>
        public Splash(string message)
        {
            InitializeComponent();
            // Instances made with new are separate from the shared Entity instance and aren't
            // shown automatically.
            this.lblMessage.Text = message;
        }

        /// <summary>
        /// 顯示指定訊息
        /// </summary>
        /// <param name="Message"></param>
        public void ShowMessage(string Message)
        {
            this.lblMessage.Text = Message;
        }

        /// <summary>
        /// 關閉訊息方塊
        /// </summary>
        public static void CloseBox()
        {
            if (entity != null)
            {
                entity.Close();
                entity = null;
            }
        }

        public static Splash Entity
        {
            get
            {
                if (entity == null)
                {
                    entity = new Splash();
                    entity.Show();
                }
                return entity;
            }
        }

        private bool animated = false;
        public bool Animated
        {
            get { return animated; }
            set
            {                
                // Only a change of value touches the loading box's visibility.
                if (animated != value)
                {
                    iLoadingBox1.Visible = value;
                    animated = value;
                }
            }
        }
    }
}
