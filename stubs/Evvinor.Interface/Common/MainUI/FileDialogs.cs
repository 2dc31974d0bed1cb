// Stand-in for the Evvinor host's file dialogs, over Microsoft.Win32's: ShowDialog answers whether the user chose a file.
namespace Evvinor.Common.MainUI
{
    public abstract class FileDialog
    {
        public string InitialDirectory { get; set; }

        public string Filter { get; set; }

        public string FileName { get; set; }

        protected abstract Microsoft.Win32.FileDialog CreateDialog();

        public bool ShowDialog()
        {
            Microsoft.Win32.FileDialog dialog = CreateDialog();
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

    public class SaveFileDialog : FileDialog
    {
        protected override Microsoft.Win32.FileDialog CreateDialog()
        {
            return new Microsoft.Win32.SaveFileDialog();
        }
    }

    public class OpenFileDialog : FileDialog
    {
        protected override Microsoft.Win32.FileDialog CreateDialog()
        {
            return new Microsoft.Win32.OpenFileDialog();
        }
    }
}
