/*
 * Shows the license details loaded by MainWindow in a small window, or a "missing" notice with the
 * detail labels blanked. It reads the static MainWindow.license, so it reflects whatever the main
 * window's license check stored at startup.
 */
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace KPO_Course
{
    /// <summary>
    /// Логика взаимодействия для About.xaml
    /// </summary>
    public partial class About : Window
    {
        public About()
        {
            InitializeComponent();
            if (MainWindow.license.exist)
            {
                LLicense.Content = "Лицензия: Ок";
                LWho.Content = "Кем выдан: " + MainWindow.license.from;
                LTo.Content = "Кому выдан: " + MainWindow.license.who;
                StringBuilder str = new StringBuilder(MainWindow.license.when);
                // The stored dates are digit strings; two dashes are inserted, so "abcdefgh"
                // becomes "abcd-efgh" and then "abcd-ef-gh".
                str.Insert(4, "-");
                str.Insert(7, "-");
                LWhen.Content = "Когда выдан: " + str.ToString();
                StringBuilder str2 = new StringBuilder(MainWindow.license.ends);
                str2.Insert(4, "-");
                str2.Insert(7, "-");
                LEnds.Content = "Годен до: " + str2;
            }
            else
            {
                LLicense.Content = "Лицензия: Отсутствует";
                LWho.Content = "";
                LTo.Content = "";
                LWhen.Content = "";
                LEnds.Content = "";
            }
        }

        private void BClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
