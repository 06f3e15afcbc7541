/*
 * Static Validating handlers for text boxes, each checking the sender's text. On failure a handler
 * cancels the event and shows a TextResource message beside the box through its own static
 * ErrorProvider. On success it clears that message. The sender must be a TextBox, since the cast
 * throws otherwise.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Lanverio.LibCommon {
    public class Validation {
        private static ErrorProvider intErrorProvider = new ErrorProvider();

        /// <summary>
        /// Integer檢驗機制
        /// </summary>
        public static void uintTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
            TextBox txt = (TextBox)sender;
            int result;
            // Trimmed text must parse as a non-negative int: " 42 " passes, while "-1", "abc" and
            // values above int.MaxValue fail.
            if (!int.TryParse(txt.Text.Trim(), out result) || result < 0) {
                e.Cancel = true;
                intErrorProvider.SetError(txt, TextResource.InvalidInteger);
            }
            else
                intErrorProvider.SetError(txt, string.Empty);
        }

        private static ErrorProvider folderNameErrorProvider = new ErrorProvider();

        /// <summary>
        /// 資料夾名稱檢驗機制
        /// </summary>
        public static void folderNameTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
            TextBox txt = (TextBox)sender;
            // Matches any backslash, slash, angle bracket, colon, double quote, pipe, question
            // mark, asterisk or line feed; empty text passes.
            Regex regex = new Regex("[\\\\/<>:\"|?*" + Convert.ToChar(10) + "]+");
            if (regex.Match(txt.Text).Success) {
                e.Cancel = true;
                folderNameErrorProvider.SetError(txt, TextResource.InvalidFolderName);
            }
            else
                folderNameErrorProvider.SetError(txt, string.Empty);
        }

        private static ErrorProvider passwordErrorProvider = new ErrorProvider();
        /// <summary>
        /// password 字數4~8的檢驗機制
        /// </summary>
        public static void passwordTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
            TextBox txt = (TextBox)sender;
            Regex regex = new Regex("[^a-zA-Z0-9]+");
            // Characters are checked before length, so "a!" reports the alphanumeric message.
            if (regex.Match(txt.Text).Success) {
                e.Cancel = true;
                passwordErrorProvider.SetError(txt, TextResource.OnlyAlphanumeric);
                return;
            }
            // Length must be 4 to 8 inclusive, so empty text, "abc" and "abcdefghi" fail.
            if (txt.Text.Length < 4 || txt.Text.Length > 8) {
                e.Cancel = true;
                passwordErrorProvider.SetError(txt, TextResource.Need4to8Char);
                return;
            }
            passwordErrorProvider.SetError(txt, string.Empty);
        }
    }
}
