/*
 * Runs the BingPaper window and its command-line mode: it fetches a Bing image for a chosen
 * country and day, saves it under a path and name that may contain tokens, and can set it as the
 * desktop wallpaper. When command-line arguments are present, the constructor processes them and
 * skips the interactive setup, and shuts the application down once help or an image has been
 * handled. Without arguments it fills the controls, and WindowLoaded then loads the config section
 * and may start the auto-refresh timer. Path, name, wallpaper and refresh settings pass between
 * the config section, private fields and controls, and are written back to the exe config on close
 * when they differ. The country combo box, day slider and timer each refresh the tokens, the
 * result label and the image.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using norvetor.BingPaper.Configuration;
using norvetor.BingPaper.Utils;
using norvetor.Shared.Text;
using norvetor.Shared.Win32;
using norvetor.Shared.Text.ReplacementTokens;
using log4net;
using MediaBrush = System.Windows.Media.Brush;
using MediaBrushes = System.Windows.Media.Brushes;
using IoPath = System.IO.Path;
using Wallpaper = norvetor.Shared.Win32.Wallpaper;

namespace norvetor.BingPaper
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        #region Private Member Variables
        /// <summary>
        /// The window title when no country code is shown; SetTitle falls back to it.
        /// </summary>
        private const string AppTitle = "BingPaper";
        /// <summary>
        /// Format for the title once a country is picked, so a code "xx" gives "BingPaper - [xx]".
        /// </summary>
        private const string AppTitleWithCountryCode = "BingPaper - [{0}]";
        private const string DefaultBaseUrl = "http://www.bing.com";
        /// <summary>
        /// Fallback for LengthLimit, the most characters the combined path and file name may reach.
        /// </summary>
        private const int DefaultLengthLimit = 255;

        /// <summary>
        /// Reads the "lengthLimit" app setting on each access and parses it as a short. For
        /// example, "300" gives 300, while "abc" or "40000" fail short.TryParse and give 255. Uses
        /// the static _log, so it can only be read after the constructor has assigned the logger.
        /// </summary>
        static int LengthLimit
        {
            get
            {
                // The setting is read on every access. A missing, empty or unreadable value keeps
                // 255.
                var lengthLimitString = ConfigurationManager.AppSettings["lengthLimit"];
                // Logged before the emptiness check, so a missing setting is also logged here.
                _log.DebugFormat("lengthLimit present in the config file, using it's value which is: [{0}]", lengthLimitString);
                short lengthLimit = DefaultLengthLimit;
                if (!string.IsNullOrEmpty(lengthLimitString))
                {
                    if (!short.TryParse(lengthLimitString, out lengthLimit)) lengthLimit = DefaultLengthLimit;
                }
                _log.DebugFormat("Final LengthLimit value: [{0}]", lengthLimit);
                return lengthLimit;
            }
        }

        /// <summary>
        /// Wallpaper is set by default in command-line mode unless /setwallpaper or the config says
        /// otherwise.
        /// </summary>
        private bool _setWallPaper = true;
        /// <summary>
        /// Default style used by the command-line path when neither the config nor /wallpaperstyle
        /// changes it.
        /// </summary>
        private WallpaperStyle _wallPaperStyle = WallpaperStyle.Fill;
        /// <summary>
        /// Holds the file name text box value; GetImageAndSetWallpaper only tests it for emptiness.
        /// </summary>
        private string _imageName;
        /// <summary>
        /// In command-line mode this is the configured or given name pattern; after a GUI download
        /// it holds the full path of the saved image instead.
        /// </summary>
        private string _fileName;
        /// <summary>
        /// Target folder pattern, taken from the config or the /filepath argument.
        /// </summary>
        private string _filePath;
        /// <summary>
        /// The text box a double-clicked token is appended to, set when the path or name box loses
        /// focus.
        /// </summary>
        private TextBox _selectedTextBox;
        /// <summary>
        /// Original background of the name box, stored on load so ToggleTextFields can restore it
        /// after marking it red.
        /// </summary>
        private MediaBrush _fileNameBrush;
        private MediaBrush _filePathBrush;
        /// <summary>
        /// Interval for auto refresh, from the config and later from the interval combo box;
        /// SaveSettings compares and stores it.
        /// </summary>
        private TimeSpan _refreshInterval;
        /// <summary>
        /// Drives auto refresh; its Tick handler is attached in WindowLoaded.
        /// </summary>
        private readonly DispatcherTimer _dispatcherTimer = new DispatcherTimer();
        /// <summary>
        /// Static, assigned in the constructor; static members that log need an instance to have
        /// been created first.
        /// </summary>
        private static ILog _log;

        /// <summary>
        /// Cached config section; null until LoadSettings runs.
        /// </summary>
        private BingPaperConfigSection _bingPaperConfig;

        /// <summary>
        /// The first access runs LoadSettings, which also writes the config values into the text
        /// boxes and check boxes and throws if the section is missing.
        /// </summary>
        private BingPaperConfigSection BingPaperConfig
        {
            get
            {
                // Auto load these settings if they've not already been loaded.
                if (_bingPaperConfig == null)
                {
                    LoadSettings();
                }
                return _bingPaperConfig;
            }
        }

        /// <summary>
        /// Keys looked up in App.CommandLineArgs; the code treats a null or empty value as an
        /// absent argument.
        /// </summary>
        const string SetWallPaperArg = "setwallpaper";
        const string FilePathArg = "filepath";
        const string FileNameArg = "filename";
        const string WallPaperStyleArg = "wallpaperstyle";
        const string HelpArg = "help";
        const string HelpArgAlt = "?";
        const string UseConfigArg = "useConfig";
        const string TokenHelpArg = "tokenList";
        const string DayIndexArg = "dayIndex";
        const string CountryCodeArg = "countryCode";
        /// <summary>
        /// Printed as the first line of the GenerateHelp text.
        /// </summary>
        const string WelcomeTitle = "BingPaper v1.0 written by: Sam Carter";
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public MainWindow()
        {
            // Controls must exist before the populate calls below fill them.
            InitializeComponent();

            // Logging is configured before any call that uses _log, including LengthLimit and
            // LoadSettings.
            log4net.Config.XmlConfigurator.Configure();
            _log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

            // Tokens and countries are filled in both modes, since command-line processing and the
            // GUI both rely on them.
            PopulateTokens();
            PopulateCountryCodes();

            // Any argument at all selects command-line mode; the window is then never shown
            // interactively.
            if (App.CommandLineArgs != null && App.CommandLineArgs.Count > 0)
            {
                // True when help was shown or an image was fetched, so the application exits;
                // otherwise the window is only hidden.
                if (ProcessCommandLineArgs())
                {
                    Application.Current.Shutdown();
                }

                Hide();
            }
            else
            {
                // Intervals are added before WindowLoaded calls LoadSettings, so the configured
                // interval can be matched against the list.
                PopulateRefreshIntervals();
                lengthLabel.Content = Convert.ToString(LengthLimit);
                // Shows the image for the slider's starting day as the window opens.
                SetCurrentBingImage(Convert.ToInt16(daySlider.Value));
            }

            // No code is passed, so the title is the plain app title until a country is selected.
            SetTitle();
        }
        #endregion

        /// <summary>
        /// Builds the refresh choices as every hour from 24 down to 0 crossed with every minute
        /// from 59 down to 0, giving 25 × 60 = 1500 pairs. Pairs under five minutes (0:00 to 0:04)
        /// are dropped, leaving 1495 TimeSpans in descending order from 24:59 (one day and 59
        /// minutes) to 0:05.
        /// </summary>
        private void PopulateRefreshIntervals()
        {
            var hours = new List<int>();
            var minuteList = new List<int>();

            for (int i = 24; i >= 0; i--)
                hours.Add(i);

            for (int i = 59; i >= 0; i--)
                minuteList.Add(i);

            var refreshTimeSpans = hours.SelectMany(curHour => minuteList, (curHour, curMinute) => new { curHour, curMinute })
                .Where(e => !(e.curHour == 0 && e.curMinute < 5))
                .Select(e => new TimeSpan(e.curHour, e.curMinute, 0)).ToList();

            foreach (var timeSpan in refreshTimeSpans)
            {
                refreshIntervalComboBox.Items.Add(timeSpan);
            }
        }

        /// <summary>
        /// Generates help message based on the command line arguments specified.
        /// </summary>
        /// <returns></returns>
        static string GenerateHelp()
        {
            var sb = new StringBuilder();
            sb.AppendLine(WelcomeTitle);
            sb.AppendLine();
            sb.AppendLine("Useage: ");
            sb.AppendFormat("/{0}:[true/false] - Set the wallpaper to the current Bing image.{1}", SetWallPaperArg, Environment.NewLine);
            sb.AppendFormat("/{0}:[save as name] - File name to save the image as.{1}", FileNameArg, Environment.NewLine);
            sb.AppendFormat("/{0}:[path to save file to] - Path to save the image to.{1}  Note: Tokens are valid for file and path values.{1}", FilePathArg, Environment.NewLine);
            sb.AppendFormat("/{0} Uses the configuration file settings. (Overrides ALL){1}", UseConfigArg, Environment.NewLine);
            sb.AppendFormat("/{0} Displays this help message.{1}", HelpArg, Environment.NewLine);
            sb.AppendFormat("/{0} Displays current list of valid tokens.{1}", TokenHelpArg, Environment.NewLine);
            sb.AppendFormat("/{0} [0-7] Is the current day to grab.{1}", DayIndexArg, Environment.NewLine);
            sb.AppendFormat("/{0} [two letter country code] Grabs the image from this country code.{1}", CountryCodeArg, Environment.NewLine);
            sb.AppendLine();
            sb.AppendLine("Examples of usage:");
            sb.AppendFormat("  BingPaper /{0}:\"C:\\Pictures\\Bing Pics\\2009\"", FileNameArg);
            sb.AppendLine();
            sb.AppendLine("    Downloads today's Bing image and saves it to the given path.");
            sb.AppendLine();
            sb.AppendFormat("  BingPaper /{0} (recommended)", UseConfigArg);
            sb.AppendLine();
            sb.AppendLine("    Download's today's Bing image using setting in the config file.");

            return sb.ToString();
        }

        /// <summary>
        /// Processes command line arguyments.
        /// </summary>
        bool ProcessCommandLineArgs()
        {
            bool processed;
            var isHelpRequested = IsHelpRequested();

            if (!isHelpRequested)
            {
                var useConfig = App.CommandLineArgs[UseConfigArg];
                // Stays true when the argument is absent, so configuration mode is the default.
                var useConfigBool = true;

                // Auto generate token help.
                GenerateTokenHelp();

                if (!string.IsNullOrEmpty(useConfig))
                {
                    // Only an explicit false switches to the individual command-line arguments.
                    useConfigBool = Convert.ToBoolean(useConfig);
                }

                if (useConfigBool)
                {
                    // Uses the configuration file instead of any other command line arguments.
                    _filePath = BingPaperConfig.Settings.Archive.FilePath;
                    _fileName = BingPaperConfig.Settings.Archive.FileName;
                    _setWallPaper = BingPaperConfig.Settings.WallPaper.SetWallPaper;
                    // The config's style string must match a WallpaperStyle name exactly, since
                    // this parse is case-sensitive.
                    _wallPaperStyle = GetWallPaperStyleFromString(BingPaperConfig.Settings.WallPaper.WallPaperStyle);
                }
                else
                {
                    // Uses the command line arguments.
                    _filePath = App.CommandLineArgs[FilePathArg];
                    _fileName = App.CommandLineArgs[FileNameArg];

                    var setWallPaper = App.CommandLineArgs[SetWallPaperArg];
                    // Without the argument, _setWallPaper keeps its default of true.
                    if (!string.IsNullOrEmpty(setWallPaper))
                    {
                        _setWallPaper = Convert.ToBoolean(setWallPaper);
                    }

                    var wallPaperStyle = App.CommandLineArgs[WallPaperStyleArg];
                    if (!string.IsNullOrEmpty(wallPaperStyle))
                    {
                        _wallPaperStyle = GetWallPaperStyleFromString(wallPaperStyle);
                    }
                }

                // If the path and the filename are empty, don't do any more processing.
                processed = !string.IsNullOrEmpty(_filePath) && !string.IsNullOrEmpty(_fileName);

                if (processed)
                {
                    // Country code, day, path and name are set here and passed to GetBingImage
                    // together.
                    var bingImageParams =  new BingImageParams();
                    var countryCode = App.CommandLineArgs[CountryCodeArg];
                    // A value longer than two characters is matched exactly against the
                    // CountryCodes keys. If no key matches, CurrentCountryCode keeps its previous
                    // value. Any other value is assigned as is, and an empty or missing one keeps
                    // the country already set, such as the config file's default.
                    if (!string.IsNullOrEmpty(countryCode) && countryCode.Length > 2)
                    {
                        // If it's a nicename that was given, find the country code.
                        foreach (var kvp in BingUtils.CountryCodes)
                        {
                            if (!kvp.Key.Equals(countryCode)) continue;
                            BingUtils.CurrentCountryCode = kvp.Value;
                            break;
                        }
                    }
                    else if (!string.IsNullOrEmpty(countryCode))
                    {
                        // Otherwise use the value.
                        BingUtils.CurrentCountryCode = countryCode;
                    }

                    // Whatever the branches above left, this takes the current code, which may
                    // come from the config's DefaultCountry.
                    bingImageParams.CountryCode = BingUtils.CurrentCountryCode;

                    var dayIndex = App.CommandLineArgs[DayIndexArg];
                    // Missing gives today (0); a non-numeric value makes Convert.ToInt16 throw.
                    bingImageParams.DayIndex = string.IsNullOrEmpty(dayIndex) ? 0 : Convert.ToInt16(dayIndex);

                    bingImageParams.Path = _filePath;
                    bingImageParams.File = _fileName;

                    // Tokens are reloaded just before the download, so values in the path and name
                    // are current.
                    BingUtils.LoadTokens();

                    // Grab the image.
                    var bingImage = BingUtils.GetBingImage(bingImageParams);

                    // Set the wallpaper to the image that was grabbed if the option to set it is true.
                    var bingFilePath = bingImage.ImageFileName;
                    // The image is saved either way; only the wallpaper step depends on the flag.
                    if (_setWallPaper)
                    {
                        Wallpaper.Set(bingFilePath, _wallPaperStyle);
                    }
                }
            }
            else
            {
                // Help takes precedence: no settings are read and nothing is downloaded.
                MessageBox.Show(GenerateHelp());
                processed = true;
            }

            return processed;
        }

        /// <summary>
        /// Automatically generates the command line token help.
        /// </summary>
        static void GenerateTokenHelp()
        {
            if (string.IsNullOrEmpty(App.CommandLineArgs[TokenHelpArg])) return;
            var sb = new StringBuilder();
            sb.AppendLine("Current valid tokens:");

            foreach (var replacementToken in TokenManager.Tokens)
            {
                sb.AppendFormat(
                    string.Format("{0}={1}{2}",
                                  replacementToken.Key,
                                  replacementToken.Value.ReplaceValue,
                                  Environment.NewLine));
            }

            MessageBox.Show(sb.ToString());
        }

        /// <summary>
        /// /help is checked first; /? is read only when /help is absent or false. Each value goes
        /// through Convert.ToBoolean, so "/help:true" requests help and a non-boolean value throws.
        /// </summary>
        static bool IsHelpRequested()
        {
            var help = App.CommandLineArgs[HelpArg];
            var helpAlt = App.CommandLineArgs[HelpArgAlt];
            var isHelpRequested = false;

            if (!string.IsNullOrEmpty(help))
            {
                isHelpRequested = Convert.ToBoolean(help);
            }

            if ((!isHelpRequested) && (!string.IsNullOrEmpty(helpAlt)))
            {
                isHelpRequested = Convert.ToBoolean(helpAlt);
            }
            return isHelpRequested;
        }

        /// <summary>
        /// Enum.Parse here is case-sensitive and throws ArgumentException for a name that is not a
        /// WallpaperStyle member.
        /// </summary>
        static WallpaperStyle GetWallPaperStyleFromString(string wallPaperStyle)
        {
            return (WallpaperStyle)Enum.Parse(typeof(WallpaperStyle), wallPaperStyle);
        }

        /// <summary>
        /// Loads settings from the .config file.
        /// </summary>
        void LoadSettings()
        {
            if (_log.IsInfoEnabled) _log.Info("Loading settings...");
            _bingPaperConfig = ConfigurationManager.GetSection(BingPaperConfigSection.SectionName) as BingPaperConfigSection;

            if (_bingPaperConfig != null)
            {
                if (_log.IsDebugEnabled) _log.Debug("_bingPaperConfig correctly hydrated based on the applications configuration file... Using values from the config file.");

                _fileName = _bingPaperConfig.Settings.Archive.FileName;
                fileNameTextBox.Text = _bingPaperConfig.Settings.Archive.FileName;
                _filePath = _bingPaperConfig.Settings.Archive.FilePath;
                filePathTextBox.Text = _bingPaperConfig.Settings.Archive.FilePath;
                setAsWallPaperCheckBox.IsChecked = _bingPaperConfig.Settings.WallPaper.SetWallPaper;
                wallpaperStyle.Text = _bingPaperConfig.Settings.WallPaper.WallPaperStyle;
                autoRefreshCheckBox.IsChecked = _bingPaperConfig.Settings.AutoRefresh.Enabled;
                _refreshInterval = _bingPaperConfig.Settings.AutoRefresh.RefreshInterval;
                // Selecting an item raises the interval combo box's SelectionChanged, which also
                // copies the value to the timer.
                refreshIntervalComboBox.SelectedItem = _bingPaperConfig.Settings.AutoRefresh.RefreshInterval;

                // An interval outside the generated list, such as 0:02 or one with seconds, is
                // appended and selected so it still shows.
                if (!refreshIntervalComboBox.Items.Contains(_bingPaperConfig.Settings.AutoRefresh.RefreshInterval))
                {
                    refreshIntervalComboBox.Items.Add(_refreshInterval);
                    refreshIntervalComboBox.SelectedItem = _refreshInterval;
                }

                // A blank DefaultCountry keeps whatever country code BingUtils already holds.
                if (!string.IsNullOrWhiteSpace(_bingPaperConfig.Settings.DefaultCountry))
                {
                    // Set the code based on the configuration value.
                    BingUtils.CurrentCountryCode = _bingPaperConfig.Settings.DefaultCountry;
                }
            }
            else
            {
                if (_log.IsErrorEnabled) _log.ErrorFormat("Unable to load the configuration settings.  The configuration file may be missing the section: [{0}].", BingPaperConfigSection.SectionName);
                throw new Exception(string.Format("The configuration file is missing the section: {0}.", BingPaperConfigSection.SectionName));
            }
        }

        /// <summary>
        /// Asks the user before saving, and only when IsSaveNeeded finds a difference.
        /// </summary>
        void SaveSettings()
        {
            if (IsSaveNeeded())
            {
                var dialogResult = MessageBox.Show("Save settings?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question);

                if (dialogResult == MessageBoxResult.Yes)
                {
                    // A separate Configuration is opened because writes must go through an object
                    // that Save can write back to the exe config.
                    var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    var settings = config.GetSection(BingPaperConfigSection.SectionName) as BingPaperConfigSection;
                    if (settings != null)
                    {
                        settings.Settings.Archive.FileName = fileNameTextBox.Text;
                        settings.Settings.Archive.FilePath = filePathTextBox.Text;
                        settings.Settings.WallPaper.WallPaperStyle = wallpaperStyle.Text;

                        if (setAsWallPaperCheckBox.IsChecked != null)
                        {
                            settings.Settings.WallPaper.SetWallPaper = setAsWallPaperCheckBox.IsChecked.Value;
                        }

                        settings.Settings.AutoRefresh.RefreshInterval = _refreshInterval;
                        if (autoRefreshCheckBox.IsChecked != null)
                        {
                            settings.Settings.AutoRefresh.Enabled = autoRefreshCheckBox.IsChecked.Value;
                        }

                        // The combo box shows country names; the stored value is the code they map
                        // to in CountryCodes, so the text has to be one of its keys.
                        settings.Settings.DefaultCountry = BingUtils.CountryCodes[countryCodesComboBox.Text];

                        // The check reads the cached section while the default goes into the
                        // section being saved.
                        if (string.IsNullOrEmpty(BingPaperConfig.Settings.BaseURL))
                        {
                            settings.Settings.BaseURL = DefaultBaseUrl;
                        }
                    }

                    // Modified writes only the properties that changed.
                    config.Save(ConfigurationSaveMode.Modified);
                }
            }
        }

        /// <summary>
        /// Shows the image for the current country and given day index straight from its URL,
        /// without saving it.
        /// </summary>
        void SetCurrentBingImage(int dayIndex)
        {
            // GetTempFileName creates an empty file on disk, which is removed at the end.
            var tempFile = IoPath.GetTempFileName();
            var currentImage = BingUtils.GetBingImage(BingUtils.CurrentCountryCode, dayIndex);

            if (!string.IsNullOrEmpty(tempFile))
            {
                bingImage.Source = new BitmapImage(currentImage.ImageURL);
            }
            File.Delete(tempFile);
        }

        /// <summary>
        /// Populates the token listbox.
        /// </summary>
        void PopulateTokens()
        {
            // Reloading first means values such as dates reflect the moment of the call.
            BingUtils.LoadTokens();

            // Clear the listbox
            tokenListBox.Items.Clear();

            foreach (var token in TokenManager.Tokens)
            {
                tokenListBox.Items.Add(string.Format("{0}={1}", token.Key, token.Value.ReplaceValue));
            }
        }

        /// <summary>
        /// Fills the combo box with the CountryCodes keys (names); selection handlers map a name
        /// back to its code.
        /// </summary>
        private void PopulateCountryCodes()
        {
            countryCodesComboBox.Items.Clear();

            foreach (var country in BingUtils.CountryCodes)
            {
                countryCodesComboBox.Items.Add(country.Key);
            }
        }

        /// <summary>
        /// The Go button runs the same download path as an auto-refresh tick.
        /// </summary>
        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            GetImageAndSetWallpaper();
        }

        /// <summary>
        /// Determines if a setting needs to be saved.
        /// </summary>
        /// <returns>True, if a setting is saved, otherwise false.</returns>
        bool IsSaveNeeded()
        {
            // Normalizing the path text box first means a missing trailing delimiter alone is not
            // seen as a change; the box is updated in place.
            filePathTextBox.Text = StringUtils.AppendPathDelimeter(filePathTextBox.Text);
            bool save = (BingPaperConfig.Settings.Archive.FilePath != filePathTextBox.Text);

            if (!save)
            {
                save = (BingPaperConfig.Settings.Archive.FileName != fileNameTextBox.Text);
            }

            if (!save)
            {
                save = (BingPaperConfig.Settings.WallPaper.SetWallPaper != setAsWallPaperCheckBox.IsChecked ||
                       (setAsWallPaperCheckBox.IsChecked == null));
            }

            if (!save)
            {
                save = BingPaperConfig.Settings.AutoRefresh.RefreshInterval != _refreshInterval;
            }

            if (!save)
            {
                if (autoRefreshCheckBox.IsChecked != null)
                {
                    save = BingPaperConfig.Settings.AutoRefresh.Enabled != autoRefreshCheckBox.IsChecked.Value;
                }
            }

            if (!save && !string.IsNullOrWhiteSpace(countryCodesComboBox.Text))
            {
                save = BingPaperConfig.Settings.DefaultCountry != BingUtils.CountryCodes[countryCodesComboBox.Text];
            }
            return save;
        }

        /// <summary>
        /// Downloads the image for the slider's day and the current country to the archive path,
        /// shows it, and sets it as wallpaper when that box is checked. Nothing happens at all when
        /// the config's ArchiveImage is false. Afterwards _fileName holds the saved image's full
        /// path.
        /// </summary>
        void GetImageAndSetWallpaper()
        {
            // _imageName is only tested for emptiness. When the text box is empty, no name is
            // passed and BingImageParams keeps its own File value.
            _imageName = fileNameTextBox.Text;
            _fileName = string.Empty;

            // Ensures a trailing backslash before the path is handed on.
            if (!filePathTextBox.Text.EndsWith("\\"))
                filePathTextBox.Text += @"\";

            if (BingPaperConfig.Settings.Archive.ArchiveImage)
            {
                var bingImageParams = new BingImageParams
                                          {
                                              DayIndex = Convert.ToInt16(daySlider.Value),
                                              CountryCode = BingUtils.CurrentCountryCode,
                                          };

                // An empty path box leaves Path at the BingImageParams default.
                if (!string.IsNullOrEmpty(filePathTextBox.Text))
                {
                    bingImageParams.Path = filePathTextBox.Text;
                }

                if (!string.IsNullOrEmpty(_imageName))
                {
                    bingImageParams.File = fileNameTextBox.Text;
                }

                var downloadedImage = BingUtils.GetBingImage(bingImageParams);

                _fileName = downloadedImage.ImageFileName;

                var tempDir = IoPath.GetTempPath();
                // GetTempFileName returns a full path, so Combine below yields that same path and
                // copyPath names the file just created.
                var tempFile = IoPath.GetTempFileName();

                var copyPath = IoPath.Combine(tempDir, tempFile);

                // The temp file already exists with zero bytes; deleting it first lets File.Copy,
                // which does not overwrite, succeed.
                if (File.Exists(copyPath))
                {
                    File.Delete(copyPath);
                }

                if (!string.IsNullOrEmpty(_fileName))
                {
                    File.Copy(_fileName, tempFile);
                }

                if (!string.IsNullOrEmpty(copyPath))
                {
                    // The preview is loaded from the temp copy rather than from the archived file.
                    bingImage.Source = new BitmapImage(new Uri(copyPath));

                    if (setAsWallPaperCheckBox.IsChecked != null)
                    {
                        if (setAsWallPaperCheckBox.IsChecked.Value)
                        {
                            // Parsed with ignoreCase true, so "fill" and "Fill" both work here,
                            // unlike GetWallPaperStyleFromString.
                            var wallPaper = (WallpaperStyle)Enum.Parse(typeof(WallpaperStyle), wallpaperStyle.Text, true);
                            if (_fileName != null)
                            {
                                Wallpaper.Set(new Uri(_fileName), wallPaper);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expands tokens in both boxes and joins them with Path.Combine; if the expanded name is
        /// rooted, Combine returns just that name.
        /// </summary>
        string GetPath()
        {
            var parsedPath = BingUtils.ParseTokens(filePathTextBox.Text);
            var parsedFile = BingUtils.ParseTokens(fileNameTextBox.Text);

            return IoPath.Combine(parsedPath, parsedFile);
        }

        private void FileNameTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            // The expanded full path drives both the length check and the label below.
            var path = GetPath();

            ToggleTextFields(path);
            SetResultLabel();
        }

        void ToggleTextFields(string path)
        {
            // Remaining characters; for a limit of 255, a 255-character path gives 0 and is
            // already rejected.
            var diff = LengthLimit - path.Length;

            if (diff <= 0)
            {
                filePathTextBox.Background = MediaBrushes.DarkRed;
                fileNameTextBox.Background = MediaBrushes.DarkRed;
                goButton.IsEnabled = false;
                // The timer is disabled while the path is too long, so auto refresh cannot save to
                // it.
                _dispatcherTimer.IsEnabled = false;
            }
            else
            {
                goButton.IsEnabled = true;
                filePathTextBox.Background = _filePathBrush;
                fileNameTextBox.Background = _fileNameBrush;
                // Re-enabled even when auto refresh is off; the tick handler then stops it again.
                _dispatcherTimer.IsEnabled = true;
            }
        }

        /// <summary>
        /// Sets the resultant label to the full path and filename, setting the length label in the process.
        /// </summary>
        void SetResultLabel()
        {
            // The length label shows characters left, which goes negative once the path is too
            // long.
            var path = GetPath();

            resultantPathLabel.Content = path;
            lengthLabel.Content = LengthLimit - path.Length;
        }

        /// <summary>
        /// Appends the double-clicked token's key, the text before the first '=', to the path or
        /// name box that last lost focus.
        /// </summary>
        private void TokenListBoxMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var tokenListBox = sender as ListBox;

            if (tokenListBox != null && tokenListBox.SelectedItem != null)
            {
                // PopulateTokens formats items as "key=value", so a key cannot itself contain '='.
                var index = tokenListBox.SelectedItem.ToString().IndexOf('=');
                var token = tokenListBox.SelectedItem.ToString().Substring(0, index);

                // Null until the path or name box has lost focus once.
                if (_selectedTextBox != null)
                {
                    _selectedTextBox.Text += token;
                    _selectedTextBox.Focus();
                    _selectedTextBox.CaretIndex = _selectedTextBox.Text.Length + 1;
                }
            }
        }

        private void FileNameTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            // Clicking the token list takes focus from the box being edited, so this records it as
            // the insertion target.
            _selectedTextBox = fileNameTextBox;
        }

        private void FilePathTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            _selectedTextBox = filePathTextBox;
        }

        /// <summary>
        /// Captures the original backgrounds before any red marking, so ToggleTextFields can
        /// restore them.
        /// </summary>
        private void FilePathTextBoxLoaded(object sender, RoutedEventArgs e)
        {
            _filePathBrush = filePathTextBox.Background;
            _fileNameBrush = fileNameTextBox.Background;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // This is done in the interface because it uses the interface's textbox.
            LoadSettings();
            // Attached once here; the timer is started below or from AutoRefreshCheckBoxClick.
            _dispatcherTimer.Tick += DispatcherTimerTick;

            if (autoRefreshCheckBox.IsChecked != null && autoRefreshCheckBox.IsChecked.Value)
            {
                // Uses the loaded interval; SetRefreshLabel then shows when the first tick is due.
                _dispatcherTimer.Interval = _refreshInterval;
                SetRefreshLabel();
                _dispatcherTimer.Start();
                refreshCountdownLabel.Visibility = Visibility.Visible;
            }

            // Selecting the saved country raises CountryCodesComboBoxSelectionChanged when it
            // changes the selection, which refreshes the image and title.
            countryCodesComboBox.SelectedValue = BingUtils.CurrentCountryCodeKey;

            if (autoRefreshCheckBox.IsChecked != null)
            {
                refreshIntervalComboBox.IsEnabled = autoRefreshCheckBox.IsChecked.Value;
            }
        }

        /// <summary>
        /// Shows now plus the interval in 12-hour "hh:mm:ss" with no AM/PM, so at 14:30:00 with
        /// 1:00:00 it reads "03:30:00".
        /// </summary>
        private void SetRefreshLabel()
        {
            var date = DateTime.Now.Add(_refreshInterval);
            refreshCountdownLabel.Content = string.Format("Next Refresh At: {0}", date.ToString("hh:mm:ss"));

            if (autoRefreshCheckBox.IsChecked != null)
            {
                refreshCountdownLabel.Visibility = autoRefreshCheckBox.IsChecked.Value ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// Each tick with auto refresh on reloads tokens, updates the path label, then downloads;
        /// ticks after it is unchecked stop the timer.
        /// </summary>
        private void DispatcherTimerTick(object sender, EventArgs e)
        {
            if (autoRefreshCheckBox.IsChecked != null && autoRefreshCheckBox.IsChecked.Value)
            {
                PopulateTokens();
                SetResultLabel();
                GetImageAndSetWallpaper();
            }
            else
            {
                _dispatcherTimer.Stop();
            }

            // Runs on both branches, so the label also updates, or is hidden, after a stop.
            SetRefreshLabel();
        }

        private void WindowClosing(object sender, CancelEventArgs e)
        {
            // Saving may ask the user a question while the window is closing; the close is never
            // cancelled.
            SaveSettings();
        }

        /// <summary>
        /// Enables the interval choice only while auto refresh is on and starts or stops the timer
        /// to match. An indeterminate box changes nothing.
        /// </summary>
        private void AutoRefreshCheckBoxClick(object sender, RoutedEventArgs e)
        {
            if (autoRefreshCheckBox.IsChecked != null)
            {
                refreshIntervalComboBox.IsEnabled = autoRefreshCheckBox.IsChecked.Value;

                if (!autoRefreshCheckBox.IsChecked.Value)
                {
                    _dispatcherTimer.Stop();
                    refreshCountdownLabel.Visibility = Visibility.Hidden;
                }
                else
                {
                    // Start uses the timer's current Interval, which the interval combo box keeps
                    // in step with _refreshInterval.
                    _dispatcherTimer.Start();
                    SetRefreshLabel();
                    refreshCountdownLabel.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Sets the automatic refresh dispatch time.
        /// </summary>
        private void RefreshIntervalComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The type test skips a cleared selection, where SelectedItem is null.
            if (refreshIntervalComboBox.SelectedItem is TimeSpan)
            {
                // The timer and _refreshInterval are updated together so SaveSettings stores what
                // is running.
                _dispatcherTimer.Interval = (TimeSpan)refreshIntervalComboBox.SelectedItem;
                _refreshInterval = _dispatcherTimer.Interval;
                SetRefreshLabel();
            }
        }

        private void CountryCodesComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // AddedItems is empty when the selection is only cleared, so nothing is refreshed
            // then.
            if (e.AddedItems.Count > 0)
            {
                var countryName = e.AddedItems[0].ToString();
                // Maps the displayed country name back to its code before tokens, label, image and
                // title are refreshed.
                BingUtils.CurrentCountryCode = BingUtils.CountryCodes[countryName];
                PopulateTokens();
                SetResultLabel();
                SetCurrentBingImage(Convert.ToInt16(daySlider.Value));
                SetTitle(BingUtils.CurrentCountryCode);
            }
        }

        /// <summary>
        /// With null or empty code the plain title is used; otherwise the code is shown in
        /// brackets.
        /// </summary>
        void SetTitle(string countryCode = null)
        {
            this.Title = !string.IsNullOrEmpty(countryCode)
                             ? string.Format(AppTitleWithCountryCode, countryCode)
                             : AppTitle;
        }

        /// <summary>
        /// Convert.ToInt16 rounds the slider's double to the nearest integer, with halves going to
        /// even, so 2.5 gives day 2 and 3.5 gives day 4.
        /// </summary>
        private void DaySliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SetCurrentBingImage(Convert.ToInt16(e.NewValue));
            PopulateTokens();
            SetResultLabel();
        }
    }
}
