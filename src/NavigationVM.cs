namespace AlveRio.ViewModel {
    
    
    /// <summary>
    /// NavigationVM
    /// </summary>
    internal class NavigationVM : AlveRio.Ultilities.ViewModelBase {
        
        private object _currentView;
        
        public object CurrentView {
            get { return _currentView; }
            set {
                _currentView = value;
                OnPropertyChanged("CurrentView");
            }
        }
        
        public System.Windows.Input.ICommand CloseApp { get; set; }
        
        public void Close(object obj) => Close();
        
        public void Close() {
            // Ends the process at once; HID threads are stopped with it, without StopAutoConnect.
            System.Environment.Exit(0);
        }
        
        public System.Windows.Input.ICommand MinimizedApp { get; set; }
        
        public void Minimized(object obj) => System.Windows.Application.Current.MainWindow.WindowState = System.Windows.WindowState.Minimized;
        
        public System.Windows.Input.ICommand OpenPedalPage { get; set; }
        
        private void PedalPage(object obj) => PedalPage();
        
        public void PedalPage() {
            // Each visit builds a new view model, which starts from its defaults.
            CurrentView = new PedalsVM();
        }
        
        public System.Windows.Input.ICommand OpenHandBrakePage { get; set; }
        
        private void HandBrakePage(object obj) => HandBrakePage();
        
        public void HandBrakePage() {
            // Each visit builds a new HandBrakeVM, which starts its own search for the device and
            // begins with the default settings.
            CurrentView = new HandBrakeVM();
        }
        
        /// <summary>
        /// NavigationVM Constructor
        /// </summary>
        public NavigationVM() {
            OpenPedalPage = new AlveRio.Ultilities.RelayCommand(new System.Action<object>(PedalPage), null);
            OpenHandBrakePage = new AlveRio.Ultilities.RelayCommand(new System.Action<object>(HandBrakePage), null);
            CloseApp = new AlveRio.Ultilities.RelayCommand(new System.Action<object>(Close), null);
            MinimizedApp = new AlveRio.Ultilities.RelayCommand(new System.Action<object>(Minimized), null);
            // The pedal page is shown first.
            CurrentView = new PedalsVM();
        }
    }
}
