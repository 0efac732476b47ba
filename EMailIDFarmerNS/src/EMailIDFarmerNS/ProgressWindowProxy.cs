/*
 * Relays progress updates from a worker thread to a progress window that runs its own dispatcher
 * loop. Each public setter and SetCurrentWorkflowStep queues a call onto the window's dispatcher
 * with BeginInvoke and returns at once. The private Set methods then change the status bar
 * controls on the window's thread. ShowProgressWindow must run on the thread that owns the window:
 * it wires up or hides the cancel button, shows the window, then blocks in Dispatcher.Run until
 * the loop ends.
 */
using System.Windows.Threading;
using BraviVio;


namespace EMailIDFarmerNS
{
	public class ProgressWindowProxy : IProgressPresenter, IExportItemHandler
	{
		/// <summary>
		/// Delegate types matching the private setters, so each can be queued through
		/// Dispatcher.BeginInvoke with its single argument.
		/// </summary>
		private delegate void NoArgDelegate();
		private delegate void DoubleArgDelegate(double val);
		private delegate void StringArgDelegate(string val);
		private delegate void LongArgDelegate(long val);

		public double CurrentProgressValue
		{
			set
			{
				_progressStatusWindow.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new DoubleArgDelegate(SetCurrentProgress), value);
			}
		}

		public string CurrentProgressLabel
		{
			set
			{
				_progressStatusWindow.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new StringArgDelegate(SetCurrentLabel), value);
			}
		}

		public double OverAllProgressValue
		{
			set
			{
				_progressStatusWindow.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new DoubleArgDelegate(SetOverAllProgress), value);
			}
		}

		public string OverAllFoldersLabel
		{
			set
			{
				_progressStatusWindow.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new StringArgDelegate(SetOverallFoldersLabel), value);
			}
		}

		public string OverAllItemsLabel
		{
			set
			{
				_progressStatusWindow.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new StringArgDelegate(SetOverallItemsLabel), value);
			}
		}

		public string ProgressMessage
		{
			set
			{
				_progressStatusWindow.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new StringArgDelegate(SetProgressMessage), value);
			}
		}

		private ICancelable _cancelable;
		private MainWindow _progressStatusWindow;
		/// <summary>
		/// Starts unsignaled. ShowProgressWindow signals it once the window is shown, just before
		/// the dispatcher loop starts, and clears it after the loop exits.
		/// </summary>
		private System.Threading.ManualResetEvent _waitWindowReady = new System.Threading.ManualResetEvent(false);

		public ICancelable Cancelable
		{
			get { return _cancelable; }
			set { _cancelable = value; }
		}

		public ProgressWindowProxy(MainWindow progressStatusWindow)
		{
			_progressStatusWindow = progressStatusWindow;
		}

		public void SetCurrentWorkflowStep(long stepIndex)
		{
			_progressStatusWindow.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new LongArgDelegate(_progressStatusWindow.SetCurrentWorkflowStep), stepIndex);
		}

		public void RequestClose()
		{
		}

		internal void ShowProgressWindow()
		{
			// Cancelable must be assigned before this call, because only then is the click handler
			// attached; otherwise the button stays hidden for the whole run.
			if (_cancelable != null)
			{
				_progressStatusWindow._statusBar._cancelButton.Click += new System.Windows.RoutedEventHandler(_cancelButton_Click);
			}
			else
			{
				_progressStatusWindow._statusBar._cancelButton.Visibility = System.Windows.Visibility.Hidden;
			}
			_progressStatusWindow.Show();
			_waitWindowReady.Set();
			// Blocks this thread while pumping the queued updates, until the dispatcher's frames
			// are exited.
			System.Windows.Threading.Dispatcher.Run();
			_waitWindowReady.Reset();
		}

		private void _cancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// The button is disabled first so that a second click cannot call Cancel again.
			_progressStatusWindow._statusBar._cancelButton.IsEnabled = false;
			_cancelable.Cancel();
		}

		private void CloseWindow()
		{
			_progressStatusWindow.Close();
			System.Windows.Threading.Dispatcher.ExitAllFrames();
		}

		private void SetCurrentProgress(double val)
		{
			// A value of -1 switches the bar to indeterminate mode and keeps its last Value. Any
			// other value turns that mode off and is shown.
			if(val == -1)
			{
				_progressStatusWindow._statusBar._currentProgress.IsIndeterminate = true;
			}
			else
			{
				_progressStatusWindow._statusBar._currentProgress.IsIndeterminate = false;
				_progressStatusWindow._statusBar._currentProgress.Value = val;
			}
		}

		private void SetOverAllProgress(double val)
		{
			if(val == -1)
			{
				_progressStatusWindow._statusBar._overallProgress.IsIndeterminate = true;
			}
			else
			{
				_progressStatusWindow._statusBar._overallProgress.IsIndeterminate = false;
				_progressStatusWindow._statusBar._overallProgress.Value = val;
				// The title shows the value truncated to a whole number, so 42.7 gives "(42%)
				// E-Mail ID Farmer".
				_progressStatusWindow.Title = "(" + (int)val + "%) E-Mail ID Farmer";
			}
		}

		private void SetCurrentLabel(string label)
		{
			_progressStatusWindow._statusBar._currentLabel.Text = label;
		}

		private void SetOverallFoldersLabel(string label)
		{
			_progressStatusWindow._statusBar._overallFolderLabel.Text = label;
		}

		private void SetOverallItemsLabel(string label)
		{
			_progressStatusWindow._statusBar._overallItemsLabel.Text = label;
		}

		private void SetProgressMessage(string msg)
		{
			_progressStatusWindow._statusBar._messageTextBlock.Text = msg;
		}

		public void NotifyStatusChanged(ExportStatus newStatus, IExportItem forThis)
		{
		}
	}
}
