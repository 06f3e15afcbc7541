/*
 * A window that shows a message with a draggable title bar. Yes sets DialogResult to true, which
 * closes a window opened with ShowDialog so that call returns true. The close button just closes
 * it, leaving DialogResult unset.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DriveApp
{
    public partial class DialogBox : Window
    {
        public DialogBox()
        {
            InitializeComponent();
            Title = App.AppName;
            titleBar.Background = Brushes.Transparent;
            // DragMove needs the left mouse button to be down, which handling MouseLeftButtonDown
            // guarantees.
            titleBar.MouseLeftButtonDown += (sender, e) =>
            {
                DragMove();
            };

            yesButton.Click += YesButton_Click;
            closeButton.Click += CloseButton_Click;
        }

        public DialogBox(string message)
            : this()
        {
            messageText.Text = message;
        }

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // No DialogResult is set here, so a ShowDialog caller gets false.
            Close();
        }
    }
}
