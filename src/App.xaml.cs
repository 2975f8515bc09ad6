/*
 * Sets the UI language named by the Language app setting: its Languages dictionary is moved last
 * among the merged dictionaries, and both device view models are told the language.
 */
namespace AlveRio
{
    using AlveRio.ViewModel;
    using System.Configuration;
    using System.Linq;
    using System.Windows;
    /// <summary>
    /// Starts in the language saved in App.config, then opens MainWindow.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            string language = ConfigurationManager.AppSettings["Language"];
            ResourceDictionary dictionary = Resources.MergedDictionaries.First(d => d.Source.OriginalString == @"Languages\" + language + ".xaml");
            Resources.MergedDictionaries.Remove(dictionary);
            // The last merged dictionary wins on duplicate keys; First throws when no dictionary
            // matches the setting.
            Resources.MergedDictionaries.Add(dictionary);
            PedalsVM.CurrentLanguage = language;
            HandBrakeVM.CurrentLanguage = language;
        }
    }
}
