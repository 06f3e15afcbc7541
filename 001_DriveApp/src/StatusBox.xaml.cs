/*
 * A status window kept out of the taskbar that stays hidden once its close button is used. The
 * close handler clears Visible and hides the window, and Show then does nothing until Visible is
 * set back to true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DriveApp
{
    public partial class StatusBox : Window
    {
        public bool Visible = true;

        public StatusBox()
        {
            InitializeComponent();
            Title = App.AppName;
            titleBar.Background = Brushes.Transparent;
            this.ShowInTaskbar = false;

            closeButton.Click += (sender, e) =>
            {
                Visible = false;
                Hide();
            };
        }

        /// <summary>
        /// 'new' hides Window.Show, so calls made through a Window-typed reference skip the Visible
        /// check.
        /// </summary>
        new public void Show()
        {
            if (Visible)
            {
                try
                {
                    base.Show();
                }
                catch (Exception) { }
            }
        }
    }
}
