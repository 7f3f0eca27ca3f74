using ConfigurationUtility.LoggingSystem;
using ConfigurationUtility.Resource;
using ConfigurationUtility.Utils;

using System;
using System.Windows;

namespace ConfigurationUtility.PrinterSelector
{
	/// <summary>
	/// Interaction logic for ProgressBar.xaml
	/// </summary>
	public partial class ProgressBar : Window
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ProgressBar"/> class.
		/// </summary>
		public ProgressBar(int count)
		{
			LoggingSystem.Log.Enter();

			this.InitializeComponent();
			this.Title = string.Format(ResourceSystem.GetString("STR_Applying_Count_Printers"), count);
			LoggingSystem.Log.Exit();
		}

		/// <summary>
		/// To set the prograss bar position.
		/// </summary>
		internal void SetProgressBarPosition()
		{
			LoggingSystem.Log.Enter();
			NativeMethods.WINDOWPLACEMENT windowplace = NativeMethods.GetWindowPlacement(Application.Current.MainWindow);
			NativeMethods.WINDOWPLACEMENT placement = new NativeMethods.WINDOWPLACEMENT();
			placement.normalPosition.Left = Convert.ToInt32(windowplace.normalPosition.Left + 100);
			placement.normalPosition.Top = Convert.ToInt32(windowplace.normalPosition.Top + 100);
			placement.normalPosition.Right = Convert.ToInt32(windowplace.normalPosition.Left + 600);
			placement.normalPosition.Bottom = Convert.ToInt32(windowplace.normalPosition.Top + 200);
			NativeMethods.SetWindowPlacement(this, placement, false);
			Log.Exit();
		}

		/// <summary>
		/// To update the Text box content.
		/// </summary>
		/// <param name="printer">printer</param>
		internal void UpdateContent(string printer)
		{
			this.txtBlock.Text = string.Format(ResourceSystem.GetString("STR_Applying_Config"), printer);
		}
	}
}
