namespace FenroVia.SyvaNo.Controls.Windows
{
    /// <summary>
    /// Button set of MessageBoxWindow.ShowBox. Each value is the box's buttonType number.
    /// </summary>
    public enum MsgBoxType
    {
        /// <summary>
        /// Confirm and cancel (the two-button box, buttonType 1); true means yes.
        /// </summary>
        YesNo = 1
    }
}
