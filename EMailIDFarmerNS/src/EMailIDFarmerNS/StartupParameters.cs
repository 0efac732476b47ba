/*
 * Declares the startup source choices and two simple callback delegate signatures.
 */
namespace EMailIDFarmerNS
{
    public enum StartupChoice
    {
        Outlook,
        PSTFile,
        None
    }

    internal delegate void StringArgDelegate(string text);
    internal delegate void NoArgDelegate();
}
