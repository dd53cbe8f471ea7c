/*
 * Window that lists the discovered plugins, with an enable checkbox and an info link on each row.
 * When the grid initializes, it rescans the plugin folder through PluginsManager and binds one row
 * per plugin. Checkbox events rewrite the status string of the matching plugin, and the save
 * button hands the dictionary back to be written to disk. Rows are linked to dictionary entries
 * only by plugin name.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace KPO_Course
{
    /// <summary>
    /// Логика взаимодействия для PluginForm.xaml
    /// </summary>
    public partial class PluginForm : Window
    {
        /// <summary>
        /// Row model bound to GPluginsList; button holds the caption shown on the row's info link.
        /// </summary>
        class Item
        {
            public String Name { get; set; }
            public bool Enabled { get; set; }
            public String button { get; set; }
        }

        /// <summary>
        /// After initialization this holds the manager's own dictionary instance, so checkbox edits
        /// change the manager's state directly.
        /// </summary>
        private Dictionary<Plugin, String> plugins = new Dictionary<Plugin, String>();

        public PluginForm()
        {
            InitializeComponent();
        }

        private void Grid_Initialized(object sender, EventArgs e)
        {
            // Init clears and refills the dictionary from disk, which discards any unsaved edits
            // made in an earlier opening.
            PluginsManager.Init();
            plugins = PluginsManager.GetPlugins();
            foreach (KeyValuePair<Plugin, String> kvp in plugins)
            {
                bool enabled = true;
                // The check ignores case, and any status other than disabled is shown as checked.
                if (kvp.Value.ToLower().Equals("disabled"))
                    enabled = false;

                var item = new Item { Name = kvp.Key.Name, button = "Информация о плагине", Enabled = enabled };
                GPluginsList.Items.Add(item);
            }

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // сохранение
            PluginsManager.SavePropetries(plugins);
            Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Closes without writing anything, so the file on disk keeps the previous state.
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void OnChecked(object sender, RoutedEventArgs e)
        {
            if (((CheckBox)sender).DataContext != null)
            {
                String name = ((Item)((CheckBox)sender).DataContext).Name;

                foreach (KeyValuePair<Plugin, String> kvp in plugins)
                {
                    if (kvp.Key.Name.Equals(name))
                    {
                        plugins[kvp.Key] = "enabled";
                        // Stops enumeration right after the write, so the enumerator is never
                        // advanced over a dictionary that has just changed.
                        break;
                    }
                }
            }
        }

        private void OnUnchecked(object sender, RoutedEventArgs e)
        {
            if (((CheckBox)sender).DataContext != null)
            {
                String name = ((Item)((CheckBox)sender).DataContext).Name;

                foreach (KeyValuePair<Plugin, String> kvp in plugins)
                {
                    if (kvp.Key.Name.Equals(name))
                    {
                        plugins[kvp.Key] = "disabled";
                        break;
                    }
                }
            }
        }

        private void OnLinkClick(object sender, RoutedEventArgs e)
        {
            foreach (KeyValuePair<Plugin, String> kvp in plugins)
            {
                if (kvp.Key.Name.Equals(((Item)((FrameworkElement)sender).DataContext).Name))
                {
                    var newwindow = new PluginInfo();
                    newwindow.LDescription.Content = "Описание плагина: " + kvp.Key.Description;
                    newwindow.Title = kvp.Key.Name;
                    newwindow.LAuthor.Content = "Автор: " + kvp.Key.Author;
                    newwindow.LVersion.Content = "Версия: " + kvp.Key.Version;

                    // Show does not block, so this form disables itself while the info window is
                    // open and is enabled again when that window closes.
                    IsEnabled = false;
                    newwindow.Show();
                    newwindow.Closed += (send, eve) => {
                        IsEnabled = true;
                    };
                }
            }
        }
    }
}
