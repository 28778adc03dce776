// Stand-in: the one-line input dialog behind EvlerioWindowsUtility.GetUserInput. The dialog was
// not in the tree; it is written here in code (prompt, text box, OK and Cancel).
using System.Windows;
using System.Windows.Controls;

namespace Evlerio.Windows.Utilities
{
    /// <summary>
    /// Modal dialog that asks the user for one line of text.
    /// </summary>
    public class InputBox
    {
        /// <summary>
        /// Shows the dialog and waits until it is closed.
        /// </summary>
        /// <param name="prompt">Text shown above the input box</param>
        /// <param name="title">Window title</param>
        /// <param name="initValue">Text the input box starts with; null starts it empty</param>
        /// <param name="xPos">Left edge of the window; with a negative xPos or yPos the window is centred</param>
        /// <param name="yPos">Top edge of the window</param>
        /// <returns>Null if Cancel is clicked or the window is closed; the typed text if OK is clicked</returns>
        public static string GetUserInput(string prompt, string title, string initValue, int xPos, int yPos)
        {
            Window window = new Window();
            window.Title = title;
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.ResizeMode = ResizeMode.NoResize;
            window.ShowInTaskbar = false;

            // The main window owns the dialog only while it is shown; an owner that was never
            // shown cannot be set.
            if (Application.Current != null && Application.Current.MainWindow != null &&
                Application.Current.MainWindow.IsVisible)
            {
                window.Owner = Application.Current.MainWindow;
            }

            if (xPos >= 0 && yPos >= 0)
            {
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Left = xPos;
                window.Top = yPos;
            }
            else
            {
                window.WindowStartupLocation = (window.Owner != null) ?
                    WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            }

            StackPanel panel = new StackPanel();
            panel.Margin = new Thickness(10);

            TextBlock promptText = new TextBlock();
            promptText.Text = prompt;
            promptText.TextWrapping = TextWrapping.Wrap;
            promptText.MaxWidth = 400;
            promptText.Margin = new Thickness(0, 0, 0, 6);
            panel.Children.Add(promptText);

            TextBox input = new TextBox();
            input.Text = (initValue != null) ? initValue : "";
            input.MinWidth = 300;
            panel.Children.Add(input);

            StackPanel buttons = new StackPanel();
            buttons.Orientation = Orientation.Horizontal;
            buttons.HorizontalAlignment = HorizontalAlignment.Right;
            buttons.Margin = new Thickness(0, 10, 0, 0);

            // Enter presses OK and Escape presses Cancel. Cancel needs no handler: a cancel button
            // closes the dialog with DialogResult false.
            Button okButton = new Button();
            okButton.Content = "OK";
            okButton.IsDefault = true;
            okButton.MinWidth = 75;
            okButton.Margin = new Thickness(0, 0, 6, 0);
            okButton.Click += delegate(object sender, RoutedEventArgs e) { window.DialogResult = true; };
            buttons.Children.Add(okButton);

            Button cancelButton = new Button();
            cancelButton.Content = "Cancel";
            cancelButton.IsCancel = true;
            cancelButton.MinWidth = 75;
            buttons.Children.Add(cancelButton);

            panel.Children.Add(buttons);
            window.Content = panel;

            // The text starts selected, so typing replaces the initial value.
            window.Loaded += delegate(object sender, RoutedEventArgs e)
            {
                input.Focus();
                input.SelectAll();
            };

            if (window.ShowDialog() == true)
            {
                return input.Text;
            }
            return null;
        }
    }
}
