using System.Windows.Controls;

namespace EMailIDFarmerNS
{
    /// <summary>
    /// The extraction's progress, message and cancel button, filled through ProgressWindowProxy.
    /// </summary>
    public partial class ProgressStatusBar : UserControl
    {
        public ProgressStatusBar()
        {
            this.InitializeComponent();
        }
    }
}
