/*
 * Backs a WPF pedal settings screen for a throttle, a brake and a clutch, keeping every bound
 * value in one PedalsModel and raising change notifications for the bindings. Setters for dead
 * zones, filter levels, brake force and the six curve points also copy curve points into chart
 * lists. While ReadDeviceConfigFlag is true, they rebuild the 52-byte configuration packet of that
 * pedal and pass it to SendBytes, which sends nothing while DeviceStatus is false. DataReceived
 * applies a report with ID 2 through the same setters and turns a report with ID 1 into percentage
 * readings. Button commands switch language, ask the device to read, save, calibrate or activate,
 * and restore defaults, most of them appending a timestamped line to Operation. The constructor
 * must let DataInit create the chart lists before any curve setter runs, and it calls Initial last
 * to start connecting.
 */
namespace AlveRio.ViewModel
{
    using LiveCharts;
    using LiveCharts.Wpf;
    using AlveRio.HID;
    using AlveRio.Model;
    using AlveRio.Ultilities;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    internal class PedalsVM : ViewModelBase
    {
        /// <summary>
        /// Single store for every bound value; each getter below reads from it, so writing a model
        /// field directly skips both the change notification and any packet to the device.
        /// </summary>
        public readonly PedalsModel pedalsModel;  //产生模块实例
        /// <summary>
        /// When false, the setters that normally push a pedal's config to the device only update
        /// the model. ReadConfigData clears it before asking the device for its settings. A report
        /// with ID 2 sets it again after applying them, so the incoming values are not sent back.
        /// It is also set again when the request cannot be sent or the device is lost.
        /// It is static, so every instance shares it.
        /// </summary>
        public static bool ReadDeviceConfigFlag = true;    //读设备参数标志

        /// <summary>
        /// Static and shared by every instance; it starts null, and any value other than "zh-CN"
        /// selects the English log messages.
        /// </summary>
        public static string CurrentLanguage;   //当前语言

        #region 属性绑定
        /// <summary>
        /// Running log text: each action appends a line made of an HH:mm:ss time, an arrow and a
        /// message ending in a newline, so the string only grows.
        /// </summary>
        public string Operation
        {
            get { return pedalsModel.Operation; }
            set { pedalsModel.Operation = value; OnPropertyChanged("Operation"); }
        }
        /// <summary>
        /// Connection state, set by StatusConnected; SendBytes checks it, so every outgoing packet
        /// is dropped while it is false.
        /// </summary>
        public bool DeviceStatus
        {
            get { return pedalsModel.DeviceStatus; }
            set { pedalsModel.DeviceStatus = value; OnPropertyChanged("DeviceStatus"); }
        }

        #region 离合属性
        /// <summary>
        /// Display-only reading filled from report ID 1; like the other Data and InitData
        /// properties it never sends anything to the device.
        /// </summary>
        public string ClutchData
        {
            get { return pedalsModel.ClutchData; }
            set
            {
                pedalsModel.ClutchData = value;
                OnPropertyChanged("ClutchData");
            }
        }
        public string ClutchInitData
        {
            get { return pedalsModel.ClutchInitData; }
            set
            {
                pedalsModel.ClutchInitData = value;
                OnPropertyChanged("ClutchInitData");
            }
        }
        /// <summary>
        /// Kept as text from the view; when the text is not a whole number the send is skipped
        /// rather than refused, so the model can hold a value the device never received.
        /// </summary>
        public string ClutchTopDZ
        {
            get { return pedalsModel.ClutchTopDZ; }
            set
            {
                pedalsModel.ClutchTopDZ = value;
                if (ReadDeviceConfigFlag) SendClutchConfig();
                OnPropertyChanged("ClutchTopDZ");
            }
        }
        public string ClutchButtomDZ
        {
            get { return pedalsModel.ClutchButtomDZ; }
            set
            {
                pedalsModel.ClutchButtomDZ = value;
                if (ReadDeviceConfigFlag) SendClutchConfig();
                OnPropertyChanged("ClutchButtomDZ");
            }
        }
        public string ClutchFilterLevels
        {
            get { return pedalsModel.ClutchFilterLevels; }
            set
            {
                pedalsModel.ClutchFilterLevels = value;
                if (ReadDeviceConfigFlag) SendClutchConfig();
                OnPropertyChanged("ClutchFilterLevels");
            }
        }
        /// <summary>
        /// Selecting 1 to 5 overwrites all six clutch curve points through their own setters, so
        /// with the flag true one selection sends six clutch packets, and only the last of them
        /// carries the whole new curve. Any other value, such as the 0 used by ReadConfigData and
        /// DefaultConfigData, matches no branch and only stores the selection.
        /// </summary>
        public int ClutchSelectPreset
        {
            get { return pedalsModel.ClutchSelectPreset; }
            set
            {
                pedalsModel.ClutchSelectPreset = value;
                // Every preset fixes the first point at 0 and the last at 100 and differs only in
                // the middle points; for example, preset 4 sets the second point to 40, while
                // preset 3 sets it to 5.
                if (value == 1)	//线性
                {
                    ClutchOutput0 = 0;
                    ClutchOutput20 = 20;
                    ClutchOutput40 = 40;
                    ClutchOutput60 = 60;
                    ClutchOutput80 = 80;
                    ClutchOutput100 = 100;
                }
                else if (value == 2)	//较线性
                {
                    ClutchOutput0 = 0;
                    ClutchOutput20 = 10;
                    ClutchOutput40 = 30;
                    ClutchOutput60 = 70;
                    ClutchOutput80 = 90;
                    ClutchOutput100 = 100;
                }
                else if (value == 3)	//S型快
                {
                    ClutchOutput0 = 0;
                    ClutchOutput20 = 5;
                    ClutchOutput40 = 15;
                    ClutchOutput60 = 30;
                    ClutchOutput80 = 60;
                    ClutchOutput100 = 100;
                }
                else if (value == 4)	//较S型慢
                {
                    ClutchOutput0 = 0;
                    ClutchOutput20 = 40;
                    ClutchOutput40 = 70;
                    ClutchOutput60 = 85;
                    ClutchOutput80 = 95;
                    ClutchOutput100 = 100;
                }
                else if (value == 5)	//S型慢
                {
                    ClutchOutput0 = 0;
                    ClutchOutput20 = 8;
                    ClutchOutput40 = 25;
                    ClutchOutput60 = 50;
                    ClutchOutput80 = 76;
                    ClutchOutput100 = 100;
                }
                OnPropertyChanged("ClutchSelectPreset");
            }
        }
        /// <summary>
        /// Each curve point setter writes the model, then its own slot of ClutchSeries, then sends.
        /// The list must already hold six values, which DataInit provides before the first point is
        /// set; otherwise the indexing fails.
        /// </summary>
        public int ClutchOutput0
        {
            get { return pedalsModel.ClutchOutput0; }
            set
            {
                pedalsModel.ClutchOutput0 = value;
                // Index 0 of the list is the first curve point. The chart and the model stay in
                // step only because every point change goes through these setters.
                this.ClutchSeries[0] = value;
                if (ReadDeviceConfigFlag) SendClutchConfig();
                OnPropertyChanged("ClutchOutput0");
            }
        }
        public int ClutchOutput20
        {
            get { return pedalsModel.ClutchOutput20; }
            set
            {
                pedalsModel.ClutchOutput20 = value;
                this.ClutchSeries[1] = value;
                if (ReadDeviceConfigFlag) SendClutchConfig();
                OnPropertyChanged("ClutchOutput20");
            }
        }
        public int ClutchOutput40
        {
            get { return pedalsModel.ClutchOutput40; }
            set
            {
                pedalsModel.ClutchOutput40 = value;
                this.ClutchSeries[2] = value;
                if (ReadDeviceConfigFlag) SendClutchConfig();
                OnPropertyChanged("ClutchOutput40");
            }
        }
        public int ClutchOutput60
        {
            get { return pedalsModel.ClutchOutput60; }
            set
            {
                pedalsModel.ClutchOutput60 = value;
                this.ClutchSeries[3] = value;
                if (ReadDeviceConfigFlag) SendClutchConfig();
                OnPropertyChanged("ClutchOutput60");
            }
        }
        public int ClutchOutput80
        {
            get { return pedalsModel.ClutchOutput80; }
            set
            {
                pedalsModel.ClutchOutput80 = value;
                this.ClutchSeries[4] = value;
                if (ReadDeviceConfigFlag) SendClutchConfig();
                OnPropertyChanged("ClutchOutput80");
            }
        }
        public int ClutchOutput100
        {
            get { return pedalsModel.ClutchOutput100; }
            set
            {
                pedalsModel.ClutchOutput100 = value;
                this.ClutchSeries[5] = value;
                if (ReadDeviceConfigFlag) SendClutchConfig();
                OnPropertyChanged("ClutchOutput100");
            }
        }
        /// <summary>
        /// Backing list for the clutch chart; in this class the whole list is replaced only in
        /// DataInit, while the curve setters change single items in place.
        /// </summary>
        private ChartValues<int> _ClutchSeries;
        public ChartValues<int> ClutchSeries
        {
            get { return _ClutchSeries; }
            set
            {
                this._ClutchSeries = value;
                this.OnPropertyChanged("ClutchSeries");
            }
        }
        /// <summary>
        /// Cleared by StartCalibrate and set again by SaveConfigData and the constructor, so after
        /// a calibration starts the button stays off until the settings are saved.
        /// </summary>
        public bool CalibrateButtonEnable
        {
            get { return pedalsModel.CalibrateButtonEnable; }
            set
            {
                pedalsModel.CalibrateButtonEnable = value;
                this.OnPropertyChanged("CalibrateButtonEnable");
            }
        }
        #endregion

        #region 刹车属性
        public string BrakeData
        {
            get { return pedalsModel.BrakeData; }
            set
            {
                pedalsModel.BrakeData = value;
                OnPropertyChanged("BrakeData");
            }
        }
        public string BrakeInitData
        {
            get { return pedalsModel.BrakeInitData; }
            set
            {
                pedalsModel.BrakeInitData = value;
                OnPropertyChanged("BrakeInitData");
            }
        }
        /// <summary>
        /// Brake force as text in whole units. SendBrakeConfig multiplies it by 300 into a 16-bit
        /// field and DataReceived divides by 300 on the way back, so 60 goes out as 18000 and comes
        /// back as 60.
        /// </summary>
        public string MaxForce
        {
            get { return pedalsModel.MaxForce; }
            set
            {
                pedalsModel.MaxForce = value;
                if (ReadDeviceConfigFlag) SendBrakeConfig();
                OnPropertyChanged("MaxForce");
            }
        }
        /// <summary>
        /// The brake has only a bottom dead zone, and its packet and its part of report ID 2 have
        /// no top dead zone slot. As a result, each later brake byte sits one place earlier than in
        /// the throttle and clutch layouts.
        /// </summary>
        public string BrakeButtomDZ
        {
            get { return pedalsModel.BrakeButtomDZ; }
            set
            {
                pedalsModel.BrakeButtomDZ = value;
                if (ReadDeviceConfigFlag) SendBrakeConfig();
                OnPropertyChanged("BrakeButtomDZ");
            }
        }
        public string BrakeFilterLevels
        {
            get { return pedalsModel.BrakeFilterLevels; }
            set
            {
                pedalsModel.BrakeFilterLevels = value;
                if (ReadDeviceConfigFlag) SendBrakeConfig();
                OnPropertyChanged("BrakeFilterLevels");
            }
        }
        /// <summary>
        /// Same preset table and same behaviour as ClutchSelectPreset, except that brake packets
        /// are sent.
        /// </summary>
        public int BrakeSelectPreset
        {
            get { return pedalsModel.BrakeSelectPreset; }
            set
            {
                pedalsModel.BrakeSelectPreset = value;
                if (value == 1)	//线性
                {
                    BrakeOutput0 = 0;
                    BrakeOutput20 = 20;
                    BrakeOutput40 = 40;
                    BrakeOutput60 = 60;
                    BrakeOutput80 = 80;
                    BrakeOutput100 = 100;
                }
                else if (value == 2)	//较线性
                {
                    BrakeOutput0 = 0;
                    BrakeOutput20 = 10;
                    BrakeOutput40 = 30;
                    BrakeOutput60 = 70;
                    BrakeOutput80 = 90;
                    BrakeOutput100 = 100;
                }
                else if (value == 3)	//S型快
                {
                    BrakeOutput0 = 0;
                    BrakeOutput20 = 5;
                    BrakeOutput40 = 15;
                    BrakeOutput60 = 30;
                    BrakeOutput80 = 60;
                    BrakeOutput100 = 100;
                }
                else if (value == 4)	//较S型慢
                {
                    BrakeOutput0 = 0;
                    BrakeOutput20 = 40;
                    BrakeOutput40 = 70;
                    BrakeOutput60 = 85;
                    BrakeOutput80 = 95;
                    BrakeOutput100 = 100;
                }
                else if (value == 5)	//S型慢
                {
                    BrakeOutput0 = 0;
                    BrakeOutput20 = 8;
                    BrakeOutput40 = 25;
                    BrakeOutput60 = 50;
                    BrakeOutput80 = 76;
                    BrakeOutput100 = 100;
                }
                OnPropertyChanged("BrakeSelectPreset");
            }
        }
        /// <summary>
        /// Like the clutch points, each brake point updates BrakeSeries at its index and, with the
        /// flag true, sends the brake packet, which also carries the current MaxForce.
        /// </summary>
        public int BrakeOutput0
        {
            get { return pedalsModel.BrakeOutput0; }
            set
            {
                pedalsModel.BrakeOutput0 = value;
                this.BrakeSeries[0] = value;
                if (ReadDeviceConfigFlag) SendBrakeConfig();
                OnPropertyChanged("BrakeOutput0");
            }
        }
        public int BrakeOutput20
        {
            get { return pedalsModel.BrakeOutput20; }
            set
            {
                pedalsModel.BrakeOutput20 = value;
                this.BrakeSeries[1] = value;
                if (ReadDeviceConfigFlag) SendBrakeConfig();
                OnPropertyChanged("BrakeOutput20");
            }
        }
        public int BrakeOutput40
        {
            get { return pedalsModel.BrakeOutput40; }
            set
            {
                pedalsModel.BrakeOutput40 = value;
                this.BrakeSeries[2] = value;
                if (ReadDeviceConfigFlag) SendBrakeConfig();
                OnPropertyChanged("BrakeOutput40");
            }
        }
        public int BrakeOutput60
        {
            get { return pedalsModel.BrakeOutput60; }
            set
            {
                pedalsModel.BrakeOutput60 = value;
                this.BrakeSeries[3] = value;
                if (ReadDeviceConfigFlag) SendBrakeConfig();
                OnPropertyChanged("BrakeOutput60");
            }
        }
        public int BrakeOutput80
        {
            get { return pedalsModel.BrakeOutput80; }
            set
            {
                pedalsModel.BrakeOutput80 = value;
                this.BrakeSeries[4] = value;
                if (ReadDeviceConfigFlag) SendBrakeConfig();
                OnPropertyChanged("BrakeOutput80");
            }
        }
        public int BrakeOutput100
        {
            get { return pedalsModel.BrakeOutput100; }
            set
            {
                pedalsModel.BrakeOutput100 = value;
                this.BrakeSeries[5] = value;
                if (ReadDeviceConfigFlag) SendBrakeConfig();
                OnPropertyChanged("BrakeOutput100");
            }
        }
        private ChartValues<int> _BrakeSeries;
        /// <summary>
        /// Chart list for the brake curve; only DataInit replaces it, and the brake point setters
        /// need it to hold six values.
        /// </summary>
        public ChartValues<int> BrakeSeries
        {
            get { return _BrakeSeries; }
            set
            {
                this._BrakeSeries = value;
                this.OnPropertyChanged("BrakeSeries");
            }
        }
        #endregion

        #region 油门属性
        public string ThrottleData
        {
            get { return pedalsModel.ThrottleData; }
            set
            {
                pedalsModel.ThrottleData = value;
                OnPropertyChanged("ThrottleData");
            }
        }
        public string ThrottleInitData
        {
            get { return pedalsModel.ThrottleInitData; }
            set
            {
                pedalsModel.ThrottleInitData = value;
                OnPropertyChanged("ThrottleInitData");
            }
        }
        /// <summary>
        /// Throttle dead zones and filter level follow the clutch pattern: each change rebuilds the
        /// throttle packet from all current throttle values, not only from the one changed.
        /// </summary>
        public string ThrottleTopDZ
        {
            get { return pedalsModel.ThrottleTopDZ; }
            set
            {
                pedalsModel.ThrottleTopDZ = value;
                if (ReadDeviceConfigFlag) SendThrottleConfig();
                OnPropertyChanged("ThrottleTopDZ");
            }
        }
        public string ThrottleButtomDZ
        {
            get { return pedalsModel.ThrottleButtomDZ; }
            set
            {
                pedalsModel.ThrottleButtomDZ = value;
                if (ReadDeviceConfigFlag) SendThrottleConfig();
                OnPropertyChanged("ThrottleButtomDZ");
            }
        }
        public string ThrottleFilterLevels
        {
            get { return pedalsModel.ThrottleFilterLevels; }
            set
            {
                pedalsModel.ThrottleFilterLevels = value;
                if (ReadDeviceConfigFlag) SendThrottleConfig();
                OnPropertyChanged("ThrottleFilterLevels");
            }
        }
        /// <summary>
        /// Same five curves as the other pedals; values outside 1 to 5 leave the throttle points
        /// untouched.
        /// </summary>
        public int ThrottleSelectPreset
        {
            get { return pedalsModel.ThrottleSelectPreset; }
            set
            {
                pedalsModel.ThrottleSelectPreset = value;
                if (value == 1)	//线性
                {
                    ThrottleOutput0 = 0;
                    ThrottleOutput20 = 20;
                    ThrottleOutput40 = 40;
                    ThrottleOutput60 = 60;
                    ThrottleOutput80 = 80;
                    ThrottleOutput100 = 100;
                }
                else if (value == 2)	//较线性
                {
                    ThrottleOutput0 = 0;
                    ThrottleOutput20 = 10;
                    ThrottleOutput40 = 30;
                    ThrottleOutput60 = 70;
                    ThrottleOutput80 = 90;
                    ThrottleOutput100 = 100;
                }
                else if (value == 3)	//S型快
                {
                    ThrottleOutput0 = 0;
                    ThrottleOutput20 = 5;
                    ThrottleOutput40 = 15;
                    ThrottleOutput60 = 30;
                    ThrottleOutput80 = 60;
                    ThrottleOutput100 = 100;
                }
                else if (value == 4)	//较S型慢
                {
                    ThrottleOutput0 = 0;
                    ThrottleOutput20 = 40;
                    ThrottleOutput40 = 70;
                    ThrottleOutput60 = 85;
                    ThrottleOutput80 = 95;
                    ThrottleOutput100 = 100;
                }
                else if (value == 5)	//S型慢
                {
                    ThrottleOutput0 = 0;
                    ThrottleOutput20 = 8;
                    ThrottleOutput40 = 25;
                    ThrottleOutput60 = 50;
                    ThrottleOutput80 = 76;
                    ThrottleOutput100 = 100;
                }
                OnPropertyChanged("ThrottleSelectPreset");
            }
        }
        /// <summary>
        /// Throttle points fill ThrottleSeries indexes 0 to 5 and send the throttle packet, in the
        /// same way as the clutch points.
        /// </summary>
        public int ThrottleOutput0
        {
            get { return pedalsModel.ThrottleOutput0; }
            set
            {
                pedalsModel.ThrottleOutput0 = value;
                this.ThrottleSeries[0] = value;
                if (ReadDeviceConfigFlag) SendThrottleConfig();
                OnPropertyChanged("ThrottleOutput0");
            }
        }
        public int ThrottleOutput20
        {
            get { return pedalsModel.ThrottleOutput20; }
            set
            {
                pedalsModel.ThrottleOutput20 = value;
                this.ThrottleSeries[1] = value;
                if (ReadDeviceConfigFlag) SendThrottleConfig();
                OnPropertyChanged("ThrottleOutput20");
            }
        }
        public int ThrottleOutput40
        {
            get { return pedalsModel.ThrottleOutput40; }
            set
            {
                pedalsModel.ThrottleOutput40 = value;
                this.ThrottleSeries[2] = value;
                if (ReadDeviceConfigFlag) SendThrottleConfig();
                OnPropertyChanged("ThrottleOutput40");
            }
        }
        public int ThrottleOutput60
        {
            get { return pedalsModel.ThrottleOutput60; }
            set
            {
                pedalsModel.ThrottleOutput60 = value;
                this.ThrottleSeries[3] = value;
                if (ReadDeviceConfigFlag) SendThrottleConfig();
                OnPropertyChanged("ThrottleOutput60");
            }
        }
        public int ThrottleOutput80
        {
            get { return pedalsModel.ThrottleOutput80; }
            set
            {
                pedalsModel.ThrottleOutput80 = value;
                this.ThrottleSeries[4] = value;
                if (ReadDeviceConfigFlag) SendThrottleConfig();
                OnPropertyChanged("ThrottleOutput80");
            }
        }
        public int ThrottleOutput100
        {
            get { return pedalsModel.ThrottleOutput100; }
            set
            {
                pedalsModel.ThrottleOutput100 = value;
                this.ThrottleSeries[5] = value;
                if (ReadDeviceConfigFlag) SendThrottleConfig();
                OnPropertyChanged("ThrottleOutput100");
            }
        }
        private ChartValues<int> _ThrottleSeries;
        public ChartValues<int> ThrottleSeries
        {
            get { return _ThrottleSeries; }
            set
            {
                this._ThrottleSeries = value;
                this.OnPropertyChanged("ThrottleSeries");
            }
        }
        #endregion

        #region 界面按钮控制函数
        /// <summary>
        /// Commands bound to the view buttons. The constructor wires each one to the method that
        /// takes an object, which forwards to the parameterless method that other code can call
        /// directly.
        /// </summary>
        public ICommand ChangedChinese { get; set; }//中文语言按钮点击
        public void Chinese(object obj)//
        {
            Chinese();
        }
        /// <summary>
        /// ChangeLanguage reports its own errors and returns, so the config file and the static
        /// language fields of both view models are updated whether or not the resources changed.
        /// </summary>
        public void Chinese()
        {
            // The path must equal a merged dictionary's Source text exactly, backslash included,
            // or nothing is reordered.
            ChangeLanguage(@"Languages\zh-CN.xaml");
            UpdateAppConfigLanguageSetting("zh-CN");
            PedalsVM.CurrentLanguage = "zh-CN";
            HandBrakeVM.CurrentLanguage = "zh-CN";
            Operation += DateTime.Now.ToString("HH:mm:ss") + "->语言转换为中文\n";
        }
        public ICommand ChangedEnglish { get; set; }//English语言按钮点击
        public void English(object obj)//
        {
            English();
        }
        public void English()
        {
            ChangeLanguage(@"Languages\en-US.xaml");
            UpdateAppConfigLanguageSetting("en-US");
            PedalsVM.CurrentLanguage = "en-US";
            HandBrakeVM.CurrentLanguage = "en-US";
            Operation += DateTime.Now.ToString("HH:mm:ss") + "->Language conversion to English\n";
        }
        /// <summary>
        /// Moves the dictionary whose Source string equals the given path to the end of the merged
        /// list, so that in WPF its keys win over the same keys in earlier dictionaries. The
        /// dictionary must already be merged, because this method only reorders. The list is copied
        /// first because removing items while enumerating the same collection would throw. If no
        /// Source matches, nothing changes and no message appears.
        /// </summary>
        private void ChangeLanguage(string ChangeTo)
        {
            try
            {
                List<ResourceDictionary> dictionaryList = new List<ResourceDictionary>();
                foreach (ResourceDictionary dictionary in Application.Current.Resources.MergedDictionaries)
                {
                    dictionaryList.Add(dictionary);
                }
                foreach (ResourceDictionary dictionary in dictionaryList)
                {
                    if (dictionary.Source.OriginalString == ChangeTo)
                    {
                        // Remove then Add moves the same instance to the end instead of loading
                        // the file again, and break stops after the first match.
                        Application.Current.Resources.MergedDictionaries.Remove(dictionary);
                        Application.Current.Resources.MergedDictionaries.Add(dictionary);
                        break;
                    }

                }
            }
            catch (Exception)
            {
                MessageBox.Show("Can not load the language resources.");
            }
        }
        /// <summary>
        /// Writes the choice into the Language entry of appSettings in the executable's config
        /// file. The entry must already exist: the settings indexer yields null for an absent key,
        /// and the assignment would then throw, with no catch here. RefreshSection makes later
        /// reads through ConfigurationManager.AppSettings see the saved value.
        /// </summary>
        private void UpdateAppConfigLanguageSetting(string valueStr)
        {
            System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings["Language"].Value = valueStr;
            config.Save();
            System.Configuration.ConfigurationManager.RefreshSection("appSettings");
        }
        public ICommand ReadConfig { get; set; } //参数加载
        public void ReadConfigData(object obj)//参数加载
        {
            ReadConfigData();
        }
        /// <summary>
        /// Only asks the device for its stored settings. The values are applied later, when
        /// DataReceived gets a report with ID 2.
        /// </summary>
        public void ReadConfigData()//参数加载
        {
            // 0 matches none of the preset branches, so these lines only clear the shown
            // selections and rewrite no curve point.
            ThrottleSelectPreset = 0;
            BrakeSelectPreset = 0;
            ClutchSelectPreset = 0;
            // Cleared after the presets and before the read command, so the device's reply is
            // applied without being sent back. Until a report with ID 2 arrives, later edits stay
            // local and are not sent, unless the command is not sent or the device is lost.
            ReadDeviceConfigFlag = false;
            // SendBytes returns false when DeviceStatus is false or HIDInterface.Send returns
            // false. Restoring the flag then lets later edits reach the device again.
            if (!SendReadCMD()) ReadDeviceConfigFlag = true;
            // The log line is written whether or not the request went out.
            if (CurrentLanguage == "zh-CN") Operation += DateTime.Now.ToString("HH:mm:ss") + "->从设备读取配置数据\n";
            else Operation += DateTime.Now.ToString("HH:mm:ss") + "->Read device configuration data\n";
        }
        public ICommand SaveConfig { get; set; } //参数存储
        public void SaveConfigData(object obj)//参数存储
        {
            SaveConfigData();
        }
        /// <summary>
        /// Sends command 5 and turns the calibrate button back on. The send result is ignored, so
        /// the log line appears even with no device connected.
        /// </summary>
        public void SaveConfigData()//参数存储
        {
            CalibrateButtonEnable = true;
            SendSaveCMD();
            if (CurrentLanguage == "zh-CN") Operation += DateTime.Now.ToString("HH:mm:ss") + "->保存配置到设备EEProm（内存）,做为启动时自动加载配置\n";
            else Operation += DateTime.Now.ToString("HH:mm:ss")
                + "->Save the configuration to device EEProm，As startup enables automatic loading of configuration\n";
        }
        public ICommand Calibrate { get; set; }
        public void StartCalibrate(object obj)
        {
            StartCalibrate();
        }
        /// <summary>
        /// Turns the calibrate button off before sending, so it stays off until SaveConfigData. The
        /// start is logged whether or not the packet was sent.
        /// </summary>
        public void StartCalibrate()
        {
            CalibrateButtonEnable = false;
            if (CurrentLanguage == "zh-CN") Operation += DateTime.Now.ToString("HH:mm:ss") + "->开始较准，较准完成后请点击“保存配置到设备”按钮\n";
            else Operation += DateTime.Now.ToString("HH:mm:ss")
                + "->Start accurate,accurate completion please click 'Save configuration to device' button \n";
            // Command packets share one shape: 52 bytes, byte 0 set to 3, byte 1 the command
            // number, and the rest zero unless used. Here byte 2 is also 7.
            byte[] buffer = new byte[52];
            buffer[0] = 3;
            buffer[1] = 7;
            buffer[2] = 7;
            SendBytes(buffer);//向设备发送7号指令，开始较准
        }
        public ICommand DefaultConfig { get; set; }//恢复厂家默认
        public void DefaultConfigData(object obj)//恢复厂家默认
        {
            DefaultConfigData();
        }
        /// <summary>
        /// Restores the constructor's defaults on all three pedals. DataInit replaces the chart
        /// lists, and while the flag is true each of its 27 property assignments sends its pedal's
        /// packet. A connected device therefore receives the defaults piece by piece, and only the
        /// last packet of each pedal carries the full set.
        /// </summary>
        public void DefaultConfigData()//恢复厂家默认
        {
            ThrottleSelectPreset = 0;
            BrakeSelectPreset = 0;
            ClutchSelectPreset = 0;
            DataInit();
            if (CurrentLanguage == "zh-CN") Operation += DateTime.Now.ToString("HH:mm:ss") + "->恢复默认配置\n";
            else Operation += DateTime.Now.ToString("HH:mm:ss") + "->Restore default settings\n";
        }
        public ICommand GoToActivate { get; set; }//激活设备
        public void Activate(object obj)//激活设备
        {
            Activate();
        }
        public void Activate()//激活设备
        {
            SendActivateCMD();
        }
        #endregion
        #endregion
        /// <summary>
        /// Order is required. The model must exist before any property is touched, DataInit must
        /// create the chart lists before the curve setters index them, and Initial comes last so
        /// that HID callbacks only reach a fully set up instance.
        /// </summary>
        public PedalsVM()
        {
            pedalsModel = new PedalsModel();    //模块初始化
            this.CalibrateButtonEnable = true;  //校准键使能
            DataInit();
            this.ChangedChinese = new RelayCommand(new Action<object>(this.Chinese), null);  //表示按钮点击逻辑处理函数
            this.ChangedEnglish = new RelayCommand(new Action<object>(this.English), null);  //表示按钮点击逻辑处理函数
            this.ReadConfig = new RelayCommand(new Action<object>(this.ReadConfigData), null);
            this.SaveConfig = new RelayCommand(new Action<object>(this.SaveConfigData), null);
            this.Calibrate = new RelayCommand(new Action<object>(this.StartCalibrate), null);
            this.DefaultConfig = new RelayCommand(new Action<object>(this.DefaultConfigData), null);
            this.GoToActivate = new RelayCommand(new Action<object>(this.Activate), null);
            Initial();
        }
        /// <summary>
        /// Stops auto-connect only when the garbage collector finalizes the instance, on the
        /// finalizer thread; nothing else in this class calls CloseConnect.
        /// </summary>
        ~PedalsVM()
        {
            CloseConnect();
        }

        /// <summary>
        /// 界面上参数和图形初始化
        /// </summary>
        private void DataInit()
        {
            // Each chart list is created with six points before that pedal's curve setters run,
            // because they write into it by index. Within a pedal, the earlier setters send
            // packets that still hold the previous curve points, so only the last setter of each
            // pedal sends the complete defaults.
            this.ClutchSeries = new ChartValues<int>
            {
                 0, 20, 40, 60, 80, 100
            };
            ClutchTopDZ = "2";
            ClutchButtomDZ = "2";
            ClutchFilterLevels = "20";
            ClutchOutput0 = 0;
            ClutchOutput20 = 20;
            ClutchOutput40 = 40;
            ClutchOutput60 = 60;
            ClutchOutput80 = 80;
            ClutchOutput100 = 100;

            this.BrakeSeries = new ChartValues<int>
            {
                 0, 20, 40, 60, 80, 100
            };
            MaxForce = "60";
            BrakeButtomDZ = "2";
            BrakeFilterLevels = "20";
            BrakeOutput0 = 0;
            BrakeOutput20 = 20;
            BrakeOutput40 = 40;
            BrakeOutput60 = 60;
            BrakeOutput80 = 80;
            BrakeOutput100 = 100;

            this.ThrottleSeries = new ChartValues<int>
            {
                0, 20, 40, 60, 80, 100
            };
            ThrottleTopDZ = "2";
            ThrottleButtomDZ = "2";
            ThrottleFilterLevels = "20";
            ThrottleOutput0 = 0;
            ThrottleOutput20 = 20;
            ThrottleOutput40 = 40;
            ThrottleOutput60 = 60;
            ThrottleOutput80 = 80;
            ThrottleOutput100 = 100;
        }

        /// <summary>
        /// 向设备发送踏板配置信息
        /// </summary>
        public void SendThrottleConfig()
        {
            // Throttle packet layout: byte 1 is 1, bytes 2 to 4 hold the top dead zone, bottom
            // dead zone and filter level, bytes 5 to 10 hold the six curve points in order, and
            // bytes 11 to 51 stay zero.
            byte[] buff = new byte[52];
            buff[0] = 3;//固定为3，代表配置指令
            buff[1] = 1;//1号指定表示配置油门
            // Text that is not a whole number holds the packet back until it is corrected.
            if (!int.TryParse(this.ThrottleTopDZ, out _) || !int.TryParse(this.ThrottleButtomDZ, out _)
                || !int.TryParse(this.ThrottleFilterLevels, out _)) return;
            // In an unchecked context the byte cast keeps only the low 8 bits,
            // so 300 would be sent as 44.
            buff[2] = (byte)Convert.ToInt32(this.ThrottleTopDZ);//上死区
            buff[3] = (byte)Convert.ToInt32(this.ThrottleButtomDZ);//下死区
            buff[4] = (byte)Convert.ToInt32(this.ThrottleFilterLevels);//滤波
            buff[5] = (byte)this.ThrottleOutput0;
            buff[6] = (byte)this.ThrottleOutput20;
            buff[7] = (byte)this.ThrottleOutput40;
            buff[8] = (byte)this.ThrottleOutput60;
            buff[9] = (byte)this.ThrottleOutput80;
            buff[10] = (byte)this.ThrottleOutput100;
            //设备输出
            SendBytes(buff);
        }
        public void SendBrakeConfig()
        {
            // Brake packet layout: byte 1 is 2, byte 2 holds the bottom dead zone, byte 3 the
            // filter level, bytes 4 to 9 the six curve points, and bytes 10 and 11 the maximum
            // force, low byte first.
            byte[] buff = new byte[52];
            buff[0] = 3;//固定为3，代表配置指令
            buff[1] = 2;//2号指定表示配置刹车
            // MaxForce is checked too because it is converted below; any of these three texts that
            // is not a whole number holds back the whole brake packet.
            if (!int.TryParse(this.BrakeButtomDZ, out _) || !int.TryParse(this.BrakeFilterLevels, out _)
                || !int.TryParse(this.MaxForce, out _)) return;
            buff[2] = (byte)Convert.ToInt32(this.BrakeButtomDZ);//下死区
            buff[3] = (byte)Convert.ToInt32(this.BrakeFilterLevels);//滤波
            buff[4] = (byte)this.BrakeOutput0;//关键点
            buff[5] = (byte)this.BrakeOutput20;
            buff[6] = (byte)this.BrakeOutput40;
            buff[7] = (byte)this.BrakeOutput60;
            buff[8] = (byte)this.BrakeOutput80;
            buff[9] = (byte)this.BrakeOutput100;
            // Scaled by 300 into a 16-bit little-endian value: "60" gives 18000, hex 4650, so byte
            // 10 is 0x50 and byte 11 is 0x46. From 219 upward the product exceeds 65535, and the
            // bits above the lowest 16 are not sent.
            int temp = Convert.ToInt32(this.MaxForce) * 10 * 30;//最大力度
            buff[10] = (byte)temp;
            buff[11] = (byte)(temp >> 8);
            //设备输出
            SendBytes(buff);
        }
        public void SendClutchConfig()
        {
            // The clutch packet uses the throttle layout with byte 1 set to 3: dead zones and
            // filter level in bytes 2 to 4, curve points in bytes 5 to 10.
            byte[] buff = new byte[52];
            buff[0] = 3;//固定为3，代表配置指令
            buff[1] = 3;//3号指定表示配置离合器
            if (!int.TryParse(this.ClutchTopDZ, out _) || !int.TryParse(this.ClutchButtomDZ, out _)
                || !int.TryParse(this.ClutchFilterLevels, out _)) return;
            buff[2] = (byte)Convert.ToInt32(this.ClutchTopDZ);//上死区
            buff[3] = (byte)Convert.ToInt32(this.ClutchButtomDZ);//下死区
            buff[4] = (byte)Convert.ToInt32(this.ClutchFilterLevels);//滤波
            buff[5] = (byte)this.ClutchOutput0;//关键点
            buff[6] = (byte)this.ClutchOutput20;
            buff[7] = (byte)this.ClutchOutput40;
            buff[8] = (byte)this.ClutchOutput60;
            buff[9] = (byte)this.ClutchOutput80;
            buff[10] = (byte)this.ClutchOutput100;
            //设备输出
            SendBytes(buff);
        }
        /// <summary>
        /// 向设备发送读取设备所有配置
        /// </summary>
        public bool SendReadCMD()
        {
            // Command 4. The result is returned so that ReadConfigData can restore
            // ReadDeviceConfigFlag when nothing was sent.
            byte[] buff = new byte[52];
            buff[0] = 3;//固定为3
            buff[1] = 4;//4代表读指令
            return SendBytes(buff);
        }
        /// <summary>
        /// 向设备发送保存设定
        /// </summary>
        public void SendSaveCMD()
        {
            // Command 5; the result of the send is dropped.
            byte[] buff = new byte[52];
            buff[0] = 3;//固定为3
            buff[1] = 5;//5代表存储指令
            SendBytes(buff);
        }
        /// <summary>
        /// 向指定设备发送激活MCU指令
        /// </summary>
        public void SendActivateCMD()
        {
            byte[] buff = new byte[52];
            buff[0] = 3;//固定为3
            buff[1] = 6;
            // Logged only when SendBytes returns true.
            if (SendBytes(buff)) Operation += DateTime.Now.ToString("HH:mm:ss") + "->已经激活设备\n";
        }
        #region 接口-USB-通信协议解析
        /// <summary>
        /// One HID connection per view model: Initial wires its callbacks and starts auto-connect,
        /// and CloseConnect stops it.
        /// </summary>
        private HIDInterface MinoTiaPedal = new HIDInterface();    //产生HID通信实例
        /// <summary>
        /// Holds the last reported connection state so that StatusConnected reacts only to changes;
        /// both fields start false.
        /// </summary>
        public connectStatusStruct connectStatus;
        public struct connectStatusStruct
        {
            public bool preStatus;
            public bool curStatus;
        }
        public delegate void isConnectedDelegate(bool isConnected);     // 创建委托
        public isConnectedDelegate isConnectedFunc;     // 申明委托

        public delegate void PushReceiveDataDele(report datas); //委托处理报文
        public PushReceiveDataDele pushReceiveData; //报文事件

        public void Initial()//初始化
        {
            // Both callbacks are assigned before AutoConnect, so the first status change or report
            // already reaches this instance.
            MinoTiaPedal.StatusConnected = new HIDInterface.DelegateStatusConnected(StatusConnected);
            MinoTiaPedal.DataReceived = new HIDInterface.DelegateDataReceived(DataReceived);
            HIDInterface.HidDevice device = new HIDInterface.HidDevice();
            device.vID = 0x0001;
            device.pID = 0x07E7;
            device.serial = "";
            MinoTiaPedal.AutoConnect(device);    //连接设备
        }
        public void CloseConnect()//关闭
        {
            MinoTiaPedal.StopAutoConnect();
        }
        /// <summary>
        /// A status equal to the previous one returns at once, so repeated reports neither log nor
        /// touch DeviceStatus. Because preStatus starts false, a first report of false is ignored
        /// and no disconnect line is logged.
        /// </summary>
        public void StatusConnected(object sender, bool isConnect)     //定义1个事件监听
        {
            connectStatus.curStatus = isConnect;
            if (connectStatus.curStatus == connectStatus.preStatus) return;
            connectStatus.preStatus = connectStatus.curStatus;
            if (connectStatus.curStatus)
            {
                DeviceStatus = true;
                if (CurrentLanguage == "zh-CN") Operation += DateTime.Now.ToString("HH:mm:ss") + "->设备已连接\n";
                else Operation += DateTime.Now.ToString("HH:mm:ss") + "->Device connected\n";
            }
            else
            {
                // Losing the device ends any pending read, so the setters send again instead of
                // waiting for a report ID 2 that can no longer arrive.
                ReadDeviceConfigFlag = true;
                DeviceStatus = false;
                if (CurrentLanguage == "zh-CN") Operation += DateTime.Now.ToString("HH:mm:ss") + "->设备未连接\n";
                else Operation += DateTime.Now.ToString("HH:mm:ss") + "->Device disconnected\n";
            }

        }
        /// <summary>
        /// Handles every incoming report. Only IDs 1 and 2 are parsed here; reports with other IDs
        /// go only to pushReceiveData.
        /// </summary>
        public void DataReceived(object sender, report e)
        {
            // Runs before the parsing below, so an outside handler sees each report before the
            // properties change; while no handler is assigned this step is skipped.
            if (pushReceiveData != null) pushReceiveData(e);    //报文处理

            //***********************************************按钮命令处理函数
            if (e.reportID == 2)//表示配置参数
            {
                ThrottleTopDZ = e.reportBuff[0].ToString();//上死区
                ThrottleButtomDZ = e.reportBuff[1].ToString();//下死区
                ThrottleFilterLevels = e.reportBuff[2].ToString();//油门滤波等级
                ThrottleOutput0 = e.reportBuff[3];//油门关键点
                ThrottleOutput20 = e.reportBuff[4];
                ThrottleOutput40 = e.reportBuff[5];
                ThrottleOutput60 = e.reportBuff[6];
                ThrottleOutput80 = e.reportBuff[7];
                ThrottleOutput100 = e.reportBuff[8];
                //刹车
                BrakeButtomDZ = e.reportBuff[9].ToString();//下死区
                BrakeFilterLevels = e.reportBuff[10].ToString();//刹车滤波等级
                BrakeOutput0 = e.reportBuff[11];//刹车关键点
                BrakeOutput20 = e.reportBuff[12];
                BrakeOutput40 = e.reportBuff[13];
                BrakeOutput60 = e.reportBuff[14];
                BrakeOutput80 = e.reportBuff[15];
                BrakeOutput100 = e.reportBuff[16];
                //最大力量
                MaxForce = ((e.reportBuff[17] | e.reportBuff[18] << 8) / 10 / 30).ToString();
                //离合器
                ClutchTopDZ = e.reportBuff[19].ToString();//上死区
                ClutchButtomDZ = e.reportBuff[20].ToString();//下死区
                ClutchFilterLevels = e.reportBuff[21].ToString();//离合滤波等级
                ClutchOutput0 = e.reportBuff[22];
                ClutchOutput20 = e.reportBuff[23];
                ClutchOutput40 = e.reportBuff[24];
                ClutchOutput60 = e.reportBuff[25];
                ClutchOutput80 = e.reportBuff[26];
                ClutchOutput100 = e.reportBuff[27];
                // Set only after the last value, so none of the setters above sends while the
                // report is being applied.
                ReadDeviceConfigFlag = true;
            }
            // Report ID 1 holds six 16-bit little-endian readings, each scaled to a whole percent
            // with truncation: 32768 gives 3276800 / 65535 = 50, and 65535 gives 100. The first
            // three fill the Data properties and the last three the InitData properties.
            if (e.reportID == 1)//表示输出力位置
            {
                //此时接收到的力为设备配置上的结果
                ThrottleData = ((e.reportBuff[0] | e.reportBuff[1] << 8) * 100 / 65535).ToString();
                BrakeData = ((e.reportBuff[2] | e.reportBuff[3] << 8) * 100 / 65535).ToString();
                ClutchData = ((e.reportBuff[4] | e.reportBuff[5] << 8) * 100 / 65535).ToString();
                //此时接收到的力为设备初始值，未经过任何处理的原始值，此时用于校准使用
                ThrottleInitData = ((e.reportBuff[6] | e.reportBuff[7] << 8) * 100 / 65535).ToString();
                BrakeInitData = ((e.reportBuff[8] | e.reportBuff[9] << 8) * 100 / 65535).ToString();
                ClutchInitData = ((e.reportBuff[10] | e.reportBuff[11] << 8) * 100 / 65535).ToString();
            }
        }

        /// <summary>
        /// Returns false without sending while DeviceStatus is false. Only the read and activate
        /// commands look at the result.
        /// </summary>
        public bool SendBytes(byte[] data)//发送报文
        {
            if (DeviceStatus)
            {
                return MinoTiaPedal.Send(data);
            }
            return false;
        }
        #endregion
    }
}
