/*
 * Declares the callback signature for selection-change notices, taking only the sender.
 */
using System.Windows;
using EMailIDFarmerNS;



namespace MultiColumnTreeNS
{
    public delegate void SelectionDirtyEventHandler(object sender);
}
