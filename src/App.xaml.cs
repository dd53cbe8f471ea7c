/*
 * Application class whose handler puts the full text of an unhandled UI-thread exception in a
 * message box.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace KPO_Course
{
    /// <summary>
    /// Логика взаимодействия для App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show(e.Exception.ToString());
        }
    }
}
