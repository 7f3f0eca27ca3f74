/*
 * Slider-based selection control that returns the same SliderCtrl element as both its focus target
 * and its popup target.
 */
using System.Windows;
using System.Windows.Controls;

namespace Tortadex.PrinterExtension.Common
{
	public partial class SliderUserControl : SelectionUserControl
	{
		public SliderUserControl()
		{
			InitializeComponent();
		}

		public override FrameworkElement FocusTarget
		{
			get { return SliderCtrl; }
		}

		public override FrameworkElement PopupTarget
		{
			get { return SliderCtrl; }
		}
	}
}
