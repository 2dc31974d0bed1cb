// Stand-in for the Evvinor host's main menu: a WPF Menu of categories whose items carry the commands plug-ins set.
using System.Windows.Controls;
using System.Windows.Input;
using Evvinor.Interface.MainUI;

namespace Evvinor.Host
{
    public class MainMenu : IMainMenu
    {
        public MainMenu()
        {
            Menu = new Menu();
        }

        public Menu Menu { get; private set; }

        public void SetMenuCommand(string category, string item, ICommand command)
        {
            GetCategorySubMenu(category, item).Command = command;
        }

        public void UnSetMenuCommand(string category, string item)
        {
            GetCategorySubMenu(category, item).Command = null;
        }

        // The host's menu holds all its categories and items; one not shown yet is added when first asked for.
        public MenuItem GetCategorySubMenu(string category, string item)
        {
            MenuItem categoryItem = Find(Menu.Items, category);
            if (categoryItem == null)
            {
                categoryItem = new MenuItem { Header = category };
                Menu.Items.Add(categoryItem);
            }
            MenuItem menuItem = Find(categoryItem.Items, item);
            if (menuItem == null)
            {
                menuItem = new MenuItem { Header = item };
                categoryItem.Items.Add(menuItem);
            }
            return menuItem;
        }

        private static MenuItem Find(ItemCollection items, string header)
        {
            foreach (object each in items)
            {
                MenuItem menuItem = each as MenuItem;
                if (menuItem != null && Equals(menuItem.Header, header))
                {
                    return menuItem;
                }
            }
            return null;
        }
    }
}
