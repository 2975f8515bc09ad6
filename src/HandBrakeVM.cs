namespace AlveRio.ViewModel {
    
    
    /// <summary>
    /// HandBrakeVM
    /// </summary>
    internal class HandBrakeVM : AlveRio.Ultilities.ViewModelBase {
        
        public AlveRio.Model.HandBrakeModel handBrakeModel;
        
        /// <summary>
        /// Static, so every HandBrakeVM shares it; "zh-CN" picks the Chinese log lines, any other
        /// value the English ones.
        /// </summary>
        public static string CurrentLanguage;
        
        private LiveCharts.ChartValues<int> _HandBrakeSeries;
        
        public isConnectedDelegate isConnectedFunc;
        
        /// <summary>
        /// Called with every input report, on the HID thread, before this view model reads it.
        /// </summary>
        public PushReceiveDataDele pushReceiveData;
        
        public bool DeviceStatus {
            get { return handBrakeModel.DeviceStatus; }
            set {
                handBrakeModel.DeviceStatus = value;
                OnPropertyChanged("DeviceStatus");
            }
        }
        
        public string Operation {
            get { return handBrakeModel.Operation; }
            set {
                handBrakeModel.Operation = value;
                OnPropertyChanged("Operation");
            }
        }
        
        public string HandBrakeData {
            get { return handBrakeModel.HandBrakeData; }
            set {
                handBrakeModel.HandBrakeData = value;
                OnPropertyChanged("HandBrakeData");
            }
        }
        
        public string HandBrakeInitData {
            get { return handBrakeModel.HandBrakeInitData; }
            set {
                handBrakeModel.HandBrakeInitData = value;
                OnPropertyChanged("HandBrakeInitData");
            }
        }
        
        public string MaxForce {
            get { return handBrakeModel.MaxForce; }
            set {
                handBrakeModel.MaxForce = value;
                // Sends only while ReadDeviceConfigFlag is true, so values filled in from a device
                // reply are not sent straight back.
                if (ReadDeviceConfigFlag) {
                    SendHandBrakeConfig();
                }
                OnPropertyChanged("MaxForce");
            }
        }
        
        public int ButtonTrigger {
            get { return handBrakeModel.ButtonTrigger; }
            set {
                handBrakeModel.ButtonTrigger = value;
                if (ReadDeviceConfigFlag) {
                    SendHandBrakeConfig();
                }
                OnPropertyChanged("ButtonTrigger");
            }
        }
        
        public bool ButtonStatus {
            get { return handBrakeModel.ButtonStatus; }
            set {
                handBrakeModel.ButtonStatus = value;
                OnPropertyChanged("ButtonStatus");
            }
        }
        
        public string HandBrakeButtomDZ {
            get { return handBrakeModel.HandBrakeButtomDZ; }
            set {
                handBrakeModel.HandBrakeButtomDZ = value;
                if (ReadDeviceConfigFlag) {
                    SendHandBrakeConfig();
                }
                OnPropertyChanged("HandBrakeButtomDZ");
            }
        }
        
        public string HandBrakeFilterLevels {
            get { return handBrakeModel.HandBrakeFilterLevels; }
            set {
                handBrakeModel.HandBrakeFilterLevels = value;
                if (ReadDeviceConfigFlag) {
                    SendHandBrakeConfig();
                }
                OnPropertyChanged("HandBrakeFilterLevels");
            }
        }
        
        /// <summary>
        /// Values 1 to 5 set all six outputs, and each output setter may send the whole config, so
        /// one preset can send six reports. Any other value, such as the 0 used by the read and
        /// reset commands, leaves the outputs unchanged.
        /// </summary>
        public int HandBrakeSelectPreset {
            get { return handBrakeModel.HandBrakeSelectPreset; }
            set {
                handBrakeModel.HandBrakeSelectPreset = value;
                switch (value) {
                    case 1:
                        HandBrakeOutput0 = 0;
                        HandBrakeOutput20 = 20;
                        HandBrakeOutput40 = 40;
                        HandBrakeOutput60 = 60;
                        HandBrakeOutput80 = 80;
                        HandBrakeOutput100 = 100;
                        break;
                    case 2:
                        HandBrakeOutput0 = 0;
                        HandBrakeOutput20 = 10;
                        HandBrakeOutput40 = 30;
                        HandBrakeOutput60 = 70;
                        HandBrakeOutput80 = 90;
                        HandBrakeOutput100 = 100;
                        break;
                    case 3:
                        HandBrakeOutput0 = 0;
                        HandBrakeOutput20 = 5;
                        HandBrakeOutput40 = 15;
                        HandBrakeOutput60 = 30;
                        HandBrakeOutput80 = 60;
                        HandBrakeOutput100 = 100;
                        break;
                    case 4:
                        HandBrakeOutput0 = 0;
                        HandBrakeOutput20 = 40;
                        HandBrakeOutput40 = 70;
                        HandBrakeOutput60 = 85;
                        HandBrakeOutput80 = 95;
                        HandBrakeOutput100 = 100;
                        break;
                    case 5:
                        HandBrakeOutput0 = 0;
                        HandBrakeOutput20 = 8;
                        HandBrakeOutput40 = 25;
                        HandBrakeOutput60 = 50;
                        HandBrakeOutput80 = 76;
                        HandBrakeOutput100 = 100;
                        break;
                }
                OnPropertyChanged("HandBrakeSelectPreset");
            }
        }
        
        public int HandBrakeOutput0 {
            get { return handBrakeModel.HandBrakeOutput0; }
            set {
                handBrakeModel.HandBrakeOutput0 = value;
                // Index i of HandBrakeSeries is the point for output 20*i, so the series must hold
                // six values before any output setter runs.
                HandBrakeSeries[0] = value;
                if (ReadDeviceConfigFlag) {
                    SendHandBrakeConfig();
                }
                OnPropertyChanged("HandBrakeOutput0");
            }
        }
        
        public int HandBrakeOutput20 {
            get { return handBrakeModel.HandBrakeOutput20; }
            set {
                handBrakeModel.HandBrakeOutput20 = value;
                HandBrakeSeries[1] = value;
                if (ReadDeviceConfigFlag) {
                    SendHandBrakeConfig();
                }
                OnPropertyChanged("HandBrakeOutput20");
            }
        }
        
        public int HandBrakeOutput40 {
            get { return handBrakeModel.HandBrakeOutput40; }
            set {
                handBrakeModel.HandBrakeOutput40 = value;
                HandBrakeSeries[2] = value;
                if (ReadDeviceConfigFlag) {
                    SendHandBrakeConfig();
                }
                OnPropertyChanged("HandBrakeOutput40");
            }
        }
        
        public int HandBrakeOutput60 {
            get { return handBrakeModel.HandBrakeOutput60; }
            set {
                handBrakeModel.HandBrakeOutput60 = value;
                HandBrakeSeries[3] = value;
                if (ReadDeviceConfigFlag) {
                    SendHandBrakeConfig();
                }
                OnPropertyChanged("HandBrakeOutput60");
            }
        }
        
        public int HandBrakeOutput80 {
            get { return handBrakeModel.HandBrakeOutput80; }
            set {
                handBrakeModel.HandBrakeOutput80 = value;
                HandBrakeSeries[4] = value;
                if (ReadDeviceConfigFlag) {
                    SendHandBrakeConfig();
                }
                OnPropertyChanged("HandBrakeOutput80");
            }
        }
        
        public int HandBrakeOutput100 {
            get { return handBrakeModel.HandBrakeOutput100; }
            set {
                handBrakeModel.HandBrakeOutput100 = value;
                HandBrakeSeries[5] = value;
                if (ReadDeviceConfigFlag) {
                    SendHandBrakeConfig();
                }
                OnPropertyChanged("HandBrakeOutput100");
            }
        }
        
        public LiveCharts.ChartValues<int> HandBrakeSeries {
            get { return _HandBrakeSeries; }
            set {
                _HandBrakeSeries = value;
                OnPropertyChanged("HandBrakeSeries");
            }
        }
        
        public bool CalibrateButtonEnable {
            get { return handBrakeModel.CalibrateButtonEnable; }
            set {
                handBrakeModel.CalibrateButtonEnable = value;
                OnPropertyChanged("CalibrateButtonEnable");
            }
        }
        
        public System.Windows.Input.ICommand ChangedChinese { get; set; }
        
        public void Chinese(object obj) => Chinese();
        
        public void Chinese() {
            ChangeLanguage("Languages\\zh-CN.xaml");
            UpdateAppConfigLanguageSetting("zh-CN");
            // Both pages' statics are set, so both log in the chosen language from now on.
            CurrentLanguage = "zh-CN";
            PedalsVM.CurrentLanguage = "zh-CN";
            Operation += $"{System.DateTime.Now:HH:mm:ss}->语言转换为中文\n";
        }
        
        public System.Windows.Input.ICommand ChangedEnglish { get; set; }
        
        public void English(object obj) => English();
        
        public void English() {
            ChangeLanguage("Languages\\en-US.xaml");
            UpdateAppConfigLanguageSetting("en-US");
            CurrentLanguage = "en-US";
            PedalsVM.CurrentLanguage = "en-US";
            Operation += $"{System.DateTime.Now:HH:mm:ss}->Language conversion to English\n";
        }
        
        /// <summary>
        /// Moving the chosen dictionary to the end makes its keys win. The list copy is needed
        /// because the loop changes MergedDictionaries, which cannot be altered while it is
        /// enumerated. A path that matches nothing changes nothing.
        /// </summary>
        private void ChangeLanguage(string ChangeTo) {
            try {
                var dictionaries = new System.Collections.Generic.List<System.Windows.ResourceDictionary>();
                foreach (System.Windows.ResourceDictionary dictionary in System.Windows.Application.Current.Resources.MergedDictionaries) {
                    dictionaries.Add(dictionary);
                }
                foreach (System.Windows.ResourceDictionary dictionary in dictionaries) {
                    // A merged dictionary without a Source throws here; like any other exception,
                    // it ends in the message box.
                    if (dictionary.Source.OriginalString == ChangeTo) {
                        System.Windows.Application.Current.Resources.MergedDictionaries.Remove(dictionary);
                        System.Windows.Application.Current.Resources.MergedDictionaries.Add(dictionary);
                        break;
                    }
                }
            }
            catch (System.Exception) {
                System.Windows.MessageBox.Show("Can not load the language resources.");
            }
        }
        
        private void UpdateAppConfigLanguageSetting(string valueStr) {
            System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
            // The Language key must already exist in App.config; a missing key gives null here and
            // throws.
            config.AppSettings.Settings["Language"].Value = valueStr;
            config.Save();
            // Without this refresh, a later ConfigurationManager.AppSettings read would keep
            // returning the value cached before the save.
            System.Configuration.ConfigurationManager.RefreshSection("appSettings");
        }
        
        public System.Windows.Input.ICommand ReadConfig { get; set; }
        
        public void ReadConfigData(object obj) => ReadConfigData();
        
        /// <summary>
        /// While the flag is false, the report 2 reply fills in the properties without sending them
        /// back; DataReceived sets it true again. If the send fails, it is set true at once. If the
        /// device never answers, it stays false until a disconnect.
        /// </summary>
        public void ReadConfigData() {
            HandBrakeSelectPreset = 0;
            ReadDeviceConfigFlag = false;
            if (!SendReadCMD()) {
                ReadDeviceConfigFlag = true;
            }
            string time = System.DateTime.Now.ToString("HH:mm:ss");
            Operation += CurrentLanguage == "zh-CN"
                ? time + "->从设备读取配置数据\n"
                : time + "->Read device configuration data\n";
        }
        
        public System.Windows.Input.ICommand SaveConfig { get; set; }
        
        public void SaveConfigData(object obj) => SaveConfigData();
        
        /// <summary>
        /// The log line is written whether or not the save command reached the device.
        /// </summary>
        public void SaveConfigData() {
            CalibrateButtonEnable = true;
            SendSaveCMD();
            string time = System.DateTime.Now.ToString("HH:mm:ss");
            Operation += CurrentLanguage == "zh-CN"
                ? time + "->保存配置到设备EEProm（内存）,做为启动时自动加载配置\n"
                : time + "->Save the configuration to device EEProm，As startup enables automatic loading of configuration\n";
        }
        
        public System.Windows.Input.ICommand Calibrate { get; set; }
        
        public void StartCalibrate(object obj) => StartCalibrate();
        
        /// <summary>
        /// Calibrate stays disabled until SaveConfigData enables it again.
        /// </summary>
        public void StartCalibrate() {
            CalibrateButtonEnable = false;
            string time = System.DateTime.Now.ToString("HH:mm:ss");
            Operation += CurrentLanguage == "zh-CN"
                ? time + "->开始较准，较准完成后请点击“保存配置到设备”按钮\n"
                : time + "->Start accurate,accurate completion please click 'Save configuration to device' button \n";
            // Every command is a 52-byte output report with ID 3 in byte 0 and the command in byte
            // 1: 2 config, 4 read, 5 save, 6 activate, 7 calibrate.
            byte[] buffer = new byte[52];
            buffer[0] = 3;
            buffer[1] = 7;
            buffer[2] = 7;
            SendBytes(buffer);
        }
        
        public System.Windows.Input.ICommand DefaultConfig { get; set; }
        
        public void DefaultConfigData(object obj) => DefaultConfigData();
        
        /// <summary>
        /// With ReadDeviceConfigFlag true, each default DataInit sets is also sent to a connected
        /// device.
        /// </summary>
        public void DefaultConfigData() {
            HandBrakeSelectPreset = 0;
            DataInit();
            string time = System.DateTime.Now.ToString("HH:mm:ss");
            Operation += CurrentLanguage == "zh-CN"
                ? time + "->恢复默认配置\n"
                : time + "->Restore default settings\n";
        }
        
        public System.Windows.Input.ICommand GoToActivate { get; set; }
        
        public void Activate(object obj) => Activate();
        
        public void Activate() {
            SendActivateCMD();
        }
        
        private AlveRio.HID.HIDInterface MinoTiaHandbrake = new AlveRio.HID.HIDInterface();
        
        public connectStatusStruct connectStatus;
        
        /// <summary>
        /// HandBrakeVM Constructor
        /// </summary>
        public HandBrakeVM() {
            // The model must exist before any property is touched, since every property reads and
            // writes it.
            this.handBrakeModel = new AlveRio.Model.HandBrakeModel();
            this.CalibrateButtonEnable = true;
            // Before Initial connects, DeviceStatus is false, so the sends made by DataInit's
            // setters go nowhere.
            DataInit();
            this.ButtonStatus = false;
            ChangedChinese = new AlveRio.Ultilities.RelayCommand(new System.Action<object>(Chinese), null);
            ChangedEnglish = new AlveRio.Ultilities.RelayCommand(new System.Action<object>(English), null);
            ReadConfig = new AlveRio.Ultilities.RelayCommand(new System.Action<object>(ReadConfigData), null);
            SaveConfig = new AlveRio.Ultilities.RelayCommand(new System.Action<object>(SaveConfigData), null);
            Calibrate = new AlveRio.Ultilities.RelayCommand(new System.Action<object>(StartCalibrate), null);
            DefaultConfig = new AlveRio.Ultilities.RelayCommand(new System.Action<object>(DefaultConfigData), null);
            GoToActivate = new AlveRio.Ultilities.RelayCommand(new System.Action<object>(Activate), null);
            this.Initial();
        }
        
        /// <summary>
        /// The series is replaced first because each output setter writes its point into it.
        /// </summary>
        private void DataInit() {
            var values = new LiveCharts.ChartValues<int> { 0, 20, 40, 60, 80, 100 };
            HandBrakeSeries = values;
            MaxForce = "10";
            HandBrakeButtomDZ = "2";
            HandBrakeFilterLevels = "20";
            HandBrakeOutput0 = 0;
            HandBrakeOutput20 = 20;
            HandBrakeOutput40 = 40;
            HandBrakeOutput60 = 60;
            HandBrakeOutput80 = 80;
            HandBrakeOutput100 = 100;
            ButtonTrigger = 0;
        }
        
        /// <summary>
        /// Sends nothing unless MaxForce, HandBrakeButtomDZ and HandBrakeFilterLevels all parse as
        /// integers.
        /// </summary>
        public void SendHandBrakeConfig() {
            byte[] buffer = new byte[52];
            buffer[0] = 3;
            buffer[1] = 2;
            if (!int.TryParse(HandBrakeButtomDZ, out _) || !int.TryParse(HandBrakeFilterLevels, out _)
                || !int.TryParse(MaxForce, out _)) {
                return;
            }
            // Each value keeps only its low 8 bits: "300" is sent as 44 and -1 as 255.
            buffer[2] = (byte)ButtonTrigger;
            buffer[3] = (byte)System.Convert.ToInt32(HandBrakeButtomDZ);
            buffer[4] = (byte)System.Convert.ToInt32(HandBrakeFilterLevels);
            buffer[5] = (byte)HandBrakeOutput0;
            buffer[6] = (byte)HandBrakeOutput20;
            buffer[7] = (byte)HandBrakeOutput40;
            buffer[8] = (byte)HandBrakeOutput60;
            buffer[9] = (byte)HandBrakeOutput80;
            buffer[10] = (byte)HandBrakeOutput100;
            buffer[11] = (byte)System.Convert.ToInt32(MaxForce);
            SendBytes(buffer);
        }
        
        /// <summary>
        /// Returns whether the command was written; ReadConfigData relies on this to restore
        /// ReadDeviceConfigFlag.
        /// </summary>
        public bool SendReadCMD() {
            byte[] buffer = new byte[52];
            buffer[0] = 3;
            buffer[1] = 4;
            return SendBytes(buffer);
        }
        
        public void SendSaveCMD() {
            byte[] buffer = new byte[52];
            buffer[0] = 3;
            buffer[1] = 5;
            SendBytes(buffer);
        }
        
        public void SendActivateCMD() {
            byte[] buffer = new byte[52];
            buffer[0] = 3;
            buffer[1] = 6;
            if (SendBytes(buffer)) {
                Operation += $"{System.DateTime.Now:HH:mm:ss}->已经激活设备\n";
            }
        }
        
        public void Initial() {
            MinoTiaHandbrake.StatusConnected = new AlveRio.HID.HIDInterface.DelegateStatusConnected(StatusConnected);
            MinoTiaHandbrake.DataReceived = new AlveRio.HID.HIDInterface.DelegateDataReceived(DataReceived);
            var device = new AlveRio.HID.HIDInterface.HidDevice();
            // An empty serial lets HIDInterface take the first device with this vendor and product
            // ID.
            device.vID = 2;
            device.pID = 2023;
            device.serial = "";
            MinoTiaHandbrake.AutoConnect(device);
        }
        
        public void CloseConnect() {
            MinoTiaHandbrake.StopAutoConnect();
        }
        
        /// <summary>
        /// Runs on the HID thread. HIDInterface repeats false about once a second while the device
        /// is absent, so only changes are logged. preStatus starts false, so an initial "not found"
        /// logs nothing.
        /// </summary>
        public void StatusConnected(object sender, bool isConnect) {
            connectStatus.curStatus = isConnect;
            if (connectStatus.curStatus == connectStatus.preStatus) {
                return;
            }
            connectStatus.preStatus = connectStatus.curStatus;
            string time = System.DateTime.Now.ToString("HH:mm:ss");
            if (connectStatus.curStatus) {
                DeviceStatus = true;
                Operation += CurrentLanguage == "zh-CN"
                    ? time + "->设备已连接\n"
                    : time + "->Device connected\n";
            }
            else {
                // Restores sending, so a read command that got no reply does not keep setters from
                // sending after a reconnect.
                ReadDeviceConfigFlag = true;
                DeviceStatus = false;
                Operation += CurrentLanguage == "zh-CN"
                    ? time + "->设备未连接\n"
                    : time + "->Device disconnected\n";
            }
        }
        
        /// <summary>
        /// Runs on the HID thread. Report 2 is the device's config, in the same order as bytes 2 to
        /// 11 of SendHandBrakeConfig.
        /// </summary>
        public void DataReceived(object sender, AlveRio.HID.report e) {
            pushReceiveData?.Invoke(e);
            if (e.reportID == 2) {
                ButtonTrigger = e.reportBuff[0];
                HandBrakeButtomDZ = e.reportBuff[1].ToString();
                HandBrakeFilterLevels = e.reportBuff[2].ToString();
                HandBrakeOutput0 = e.reportBuff[3];
                HandBrakeOutput20 = e.reportBuff[4];
                HandBrakeOutput40 = e.reportBuff[5];
                HandBrakeOutput60 = e.reportBuff[6];
                HandBrakeOutput80 = e.reportBuff[7];
                HandBrakeOutput100 = e.reportBuff[8];
                MaxForce = e.reportBuff[9].ToString();
                // After a requested read, the flag was false during the ten setters above, so
                // nothing was sent. A report 2 that arrives while it is already true makes each
                // setter send the config back.
                ReadDeviceConfigFlag = true;
            }
            if (e.reportID == 1) {
                ButtonStatus = System.Convert.ToBoolean(e.reportBuff[0]);
                // Two little-endian bytes scaled to a whole percent, rounded down: 0xFF, 0x7F
                // gives 32767 * 100 / 65535 = 49. The shift binds tighter than |.
                HandBrakeData = ((e.reportBuff[1] | e.reportBuff[2] << 8) * 100 / 65535).ToString();
                HandBrakeInitData = ((e.reportBuff[3] | e.reportBuff[4] << 8) * 100 / 65535).ToString();
            }
        }
        
        public bool SendBytes(byte[] data) {
            // The && stops Send from being tried while the device is marked disconnected.
            return DeviceStatus && MinoTiaHandbrake.Send(data);
        }
        
        /// <summary>
        /// Static, so it is shared by every HandBrakeVM, including ones from earlier visits to the
        /// page.
        /// </summary>
        public static bool ReadDeviceConfigFlag = true;
        
        public delegate void PushReceiveDataDele(AlveRio.HID.report datas);
        
        /// <summary>
        /// Both fields start false, as does DeviceStatus.
        /// </summary>
        public struct connectStatusStruct {
            public bool preStatus;
            public bool curStatus;
        }
        
        public delegate void isConnectedDelegate(bool isConnected);
    }
}
