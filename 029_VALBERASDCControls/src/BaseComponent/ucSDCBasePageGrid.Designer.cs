namespace VALBERA.SDCControls.BaseComponent
{
    partial class ucSDCBasePageGrid<TValue>
    {
        public VALBERA.Windows.Forms.ucPageIndicator ucPageIndicator;
        public VALBERA.Windows.Forms.ucButton btnPagePre;
        public VALBERA.Windows.Forms.ucButton btnPageNext;
        public VALBERA.Windows.Forms.ucLabel lblPageNo;

        private System.ComponentModel.IContainer components;
    }
}
