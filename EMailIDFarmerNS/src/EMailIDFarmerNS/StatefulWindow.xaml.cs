/*
 * Shows a dialog that can be suppressed per dialog id through a flag kept in the app's preferences
 * dictionary. GetWindow returns null when that id's flag is true, and a new window otherwise,
 * including for ids not yet seen. The OK button stores the checkbox state under the id.
 */
using System.Windows;

namespace EMailIDFarmerNS {

    public partial class StatefulWindow : Window {

        /// <summary>
        /// Read once, when the class is first used, so the current App must already hold its
        /// Preferences by then.
        /// </summary>
        private static Preferences _preferences = (Application.Current as App).Preferences;

        private string _dialogId;

        public static StatefulWindow GetWindow(string dialogId) {
            bool canShow = true;
            if (_preferences._statefulWindowDictionary.ContainsKey(dialogId)) {
                canShow = !_preferences._statefulWindowDictionary[dialogId];
            }
            if (canShow)
                return new StatefulWindow(dialogId);
            else
                return null;
        }

        private StatefulWindow(string dialogId) {
            _dialogId = dialogId;
            InitializeComponent();
        }

        private void _okButton_Click(object sender, RoutedEventArgs e) {
            Close();
            if (_preferences._statefulWindowDictionary.ContainsKey(_dialogId))
                _preferences._statefulWindowDictionary[_dialogId] = _stateCheckbox.IsChecked == true;
            else
                _preferences._statefulWindowDictionary.Add(_dialogId, _stateCheckbox.IsChecked == true);
        }

        public bool CanShow() {
            bool canShow = true;
            if (_preferences._statefulWindowDictionary.ContainsKey(_dialogId)) {
                canShow = !_preferences._statefulWindowDictionary[_dialogId];
            }
            return canShow;
        }
    }
}
