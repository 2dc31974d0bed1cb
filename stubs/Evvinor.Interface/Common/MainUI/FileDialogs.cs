// Stand-in for the Evvinor host's file dialogs, over Microsoft.Win32's: ShowDialog answers whether the user chose a file.
namespace Evvinor.Common.MainUI
{
    public class SaveFileDialog
    {
        public string InitialDirectory { get; set; }

        public string Filter { get; set; }

        public string FileName { get; set; }

        public bool ShowDialog()
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.InitialDirectory = InitialDirectory;
            dialog.Filter = Filter;
            dialog.FileName = FileName;
            if (dialog.ShowDialog() != true)
            {
                return false;
            }
            FileName = dialog.FileName;
            return true;
        }
    }

    public class OpenFileDialog
    {
        public string InitialDirectory { get; set; }

        public string Filter { get; set; }

        public string FileName { get; set; }

        public bool ShowDialog()
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.InitialDirectory = InitialDirectory;
            dialog.Filter = Filter;
            dialog.FileName = FileName;
            if (dialog.ShowDialog() != true)
            {
                return false;
            }
            FileName = dialog.FileName;
            return true;
        }
    }
}
