/*
 * Declares a delegate type that takes no parameters and returns nothing.
 */
using CA301UI.Common.Controls;
using System.Windows;
using System.Windows.Controls;

namespace CA301UI.Menu.View
{
    public delegate void UpdateMenuView();
}
