using System.Windows.Forms;

namespace VideoClient.Utils
{
    /// <summary>
    /// Message boxes shown to the user; the WinForms box serves WinForms and WPF callers alike.
    /// </summary>
    public class MsgBox
    {
        public static void Info(string msg)
        {
            MessageBox.Show(msg, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
