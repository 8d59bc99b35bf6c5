using CA301UI.Common.Events;
using CA301UI.Common.UIEvents;
using CA301UI.Common.Controls;
using CA301UI.Common.MenuEvents;
using System.Windows;
using System.Windows.Controls;

namespace CA301UI.Menu.View
{
    public delegate void UpdateMenuView();

    public delegate void dispatcherCtrl();
}
