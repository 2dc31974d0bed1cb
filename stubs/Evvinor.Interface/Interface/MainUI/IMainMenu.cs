// Stand-in for the Evvinor host's main menu: a plug-in sets and clears the command of an item under a category.
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvinor.Interface.MainUI
{
    public interface IMainMenu
    {
        void SetMenuCommand(string category, string item, ICommand command);

        void UnSetMenuCommand(string category, string item);

        MenuItem GetCategorySubMenu(string category, string item);
    }
}
