using System.Windows.Forms;

namespace Lanverio.LibCommon {
    public class Handler {
        /// <summary>
        /// Lets only the digits 0-9 and control keys (Backspace, Ctrl+V...) through.
        /// </summary>
        public static void integerTextBox_KeyPress(object sender, KeyPressEventArgs e) {
            if (!char.IsControl(e.KeyChar) && (e.KeyChar < '0' || e.KeyChar > '9'))
                e.Handled = true;
        }
    }
}
