/*
 * Declares a folder view that loads itself and exposes the export items selected in it.
 */
using System.Collections;
using System.Collections.Generic;
using BraviVio;
using MultiColumnTreeNS;

namespace EMailIDFarmerNS
{
	internal interface IFolderView
	{
		ICollection<IExportItem> SelectedItems { get; }
        void LoadView();
	}
}
