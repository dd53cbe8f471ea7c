/*
 * Main editor window. It loads a WAV file as raw 32-bit float samples, plots it with OxyPlot, and
 * runs native plugin DLLs over the samples, either one step at a time or through a queue of
 * parameter strings. Every processing step pushes a byte snapshot onto an undo stack and rewrites
 * "_Temp.wav", which playback and saving read. A license file check at startup decides whether
 * time-range fields appear and whether saving is enabled; without a license, every run covers the
 * whole file. Plugin lists come from PluginsManager and are rebuilt after the plugin settings
 * window closes.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Text;
using NAudio.Wave;
using System.Collections.Generic;
using System.Security.Cryptography;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Axes;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using System.Windows.Input;

namespace KPO_Course
{
    public partial class MainWindow : Window
    {
        //ссылки на dll-шки

        [DllImport("kernel32.dll")]
        private static extern int LoadLibrary([MarshalAs(UnmanagedType.LPStr)] string lpLibFileName);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetProcAddress(int hModule, [MarshalAs(UnmanagedType.LPStr)] string lpProcName);

        [DllImport("kernel32.dll")]
        private static extern bool FreeLibrary(int hModule);

        /// <summary>
        /// Signature of each plugin's exported "start" function. It takes the sample array and the
        /// parameter string as chars, and the caller then reads the processed samples back from the
        /// same float array.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void PDoWork(float[] ma, char[] str);

        private AudioManager audioManager = new AudioManager();

        /// <summary>
        /// Replaced with a fresh list by updatePluginsList once PluginsManager.Init has run in the
        /// constructor.
        /// </summary>
        private Dictionary<Plugin, string> plugins = PluginsManager.GetPlugins();

        private string musicLocation;
        /// <summary>
        /// Sample bytes as read through WaveChannel32, four bytes per float sample. getAudioData
        /// writes them in 16384-byte blocks, so the length is a multiple of 4 and length/4 is the
        /// sample count.
        /// </summary>
        private byte[] audioData;
        /// <summary>
        /// Format that saveTempData and SaveAudio use for every file they write.
        /// </summary>
        private WaveFormat wf;  //для сохранения формата исходного файла
        /// <summary>
        /// Holds a tenth of the sample rate, e.g. 44100 Hz gives 4410. formParameter uses it to
        /// turn times into sample counts and sends it to plugins as "Hz".
        /// </summary>
        private int frequency;  //частота дискретизации

        //очередь для обработки, где обработка ещё не выполнена
        private List<string> processQueue = new List<string>();

        //стек для буфера возврата аудио, чтобы возвращать или сохранять на любом моменте
        private Stack<byte[]> returnBuffer = new Stack<byte[]>();

        //контейнер лицензии
        public static License license;
        /// <summary>
        /// Filled by checkLicense and read by the About window; the text fields may hold values
        /// from a rejected file, so only exist says whether they are valid.
        /// </summary>
        public struct License
        {
            public string from, who, when, ends; //поступившая из лицензии информация
            public bool exist;
        }

        //выполняется воспроизведение
        private bool playing = false;

        //есть ли временные ограничения
        private bool licensed = false;

        /// <summary>
        /// Whole seconds, from integer division in getAudioData; drawAudioData uses it to scale the
        /// time axis.
        /// </summary>
        private int lengthSeconds;

        /// <summary>
        /// The license check runs first so that licensed is known before the Save menu item and the
        /// plugin parameter panels depend on it; Init must precede updatePluginsList.
        /// </summary>
        public MainWindow()
        {
            //лицензия
            InitializeComponent();
            licensed = checkLicense();

            //плагины
            PluginsManager.Init();

            //модель графика
            var plotModel = new PlotModel();

            //оси графика
            plotModel.Axes.Add(new LinearAxis()
            {
                Key = "xAxis",
                Position = AxisPosition.Bottom,
                Minimum = 0,
                Maximum = 14000,
                Title = "Время (мc.)",
            });

            // The amplitude axis spans ±255 because drawAudioData multiplies each float sample by
            // 255.
            plotModel.Axes.Add(new LinearAxis()
            {
                Key = "yAxis",
                Minimum = -255,
                Maximum = 255,
                Position = AxisPosition.Left,
                Title = "Амплитуда",
            });

            //присваивание модели графика шаблону
            CFAudio.Model = plotModel;

            //формирование списка доступных плагинов
            updatePluginsList();

            //кнопка Сохранения доступна при лицензии
            MISave.IsEnabled = licensed;

            // The window still opens without a license; only the time-range fields and saving are
            // withheld.
            if (!licensed) MessageBox.Show("Отсутствует лицензия. Приложение будет запущено в ограниченном режиме", "Внимание!!!");
        }

        //воспроизведение аудиофайла
        private void PlayFMusic(object sender, RoutedEventArgs e)
        {
            // Plays the working copy "_Temp.wav", which getAudioData creates and saveTempData
            // overwrites, so what is heard is the current edited state.
            System.Media.SoundPlayer simpleSound = new System.Media.SoundPlayer("_Temp.wav");
            // The playing flag and the button caption toggle together on each click.
            if (playing == false)
            {
                playing = true;
                BPlay.Content = "Остановить";
                simpleSound.Play();
            }
            else
            {
                playing = false;
                BPlay.Content = "Воспроизведение";
                simpleSound.Stop();
            }
        }

        //проверка лицензии
        private bool checkLicense()
        {
            //папка с лицензией
            string[] lic = System.IO.Directory.GetFiles("License", "*.license.txt");

            // Reset first so a failed check never leaves an earlier positive result in place.
            license.exist = false;

            //текущее время
            DateTime curTime = DateTime.Now;

            // An empty "License" folder means unlicensed at once.
            if (lic.Length == 0)
            {
                return false;
            }

            //информация из лицензии
            foreach (string file in lic)
            {
                // Flags for the four required keys, in order: recipient, issuer, issue date,
                // expiry; they reset for each file.
                bool[] lied = new bool[4];

                string line;

                //файл лицензии
                StreamReader sr = new StreamReader(Path.GetFullPath(file));

                //чтение файла в ключевыми данными
                while ((line = sr.ReadLine()) != null)
                {
                    // Each line is de-scrambled before Base64 decoding: the character at index 0
                    // is kept, and then every index i with (i + 1) divisible by 5 is dropped. A
                    // 10-character line therefore keeps indices 0–3 and 5–8 and loses 4 and 9.
                    StringBuilder str = new StringBuilder();
                    string str2;

                    for (int i = 0; i < line.Length; i++)
                        if (i == 0 || (i + 1) % 5 != 0) str.Append(line[i]);

                    //декодировка
                    str2 = Encoding.UTF8.GetString(Convert.FromBase64String(str.ToString()));


                    //сплит по ":"
                    string[] str3 = str2.ToString().Split(':');

                    // The decoded line is "key:value"; only the first two parts are used, so a
                    // value that itself contains ':' is cut at that colon.
                    if (str3[0].Equals("Выдано"))
                    {
                        lied[0] = true;
                        license.who = str3[1];
                    }
                    else if (str3[0].Equals("От"))
                    {
                        lied[1] = true;
                        license.from = str3[1];
                    }
                    else if (str3[0].Equals("Дата"))
                    {
                        lied[2] = true;
                        license.when = str3[1];
                    }
                    else if (str3[0].Equals("Годен до"))
                    {
                        lied[3] = true;
                        license.ends = str3[1];
                        // The expiry value is parsed by position: characters 2–3 are the day, 4–5
                        // the month and 6–9 the year. A non-numeric or out-of-range part throws
                        // from Convert or the DateTime constructor.
                        int day = Convert.ToInt32(str3[1].Substring(2, 2));
                        int month = Convert.ToInt32(str3[1].Substring(4, 2));
                        int year = Convert.ToInt32(str3[1].Substring(6, 4));

                        //время действия
                        DateTime endsTime = new DateTime(year, month, day);

                        //если ещё не истекло
                        bool check = (lied[0] && lied[1] && lied[2] && lied[3]) && ((endsTime.Year > curTime.Year)
                            || (endsTime.Year == curTime.Year && endsTime.Month > curTime.Month)
                            || (endsTime.Year == curTime.Year && endsTime.Month == curTime.Month && endsTime.Day >= curTime.Day));
                        // Accepted only if all four keys were already seen, so the expiry line
                        // must come after the other three in the file, and the expiry date must be
                        // today or later, day included. The first accepted file ends the search.
                        if (check)
                        {
                            license.exist = true;
                            return true;
                        }
                    }
                }
                //сброс
                sr.Close();
            }

            // No file passed, so the license stays marked as absent.
            return false;
        }

        //загрузка аудиофайла
        private void BFAudio(object sender, RoutedEventArgs e)
        {
            // On confirmation the old plot is cleared, the file is decoded into audioData, and
            // "_Temp.wav" is rebuilt; the undo stack is kept.
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "Wave files |*.wav";
            if (fileDialog.ShowDialog() == true)
            {
                //обнуление графика
                CFAudio.Model.Series.Clear();

                //трансфер имени файла
                TBFAudio.Text = Path.GetFileNameWithoutExtension(fileDialog.FileName);

                //местоположение аудиофайла
                musicLocation = fileDialog.FileName;

                //байты файла
                audioData = getAudioData(musicLocation);

                // Reinterprets every 4 bytes as one float; only the first sixteenth of the samples
                // are then plotted.
                float[] data = new float[audioData.Length / 4];
                for (int i = 0; i < audioData.Length / 4; i++)
                    data[i] = BitConverter.ToSingle(audioData, i * 4);

                //рисуем полученное
                drawAudioData(data, data.Length / 16, 0);
            }
        }

        //обработка очереди
        private void ProcessQueue(object sender, RoutedEventArgs e)
        {
            //файл еще не открыт
            if (audioData == null)
            {
                MessageBox.Show("Сначала откройте аудиофайл");
                return;
            }

            // A single sample array is reused; each queued step refills it from the current
            // audioData, so steps apply one after another.
            float[] data = new float[audioData.Length / 4];

            // Each entry is a string built by formParameter; the part before the first '|' is the
            // plugin name used to find the DLL.
            foreach (string queueEl in processQueue)
            {
                //плагин
                string plugin = queueEl.Split('|')[0];

                //копия аудио
                byte[] copyAData = new byte[audioData.Length];
                // A snapshot is pushed per step, so ReturnPrevious undoes one queued step at a
                // time.
                for (int i = 0; i < audioData.Length; i++) copyAData[i] = audioData[i];

                //кладем в буфер возврата изменений
                returnBuffer.Push(copyAData);

                //формируем массив данных
                for (int i = 0; i < audioData.Length / 4; i++)
                {
                    data[i] = BitConverter.ToSingle(audioData, i * 4);
                }

                //работа с длл-кой
                string dllPath = Path.GetFullPath("Plugins") + "\\" + Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(getPluginPath(plugin))) + ".dll";

                //грузим длл
                int hM = LoadLibrary(dllPath);

                //проверка
                if (hM == 0)
                {
                    MessageBox.Show("Error in LoadLibrary");
                    return;
                }

                //инфо о функции
                IntPtr pProc = GetProcAddress(hM, "start");

                //проверка
                if ((int)pProc == 0)
                {
                    MessageBox.Show("Error in pProc getInfo");
                    return;
                }

                //делегат из инфо
                PDoWork start = (PDoWork)Marshal.GetDelegateForFunctionPointer(pProc, typeof(PDoWork));

                //проверка параметра
                try
                {
                    // The whole parameter string, plugin name included, goes to the plugin.
                    // Exceptions are shown, and the samples are still copied back and saved
                    // afterwards.
                    start(data, queueEl.ToCharArray());
                }
                catch (Exception e1)
                {
                    MessageBox.Show(e1.Message);
                }
                //копирование в исходный массив
                Buffer.BlockCopy(data, 0, audioData, 0, audioData.Length);

                //освобождение dll-ки
                FreeLibrary(hM);

                //перезапись файла
                saveTempData();
            }

            // The queue and its on-screen list are cleared together so their indexes keep matching
            // for DeleteQueue.
            try
            {
                processQueue.Clear();
                LVQueue.Items.Clear();
            }
            catch (ArgumentOutOfRangeException exc)
            {
                MessageBox.Show(exc.Message);
            }

            //отрисовка графика
            drawAudioData(data, data.Length, 0);
        }

        //окно для подгрузки плагинов
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The main window stays disabled until the plugin window closes; the Closed handler
            // re-enables it.
            PluginForm plgForm = new PluginForm();
            IsEnabled = false;

            //показать
            plgForm.Show();

            //при закрытии этого попапа разблокировать отсюда и сделать апдейт плагинами (возвращается запускатель, ...=sender(отправителю))
            plgForm.Closed += (send, ev) => {
                // Init reloads plugin settings from disk, so changes in the plugin window take
                // effect in the list here.
                IsEnabled = true;
                //без сохранения (Отмена) возвращается состояние из propetries.ini
                PluginsManager.Init();
                updatePluginsList();
            };
        }

        //окно "О приложении"
        private void MenuItemAbout_Click(object sender, RoutedEventArgs e)
        {
            // The About window is built after checkLicense has run, so it shows the license state
            // found at startup.
            About about = new About();
            IsEnabled = false;

            //показать
            about.Show();

            //при закрытии этого попапа разблокировать отсюда (возвращается запускатель, ...=sender(отправителю))
            about.Closed += (send, ev) => {
                IsEnabled = true;
            };
        }

        //выход
        private void AppExit(object sender, RoutedEventArgs e)
        {
            // Ends the process at once with exit code 0.
            Environment.Exit(0);
        }

        //сохранение
        private void SaveAudio(object sender, RoutedEventArgs e)
        {
            // Only reachable with a license, since MISave is enabled only then.
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Filter = "Wave files |*.wav";
            if (saveDialog.ShowDialog() == true)
            {
                string saveLocation = saveDialog.FileName;
                // The source is always the working "_Temp.wav", not the originally opened file,
                // and the output uses the stored format wf.
                WaveChannel32 wc = new WaveChannel32(new WaveFileReader(Path.GetFullPath("_Temp.wav")));
                WaveFileWriter wfw = new WaveFileWriter(saveLocation, wf);
                byte[] buff = new byte[16384];
                int read = 0;

                // Copies in 16384-byte blocks until the reader's position reaches its length.
                while (wc.Position < wc.Length)
                {
                    read = wc.Read(buff, 0, buff.Length);
                    wfw.Write(buff, 0, buff.Length);
                }

                //сброс выгрузка из памяти
                wfw.Dispose();
                wfw.Close();
                wc.Dispose();
                wc.Close();
            }
        }

        //обновить список плагинов
        private void updatePluginsList()
        {
            // The parameter panel is emptied together with the list, so no controls remain for a
            // plugin that is no longer selected.
            plugins = PluginsManager.GetPlugins();
            LVPlugins.Items.Clear();
            //параметры прежнего выбора больше не относятся ни к одному плагину списка
            LVParameters.Items.Clear();
            foreach (KeyValuePair<Plugin, string> plg in plugins)
            {
                // Only plugins whose settings value is "enabled" (any letter case) are listed; the
                // others stay in the plugins dictionary.
                if (plg.Value.ToLower().Equals("enabled"))
                {
                    LVPlugins.Items.Add(plg.Key.Name);
                    LVPlugins.SelectionChanged += LVPlugins_SelectionChanged;
                }
            }
        }

        //подгрузить необходимые плагину элементы
        private void LVPlugins_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //ничего не выбрано (например, при очистке списка)
            if (((ListBox)sender).SelectedItem == null) return;

            //плагин - выбранный колбэк
            string plugin = ((ListBox)sender).SelectedItem.ToString();
            // The selected name is matched against plugin names; the first match builds the
            // parameter panel.
            foreach (Plugin plg in plugins.Keys)
            {
                if (!plugin.Equals(plg.Name)) continue;
                else
                {
                    //флаг для избежания будущих нулевых указателей
                    plg.first = true;
                    // The panel is rebuilt in order: plugin controls, then the time fields if
                    // licensed, then the two buttons. formParameter relies on this order when it
                    // reads the items.
                    LVParameters.Items.Clear();

                    //элементы параметров плагина
                    foreach (Object obj in plg.Components)
                    {
                        LVParameters.Items.Add(obj);
                    }

                    //задание общих для плагинов параметров
                    Button add_button = new Button();
                    add_button.Content = "Добавить в очередь";
                    // Queues the parameter string as it is at click time, so later edits to the
                    // controls do not change entries already queued.
                    add_button.Click += (send, ev) => {

                        //файл еще не открыт
                        if (audioData == null)
                        {
                            MessageBox.Show("Сначала откройте аудиофайл");
                            return;
                        }

                        //формирование строки параметров
                        string parameters = formParameter();

                        //кладем в список для обработки
                        processQueue.Add(parameters);

                        //добавляем элемент в список ListView
                        LVQueue.Items.Add(parameters);
                    };

                    //задание общих для плагинов параметров
                    Button run_button = new Button();
                    run_button.Content = "Обработать";
                    // Runs the selected plugin at once, with the same load, call, copy-back and
                    // save sequence as ProcessQueue but for a single step.
                    run_button.Click += (send, ev) => {
                        //файл еще не открыт
                        if (audioData == null)
                        {
                            MessageBox.Show("Сначала откройте аудиофайл");
                            return;
                        }

                        //копия аудио
                        byte[] copyAData = new byte[audioData.Length];
                        // The undo snapshot is pushed before the DLL is loaded.
                        for (int i = 0; i < audioData.Length; i++) copyAData[i] = audioData[i];

                        //кладем в буфер возврата изменений
                        returnBuffer.Push(copyAData);

                        //работа с длл-кой
                        string dllPath = Path.GetFullPath("Plugins") + "\\" + Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(plg.Path)) + ".dll";

                        //грузим длл
                        int hM = LoadLibrary(dllPath);

                        //проверки..()
                        if (hM == 0)
                        {
                            MessageBox.Show("Error in LoadLibrary");
                            return;
                        }

                        IntPtr pProc = GetProcAddress(hM, "start");

                        if ((int)pProc == 0)
                        {
                            MessageBox.Show("Error in pProc getInfo");
                            return;
                        }

                        PDoWork start = (PDoWork)Marshal.GetDelegateForFunctionPointer(pProc, typeof(PDoWork));

                        //формируем массив байтов - выбранный файл без хедара
                        float[] data = new float[audioData.Length / 4];
                        for (int i = 0; i < audioData.Length / 4; i++)
                        {
                            data[i] = BitConverter.ToSingle(audioData, i * 4);
                        }


                        //параметры для обработки
                        string parameters = formParameter();

                        try
                        {
                            // Parameters are formed just before the call, so the current control
                            // values are used.
                            start(data, parameters.ToCharArray());
                        }
                        catch (Exception e1)
                        {
                            MessageBox.Show(e1.Message);
                        }

                        //рисуем характеристики аудио без хедара

                        drawAudioData(data, data.Length / 16, 0);

                        //перезапись в исходное изменненное аудио - данные без хедара
                        Buffer.BlockCopy(data, 0, audioData, 0, audioData.Length);

                        //выгружаем длл
                        FreeLibrary(hM);

                        //перезапись файла
                        saveTempData();
                    };

                    // These two text boxes are named "TimeFrom" and "TimeTo", the names
                    // formParameter looks for when converting times to sample indexes.
                    if (licensed)
                    {
                        //задание общих для плагинов параметров - доля времени
                        Label l1 = new Label();
                        l1.Content = "Нижняя граница времени:";
                        TextBox timeF = new TextBox();
                        timeF.Name = "TimeFrom";

                        Label l2 = new Label();
                        l2.Content = "Верхняя граница времени:";
                        TextBox timeT = new TextBox();
                        timeT.Name = "TimeTo";

                        LVParameters.Items.Add(l1);
                        LVParameters.Items.Add(timeF);
                        LVParameters.Items.Add(l2);
                        LVParameters.Items.Add(timeT);
                    }

                    LVParameters.Items.Add(add_button);
                    LVParameters.Items.Add(run_button);

                }
            }
        }

        //форма строки параметров для odll-ки
        private string formParameter()
        {
            // Builds "Plugin|Name=value|...|Size=...|Hz=...". It needs a plugin to be selected,
            // which holds because it is only called from that plugin's buttons.
            StringBuilder sb = new StringBuilder();

            //название для отправки в длл выбранного плагина
            sb.Append(LVPlugins.SelectedItem.ToString());

            //был ли слайдер
            bool flagForSlider = false;
            // The item right after a Slider is skipped whatever its type, as are all Labels.
            foreach (Object obj in LVParameters.Items)
            {
                //если лэйбл или был слайлер
                if (obj is Label || flagForSlider)
                {
                    //сбрасываем флаг слайдера
                    if (flagForSlider) flagForSlider = false;
                    continue;
                }

                else if (obj is CheckBox) sb.Append("|" + ((CheckBox)obj).Name + "=" + ((CheckBox)obj).IsChecked);

                else if (obj is RadioButton) sb.Append("|" + ((RadioButton)obj).Name + "=" + ((RadioButton)obj).IsChecked);

                else if (obj is ComboBox) sb.Append("|" + ((ComboBox)obj).Name + "=" + ((ComboBox)obj).SelectedItem);

                else if (obj is TextBox)
                {
                    //если это границы (где была лицензия)
                    if (((TextBox)obj).Name.Equals("TimeTo"))
                    {
                        //с конца (до конца)
                        if (((TextBox)obj).Text.Equals("")) sb.Append("|" + ((TextBox)obj).Name + "=" + audioData.Length / 4);

                        else
                        {
                            // Converts the typed time with frequency / 50. With a 44100 Hz file,
                            // frequency is 4410, so "2" gives (int)(2 × 4410 / 50) = 176. If
                            // parsing fails, a message is shown and this parameter is left out of
                            // the string.
                            try
                            {
                                //доля времени
                                double procTime = Convert.ToDouble(((TextBox)obj).Text);

                                //доля выборок (длина массива * доля времени, к примеру /10, те 200000 * даже 9/10 = 180000 выборок)
                                int sample = (int)(procTime * frequency / 50);
                                // An empty "TimeTo" field sends the full sample count,
                                // audioData.Length / 4.
                                sb.Append("|" + ((TextBox)obj).Name + "=" + sample);
                            }
                            catch (Exception e)
                            {
                                MessageBox.Show(e.Message);
                            }
                        }
                    }
                    else if (((TextBox)obj).Name.Equals("TimeFrom"))
                    {
                        //с начала
                        if (((TextBox)obj).Text.Equals("")) sb.Append("|" + ((TextBox)obj).Name + "=" + 0);

                        else
                        {
                            // Same conversion as TimeTo; an empty field sends 0.
                            try
                            {
                                //доля времени
                                double procTime1 = Convert.ToDouble(((TextBox)obj).Text);
                                //доля выборок
                                int sample1 = (int)(procTime1 * frequency / 50);
                                sb.Append("|" + ((TextBox)obj).Name + "=" + sample1);
                            }
                            catch (Exception e)
                            {
                                MessageBox.Show(e.Message);
                            }
                        }
                    }
                    else
                    {
                        // Other text boxes send their text as it is, or 0 when empty.
                        if (!((TextBox)obj).Text.Equals(""))
                            sb.Append("|" + ((TextBox)obj).Name + "=" + ((TextBox)obj).Text);
                        else
                            sb.Append("|" + ((TextBox)obj).Name + "=" + 0);
                    }
                }

                else if (obj is Slider)
                {
                    // Slider values are written with '.' in place of a culture decimal comma, so
                    // 0,5 is sent as 0.5.
                    StringBuilder strBl = new StringBuilder(((Slider)obj).Value.ToString());
                    //студия видна такие числа - но для отправки куда-либо через "." - заменяем их
                    strBl.Replace(",", ".");
                    sb.Append("|" + ((Slider)obj).Name + "=" + strBl);
                    flagForSlider = true;
                }
            }

            // Without a license there are no time fields, so the full range 0 to the sample count
            // is always appended.
            if (!licensed)
            {
                //добавление границ по умолчанию - если нет лицензии
                sb.Append("|" + "TimeFrom" + "=" + 0);
                sb.Append("|" + "TimeTo" + "=" + audioData.Length / 4);
            }

            //размер, частота и функционирует
            sb.Append("|" + "Size" + "=" + audioData.Length);
            // Size is in bytes, not samples, while Hz is the tenth-of-rate value from frequency.
            sb.Append("|" + "Hz" + "=" + frequency);

            return sb.ToString();
        }

        //удаление операции
        private void DeleteQueue(object sender, RoutedEventArgs e)
        {
            // With nothing selected, SelectedIndex is -1 and RemoveAt throws, which shows the
            // prompt. Removing from processQueue first leaves SelectedIndex unchanged for the
            // second removal.
            try
            {
                processQueue.RemoveAt(LVQueue.SelectedIndex);
                LVQueue.Items.RemoveAt(LVQueue.SelectedIndex);
            }
            catch (ArgumentOutOfRangeException)
            {
                MessageBox.Show("Выберите удаляемую строку");
            }
        }

        //отмена операции
        private void ReturnPrevious(object sender, RoutedEventArgs e)
        {
            // Pops the most recent snapshot, so repeated clicks step back through the history,
            // then replots and rewrites "_Temp.wav".
            if (returnBuffer.Count > 0)
            {
                //вытаскиваем из стека аудио до отмененных операций
                audioData = returnBuffer.Pop();

                float[] data = new float[audioData.Length / 4];
                for (int i = 0; i < audioData.Length / 4; i++)
                {
                    data[i] = BitConverter.ToSingle(audioData, i * 4);
                }

                //перерисовка
                drawAudioData(data, data.Length / 16, 0);

                //перезапись
                saveTempData();
            }
            //если стек пуст
            else
            {
                MessageBox.Show("Невозможно отменить операцию - отсутствие операций");
            }
        }

        //формирование байтов для дальнейших действий
        private byte[] getAudioData(string loc)
        {
            //массив
            MemoryStream memoryStream = new MemoryStream();
            // WaveChannel32 gives 32-bit float samples, which is why the rest of the window reads
            // 4 bytes per sample. Its format is stored in wf.
            WaveChannel32 wave = new WaveChannel32(new WaveFileReader(loc));

            //спец.файл для записи (с которым дальше будет проводится основная работа по воспроизведению кроме сохранения)
            wf = wave.WaveFormat;
            // Starts a new "_Temp.wav" each time a file is opened.
            WaveFileWriter writer = new WaveFileWriter("_Temp.wav", wave.WaveFormat);
            // 16384 bytes is the block size, so audioData's length is always a multiple of it.
            byte[] data = new byte[16384];
            float[] data2 = new float[4096];
            int read = 0;

            //хедар некорректен - сместиться на 500 байт
            wave.Read(data, 0, 500);

            //разделяем частоту
            frequency = (wave.WaveFormat.SampleRate / 10);
            // The first 500 bytes read are discarded before this loop and never reach audioData or
            // "_Temp.wav".
            while (wave.Position < wave.Length)
            {
                read = wave.Read(data, 0, data.Length);
                for (int i = 0; i < read / sizeof(Single); i++)
                {
                    data2[i] = BitConverter.ToSingle(data, i * sizeof(Single));
                }

                // Each full block is written to both the temp file and the memory stream.
                writer.Write(data, 0, data.Length);
                memoryStream.Write(data, 0, data.Length);
            }
            //сброс и выгрузка из памяти
            writer.Dispose();
            writer.Close();
            wave.Dispose();
            // Next, lengthSeconds is computed as bytes × 8 / (channels × bits × rate) with integer
            // division. For example, 3,528,000 bytes at 2 channels, 32 bits and 44100 Hz gives
            // 28,224,000 / 2,822,400 = 10.
            wave.Close();

            //длительность аудио в секундах
            lengthSeconds = (memoryStream.ToArray().Length * 8) / (wave.WaveFormat.Channels * wave.WaveFormat.BitsPerSample * wave.WaveFormat.SampleRate);

            //запись
            return memoryStream.ToArray();
        }

        //перезапись аудиофайла
        private void saveTempData()
        {
            // Overwrites "_Temp.wav" with the current samples in format wf, so playback and saving
            // see each change.
            WaveFileWriter writer = new WaveFileWriter("_Temp.wav", wf);
            writer.Write(audioData, 0, audioData.Length);
            //сброс и выгрузка из памяти
            writer.Dispose();
            writer.Close();
        }

        //отрисовка графика аудио
        public void drawAudioData(float[] data, long length, long offset)
        {
            //присваивание готовой модели
            PlotModel plotModel = CFAudio.Model;

            //сброс серии
            CFAudio.Model.Series.Clear();
            LineSeries maSeries;

            //наличие готового графика isPresent(). В данном случае - присутствует для обновления данных
            if (plotModel.Series.Count > 0) maSeries = (LineSeries)plotModel.Series[0];
            else maSeries = new LineSeries();

            //графы
            for (int i = 0; i < length; i++)
            {
                // X places point i at (offset + i) × lengthSeconds × 1000 / length ms, in integer
                // arithmetic; with 10 s and 1000 points, i = 500 lands at 5000 ms. Y is the sample
                // × 255.
                maSeries.Points.Add(new DataPoint((offset + i) * lengthSeconds * 1000 / length, data[i] * 255));
            }

            //вывод
            if (plotModel.Series.Count <= 0)
                plotModel.Series.Add(maSeries);

            CFAudio.Model = plotModel;
            // Redraws the plot so the new points appear.
            plotModel.InvalidatePlot(true);
        }

        private void Window_Initialized(object sender, EventArgs e)
        {

        }

        //путь к существующему плагину
        private string getPluginPath(string pluginName)
        {
            // Returns an empty string when no plugin has that name; the DLL name is then built
            // from that empty path.
            string pth = "";
            foreach (KeyValuePair<Plugin, string> plg in PluginsManager.GetPlugins())
            {
                if (pluginName.Equals(plg.Key.Name))
                {
                    pth = plg.Key.Path;
                    break;
                }
            }
            return pth;
        }
    }
}
