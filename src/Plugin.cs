/*
 * Reads a JSON plugin description from a file and turns its metadata and its Components array into
 * WPF controls, all in one pass of the constructor. The Components list keeps the controls in JSON
 * order. An extra caption Label goes before each combobox, textbox or slider that has Text, and a
 * companion TextBox goes after each slider. Radio buttons and slider/text pairs get event handlers
 * that link controls once they are shown. Radio buttons enable or disable TextBoxes named in their
 * Binding array by scanning the shared Components list when the event fires.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace KPO_Course
{
    class Plugin
    {
        private string name;
        private string author;
        private string version;
        private string description;
        /// <summary>
        /// Controls are stored as object so Labels, CheckBoxes and the other control types share
        /// one list, and readers must test or cast each entry.
        /// </summary>
        private List<object> components = new List<object>();
        /// <summary>
        /// Shared by every radio button's Checked handler: it starts true and is cleared the first
        /// time a handler disables a non-bound TextBox, so that disable happens once until
        /// something sets it back to true.
        /// </summary>
        public bool first = true;
        private string path;

        public string Name { get => name; set => name = value; }
        public string Author { get => author; set => author = value; }
        public string Version { get => version; set => version = value; }
        public string Description { get => description; set => description = value; }
        public string Path { get => path; set => path = value; }
        /// <summary>
        /// Returns the live list itself, the same one the radio-button handlers scan when they
        /// fire.
        /// </summary>
        public List<object> Components { get => components; }

        public Plugin(string path)
        {
            this.path = path;
            StreamReader sr = new StreamReader(path);

            // The whole file is parsed into a dynamic object, so the property names used below are
            // resolved only at run time, and Components must be present for the loop to iterate
            // it.
            dynamic jo = JsonConvert.DeserializeObject(sr.ReadToEnd());

            name = jo.Name;
            description = jo.Description;
            author = jo.Author;
            version = jo.Version;

            foreach (dynamic component in jo.Components)
            {
                // Type is matched case-insensitively, so "Label" and "LABEL" both match; a
                // component whose Type matches none of these branches adds nothing.
                if (component.Type.ToString().ToLower().Equals("label"))
                {
                    Label lb = new Label();

                    lb.Name = component.Name;
                    lb.Content = component.Text;

                    components.Add(lb);
                }
                else if (component.Type.ToString().ToLower().Equals("checkbox"))
                {
                    CheckBox cb = new CheckBox();
                    cb.Name = component.Name;
                    cb.Content = component.Text;
                    // isChecked is optional; without it the control keeps its default unchecked
                    // state.
                    if (component.isChecked != null)
                        cb.IsChecked = component.isChecked;

                    components.Add(cb);
                }
                else if (component.Type.ToString().ToLower().Equals("radiobutton"))
                {
                    RadioButton rb = new RadioButton();
                    rb.Name = component.Name;
                    rb.Content = component.Text;
                    if (component.isChecked != null)
                        rb.IsChecked = component.isChecked;
                    // Buttons with the same RadioGroup are mutually exclusive, so checking one
                    // unchecks another and runs that one's Unchecked handler.
                    rb.GroupName = component.RadioGroup;
                    components.Add(rb);
                    // The handler runs after construction, so its scan also sees TextBoxes added
                    // after this button, and it reads Binding again on every check.
                    rb.Checked += delegate (object sender, RoutedEventArgs e)
                    {
                        List<string> bindList = new List<string>();

                        foreach (dynamic binding in component.Binding)
                            bindList.Add((String)binding);

                        foreach (object comp in components)
                        {
                            // A TextBox whose name is in Binding is enabled, and one that isn't is
                            // disabled only while first is true; e.g. with Binding [A] and
                            // TextBoxes C then A, the first check disables C, clears first and
                            // enables A.
                            if (comp is TextBox)
                                foreach (string bind in bindList)
                                    if (bind.Equals(((TextBox)comp).Name))
                                        ((TextBox)comp).IsEnabled = true;
                                    else if (first)
                                    {
                                        ((TextBox)comp).IsEnabled = false;
                                        first = false;
                                    }
                        }
                    };
                    // Unchecking disables every TextBox named in this button's Binding and leaves
                    // first and all other TextBoxes alone.
                    rb.Unchecked += delegate (object sender, RoutedEventArgs e)
                    {
                        List<string> bindList = new List<string>();

                        foreach (dynamic binding in component.Binding)
                            bindList.Add((String)binding);

                        foreach (object comp in components)
                        {
                            if (comp is TextBox)
                                foreach(string bind in bindList)
                                    if (bind.Equals(((TextBox)comp).Name))
                                        ((TextBox)comp).IsEnabled = false;
                        }
                    };
                }
                else if (component.Type.ToString().ToLower().Equals("combobox"))
                {
                    if (component.Text != null)
                    {
                        Label lb = new Label();
                        lb.Content = component.Text;
                        components.Add(lb);
                    }
                    ComboBox cb = new ComboBox();
                    cb.Name = component.Name;
                    // The JSON Items array itself becomes the source, so the dropdown lists that
                    // array's elements.
                    cb.ItemsSource = component.Items;
                    cb.MinWidth = 200;
                    components.Add(cb);
                }
                else if (component.Type.ToString().ToLower().Equals("textbox"))
                {
                    if (component.Text != null)
                    {
                        Label lb = new Label();
                        lb.Content = component.Text;
                        components.Add(lb);
                    }
                    TextBox tb = new TextBox();
                    tb.Name = component.Name;
                    tb.MinWidth = 200;
                    components.Add(tb);
                }
                else if (component.Type.ToString().ToLower().Equals("slider"))
                {
                    if (component.Text != null)
                    {
                        Label lb = new Label();
                        lb.Content = component.Text;
                        components.Add(lb);
                    }
                    Slider s = new Slider();
                    s.Name = component.Name;
                    // Min, Max and Step come straight from the JSON, and TickFrequency only spaces
                    // the ticks because the slider does not snap to them.
                    s.Minimum = component.Min;
                    s.Maximum = component.Max;
                    s.TickFrequency = component.Step;
                    s.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                    s.MinWidth = 200;
                    TextBox tb = new TextBox();
                    // The companion box is named "TB" plus the slider name, e.g. slider "Volume"
                    // gets "TBVolume".
                    tb.Name = "TB" + s.Name;
                    tb.MinWidth = 150;

                    // Together with the TextChanged handler below, this keeps the slider and the
                    // text in step in both directions.
                    s.ValueChanged += delegate (object sender, RoutedPropertyChangedEventArgs<double> e) 
                    {
                        tb.Text = s.Value.ToString();
                    };
                    tb.TextChanged += delegate (object sender, TextChangedEventArgs h)
                    {
                        try
                        {
                            if (tb.Text.Equals(""))
                                s.Value = 0;
                            s.Value = Convert.ToDouble(tb.Text);
                        }
                        catch (FormatException)
                        {
                            s.Value = 0;
                        }
                        
                    };

                    // The slider goes in before its text box so the pair sits together in list
                    // order.
                    components.Add(s);
                    components.Add(tb);
                }
            }
        }
    }
}
