/*
 * Window that shows one plugin's description, author and version; the caller fills its labels and
 * title before showing it, and the close button closes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace KPO_Course
{
    /// <summary>
    /// Логика взаимодействия для PluginInfo.xaml
    /// </summary>
    public partial class PluginInfo : Window
    {
        public static String description, author, version;

        public PluginInfo()
        {
            InitializeComponent();
        }

        private void BClose_Click(object sender, RoutedEventArgs e)
        {

        }

        private void BClose_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
