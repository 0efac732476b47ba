using System.Windows.Controls;

namespace EMailIDFarmerNS
{
	/// <summary>
    /// Displays a progress bar together with the current file path and a status message.
	/// </summary>
	public partial class WaitProgress : UserControl
	{
        /// <summary>
        /// Creates the progress bar control
        /// </summary>
        public WaitProgress()
        {
            // Builds the progress bar, file path and status text declared in the markup.
            this.InitializeComponent();
        }
	}
}
