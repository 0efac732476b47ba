/*
 * Declares a callback that takes a foreground colour and label text.
 */
namespace EMailIDFarmerNS
{
    internal delegate void SetLabelDelegate(System.Windows.Media.Color fgColor, string text);
}
