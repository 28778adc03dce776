using System;
using System.Windows;
using System.Windows.Controls;

namespace Evlerio.BlueBridge
{
    /// <summary>
    /// Delegate for Evlerio Button Handling
    /// </summary>
    public delegate void EvlerioButtonHandler(object sender, RoutedEventArgs e);
}
