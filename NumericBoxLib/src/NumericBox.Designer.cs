using System.ComponentModel;

namespace NumericBoxLib
{
    partial class NumericBox
    {
        private IContainer components = null;
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ClientSize = new System.Drawing.Size(800, 450);
        }
        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }
        #endregion
    }
}
