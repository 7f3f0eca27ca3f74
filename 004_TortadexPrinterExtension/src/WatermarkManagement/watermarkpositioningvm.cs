/*
 * Lets the user pick a watermark position on a three-by-three grid and shows the matching labels
 * and cell texts. The grid cells are derived from two stored alignment values, horizontal and
 * vertical. Horizontal placement is either fixed left/right (absolute mode) or near/far, which
 * follows the reading direction read from the text-direction constraint when the object is built.
 * Setting a cell writes those alignments. Changing the mode converts the stored horizontal value,
 * so the same cell stays selected. Each setter raises change notifications for every bound
 * property whose value it may have changed.
 */
using Tortadex.Common.Constraints;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.Common.WatermarkManagement;
using Tortadex.Common.WatermarkManagement.Properties;
using System.ComponentModel;

namespace Tortadex.PrinterExtension.WatermarkManagement
{
	public class WatermarkPositioningVM : INotifyPropertyChanged
	{
		/// <summary>
		/// True when horizontal placement is fixed Left/Right, false when it follows reading
		/// direction as Near/Far.
		/// </summary>
		private bool _abs;
		/// <summary>
		/// Localized strings are fetched once, when the object is built; the getters below only
		/// choose among them, so a mode change needs notifications, not reloads.
		/// </summary>
		private string _leftLabel = ResourceSystem.GetString("WatermarkHorizontalAlignmentLeftName");
		private string _rightLabel = ResourceSystem.GetString("WatermarkHorizontalAlignmentRightName");
		private string _nearLabel = ResourceSystem.GetString("WatermarkHorizontalAlignmentNearName");
		private string _farLabel = ResourceSystem.GetString("WatermarkHorizontalAlignmentFarName");
		private string _topLeftText = ResourceSystem.GetString("WatermarkPositionTopLeft");
		private string _topRightText = ResourceSystem.GetString("WatermarkPositionTopRight");
		private string _topNearText = ResourceSystem.GetString("WatermarkPositionTopNear");
		private string _topFarText = ResourceSystem.GetString("WatermarkPositionTopFar");
		private string _topCenterText = ResourceSystem.GetString("WatermarkPositionTopCenter");
		private string _centerLeftText = ResourceSystem.GetString("WatermarkPositionCenterLeft");
		private string _centerRightText = ResourceSystem.GetString("WatermarkPositionCenterRight");
		private string _centerNearText = ResourceSystem.GetString("WatermarkPositionCenterNear");
		private string _centerFarText = ResourceSystem.GetString("WatermarkPositionCenterFar");
		private string _centerText = ResourceSystem.GetString("WatermarkPositionCenter");
		private string _bottomLeftText = ResourceSystem.GetString("WatermarkPositionBottomLeft");
		private string _bottomRightText = ResourceSystem.GetString("WatermarkPositionBottomRight");
		private string _bottomNearText = ResourceSystem.GetString("WatermarkPositionBottomNear");
		private string _bottomFarText = ResourceSystem.GetString("WatermarkPositionBottomFar");
		private string _bottomCenterText = ResourceSystem.GetString("WatermarkPositionBottomCenter");
		/// <summary>
		/// Hold the chosen alignment values; they start unassigned and change only through the
		/// property setters, which raise the notifications.
		/// </summary>
		private BaseData _ha;
		private BaseData _va;
		/// <summary>
		/// Switching mode rewrites the horizontal value into its equivalent in the other mode, so
		/// the selected cell stays where it is: left-to-right maps Near to Left and Far to Right,
		/// right-to-left maps Near to Right and Far to Left, and the reverse when leaving absolute
		/// mode; Center is untouched.
		/// </summary>
		public bool IsAbsolute
		{
			get { return _abs; }
			set
			{
				if (value != _abs)
				{
					// Assigned before HorizontalAlignment changes, so the IsAbsolute assignment
					// made inside that setter sees an equal value and returns without repeating
					// the conversion and notifications.
					_abs = value;
					if (_abs)
					{
						if (HorizontalAlignment == WatermarkHorizontalAlignment.Near)
						{
							if (IsLeftToRight)
							{
								HorizontalAlignment = WatermarkHorizontalAlignment.Left;
							}
							else
							{
								HorizontalAlignment = WatermarkHorizontalAlignment.Right;
							}
						}
						else if (HorizontalAlignment == WatermarkHorizontalAlignment.Far)
						{
							if (!IsLeftToRight)
							{
								HorizontalAlignment = WatermarkHorizontalAlignment.Left;
							}
							else
							{
								HorizontalAlignment = WatermarkHorizontalAlignment.Right;
							}
						}
					}
					else
					{
						if (HorizontalAlignment == WatermarkHorizontalAlignment.Left)
						{
							if (IsLeftToRight)
							{
								HorizontalAlignment = WatermarkHorizontalAlignment.Near;
							}
							else
							{
								HorizontalAlignment = WatermarkHorizontalAlignment.Far;
							}
						}
						else if (HorizontalAlignment == WatermarkHorizontalAlignment.Right)
						{
							if (!IsLeftToRight)
							{
								HorizontalAlignment = WatermarkHorizontalAlignment.Near;
							}
							else
							{
								HorizontalAlignment = WatermarkHorizontalAlignment.Far;
							}
						}
					}
					// Only labels and cell texts depend on the mode; the cell booleans are
					// refreshed by the HorizontalAlignment setter whenever the conversion changed
					// the value.
					OnPropertyChanged("IsAbsolute");
					OnPropertyChanged("LeftLabel");
					OnPropertyChanged("RightLabel");
					OnPropertyChanged("TopLeftText");
					OnPropertyChanged("CenterLeftText");
					OnPropertyChanged("BottomLeftText");
					OnPropertyChanged("TopCenterText");
					OnPropertyChanged("CenterText");
					OnPropertyChanged("BottomCenterText");
					OnPropertyChanged("TopRightText");
					OnPropertyChanged("CenterRightText");
					OnPropertyChanged("BottomRightText");
				}
			}
		}
		/// <summary>
		/// In relative mode the left column is the start of the reading direction: Near for
		/// left-to-right, Far for right-to-left; RightLabel mirrors this.
		/// </summary>
		public string LeftLabel
		{
			get
			{
				if (IsAbsolute)
				{
					return _leftLabel;
				}
				else
				{
					if (IsLeftToRight)
					{
						return _nearLabel;
					}
					else
					{
						return _farLabel;
					}
				}
			}
		}
		public string RightLabel
		{
			get
			{
				if (IsAbsolute)
				{
					return _rightLabel;
				}
				else
				{
					if (IsLeftToRight)
					{
						return _farLabel;
					}
					else
					{
						return _nearLabel;
					}
				}
			}
		}
		/// <summary>
		/// Set only in the constructor, so the reading direction is fixed for the lifetime of the
		/// instance.
		/// </summary>
		public bool IsLeftToRight { get; private set; }
		/// <summary>
		/// Keeps the mode in step with the value: Left or Right forces absolute mode, Near or Far
		/// forces relative mode, and anything else, such as Center, leaves the mode alone; so
		/// Near/Far is never held in absolute mode, which the cell getters rely on.
		/// </summary>
		public BaseData HorizontalAlignment
		{
			get { return _ha; }
			set
			{
				if (!value.Equals(_ha))
				{
					_ha = value;
					if (_ha == WatermarkHorizontalAlignment.Left || _ha == WatermarkHorizontalAlignment.Right)
					{
						IsAbsolute = true;
					}
					else if (_ha == WatermarkHorizontalAlignment.Near || _ha == WatermarkHorizontalAlignment.Far)
					{
						IsAbsolute = false;
					}
					// Any cell's selection can depend on this value, so all nine are notified, not
					// just the old and new cell.
					OnPropertyChanged("HorizontalAlignment");
					OnPropertyChanged("TopLeft");
					OnPropertyChanged("CenterLeft");
					OnPropertyChanged("BottomLeft");
					OnPropertyChanged("TopCenter");
					OnPropertyChanged("Center");
					OnPropertyChanged("BottomCenter");
					OnPropertyChanged("TopRight");
					OnPropertyChanged("CenterRight");
					OnPropertyChanged("BottomRight");
				}
			}
		}
		public BaseData VerticalAlignment
		{
			get { return _va; }
			set
			{
				if (!value.Equals(_va))
				{
					_va = value;
					OnPropertyChanged("VerticalAlignment");
					OnPropertyChanged("TopLeft");
					OnPropertyChanged("CenterLeft");
					OnPropertyChanged("BottomLeft");
					OnPropertyChanged("TopCenter");
					OnPropertyChanged("Center");
					OnPropertyChanged("BottomCenter");
					OnPropertyChanged("TopRight");
					OnPropertyChanged("CenterRight");
					OnPropertyChanged("BottomRight");
				}
			}
		}
		/// <summary>
		/// True when vertical is Top and horizontal means left in the current setting: Left in
		/// absolute mode, Near in left-to-right, Far in right-to-left; e.g. right-to-left with Far
		/// stored reports TopLeft.
		/// </summary>
		public bool TopLeft
		{
			get
			{
				if (VerticalAlignment == WatermarkVerticalAlignment.Top)
				{
					if (IsAbsolute && HorizontalAlignment == WatermarkHorizontalAlignment.Left) {	return true; }
					if (IsLeftToRight && HorizontalAlignment == WatermarkHorizontalAlignment.Near) {	return true; }
					if (!IsLeftToRight && HorizontalAlignment == WatermarkHorizontalAlignment.Far) {	return true; }
				}
				return false;
			}
			// False is ignored because a cell is deselected by selecting another; true sets
			// vertical first, then the horizontal value that means left in the current mode, each
			// setter raising its own notifications.
			set
			{
				if (value)
				{
					VerticalAlignment = WatermarkVerticalAlignment.Top;
					if (IsAbsolute)
					{
						HorizontalAlignment = WatermarkHorizontalAlignment.Left;
					}
					else
					{
						if (IsLeftToRight)
						{
							HorizontalAlignment = WatermarkHorizontalAlignment.Near;
						}
						else
						{
							HorizontalAlignment = WatermarkHorizontalAlignment.Far;
						}
					}
				}
			}
		}
		/// <summary>
		/// Same rule as TopLeft, for the Center row.
		/// </summary>
		public bool CenterLeft
		{
			get
			{
				if (VerticalAlignment == WatermarkVerticalAlignment.Center)
				{
					if (IsAbsolute && HorizontalAlignment == WatermarkHorizontalAlignment.Left) { return true; }
					if (IsLeftToRight && HorizontalAlignment == WatermarkHorizontalAlignment.Near) { return true; }
					if (!IsLeftToRight && HorizontalAlignment == WatermarkHorizontalAlignment.Far) { return true; }
				}
				return false;
			}
			set
			{
				if (value)
				{
					VerticalAlignment = WatermarkVerticalAlignment.Center;
					if (IsAbsolute)
					{
						HorizontalAlignment = WatermarkHorizontalAlignment.Left;
					}
					else
					{
						if (IsLeftToRight)
						{
							HorizontalAlignment = WatermarkHorizontalAlignment.Near;
						}
						else
						{
							HorizontalAlignment = WatermarkHorizontalAlignment.Far;
						}
					}
				}
			}
		}
		/// <summary>
		/// Same rule as TopLeft, for the Bottom row.
		/// </summary>
		public bool BottomLeft
		{
			get
			{
				if (VerticalAlignment == WatermarkVerticalAlignment.Bottom)
				{
					if (IsAbsolute && HorizontalAlignment == WatermarkHorizontalAlignment.Left) { return true; }
					if (IsLeftToRight && HorizontalAlignment == WatermarkHorizontalAlignment.Near) { return true; }
					if (!IsLeftToRight && HorizontalAlignment == WatermarkHorizontalAlignment.Far) { return true; }
				}
				return false;
			}
			set
			{
				if (value)
				{
					VerticalAlignment = WatermarkVerticalAlignment.Bottom;
					if (IsAbsolute)
					{
						HorizontalAlignment = WatermarkHorizontalAlignment.Left;
					}
					else
					{
						if (IsLeftToRight)
						{
							HorizontalAlignment = WatermarkHorizontalAlignment.Near;
						}
						else
						{
							HorizontalAlignment = WatermarkHorizontalAlignment.Far;
						}
					}
				}
			}
		}
		/// <summary>
		/// The center column ignores mode and direction because Center means the same in both.
		/// </summary>
		public bool TopCenter
		{
			get
			{
				if (VerticalAlignment == WatermarkVerticalAlignment.Top &&
					HorizontalAlignment == WatermarkHorizontalAlignment.Center) { return true; }
				return false;
			}
			set
			{
				if (value)
				{
					VerticalAlignment = WatermarkVerticalAlignment.Top;
					HorizontalAlignment = WatermarkHorizontalAlignment.Center;
				}
			}
		}
		public bool Center
		{
			get
			{
				if (VerticalAlignment == WatermarkVerticalAlignment.Center &&
					HorizontalAlignment == WatermarkHorizontalAlignment.Center) { return true; }
				return false;
			}
			set
			{
				if (value)
				{
					VerticalAlignment = WatermarkVerticalAlignment.Center;
					HorizontalAlignment = WatermarkHorizontalAlignment.Center;
				}
			}
		}
		public bool BottomCenter
		{
			get
			{
				if (VerticalAlignment == WatermarkVerticalAlignment.Bottom &&
					HorizontalAlignment == WatermarkHorizontalAlignment.Center) { return true; }
				return false;
			}
			set
			{
				if (value)
				{
					VerticalAlignment = WatermarkVerticalAlignment.Bottom;
					HorizontalAlignment = WatermarkHorizontalAlignment.Center;
				}
			}
		}
		/// <summary>
		/// Mirror of TopLeft: right means Right in absolute mode, Far in left-to-right and Near in
		/// right-to-left; e.g. checking it in relative left-to-right mode stores Far.
		/// </summary>
		public bool TopRight
		{
			get
			{
				if (VerticalAlignment == WatermarkVerticalAlignment.Top)
				{
					if (IsAbsolute && HorizontalAlignment == WatermarkHorizontalAlignment.Right) { return true; }
					if (IsLeftToRight && HorizontalAlignment == WatermarkHorizontalAlignment.Far) { return true; }
					if (!IsLeftToRight && HorizontalAlignment == WatermarkHorizontalAlignment.Near) { return true; }
				}
				return false;
			}
			set
			{
				if (value)
				{
					VerticalAlignment = WatermarkVerticalAlignment.Top;
					if (IsAbsolute)
					{
						HorizontalAlignment = WatermarkHorizontalAlignment.Right;
					}
					else
					{
						if (IsLeftToRight)
						{
							HorizontalAlignment = WatermarkHorizontalAlignment.Far;
						}
						else
						{
							HorizontalAlignment = WatermarkHorizontalAlignment.Near;
						}
					}
				}
			}
		}
		/// <summary>
		/// Same rule as TopRight, for the Center row.
		/// </summary>
		public bool CenterRight
		{
			get
			{
				if (VerticalAlignment == WatermarkVerticalAlignment.Center)
				{
					if (IsAbsolute && HorizontalAlignment == WatermarkHorizontalAlignment.Right) { return true; }
					if (IsLeftToRight && HorizontalAlignment == WatermarkHorizontalAlignment.Far) { return true; }
					if (!IsLeftToRight && HorizontalAlignment == WatermarkHorizontalAlignment.Near) { return true; }
				}
				return false;
			}
			set
			{
				if (value)
				{
					VerticalAlignment = WatermarkVerticalAlignment.Center;
					if (IsAbsolute)
					{
						HorizontalAlignment = WatermarkHorizontalAlignment.Right;
					}
					else
					{
						if (IsLeftToRight)
						{
							HorizontalAlignment = WatermarkHorizontalAlignment.Far;
						}
						else
						{
							HorizontalAlignment = WatermarkHorizontalAlignment.Near;
						}
					}
				}
			}
		}
		/// <summary>
		/// Same rule as TopRight, for the Bottom row.
		/// </summary>
		public bool BottomRight
		{
			get
			{
				if (VerticalAlignment == WatermarkVerticalAlignment.Bottom)
				{
					if (IsAbsolute && HorizontalAlignment == WatermarkHorizontalAlignment.Right) { return true; }
					if (IsLeftToRight && HorizontalAlignment == WatermarkHorizontalAlignment.Far) { return true; }
					if (!IsLeftToRight && HorizontalAlignment == WatermarkHorizontalAlignment.Near) { return true; }
				}
				return false;
			}
			set
			{
				if (value)
				{
					VerticalAlignment = WatermarkVerticalAlignment.Bottom;
					if (IsAbsolute)
					{
						HorizontalAlignment = WatermarkHorizontalAlignment.Right;
					}
					else
					{
						if (IsLeftToRight)
						{
							HorizontalAlignment = WatermarkHorizontalAlignment.Far;
						}
						else
						{
							HorizontalAlignment = WatermarkHorizontalAlignment.Near;
						}
					}
				}
			}
		}
		/// <summary>
		/// Cell texts follow the same mapping as the column labels, so a cell's text always names
		/// the value its setter would store.
		/// </summary>
		public string TopLeftText
		{
			get
			{
				if (IsAbsolute)
				{
					return _topLeftText;
				}
				else
				{
					if (IsLeftToRight)
					{
						return _topNearText;
					}
					else
					{
						return _topFarText;
					}
				}
			}
		}
		public string CenterLeftText
		{
			get
			{
				if (IsAbsolute)
				{
					return _centerLeftText;
				}
				else
				{
					if (IsLeftToRight)
					{
						return _centerNearText;
					}
					else
					{
						return _centerFarText;
					}
				}
			}
		}
		public string BottomLeftText
		{
			get
			{
				if (IsAbsolute)
				{
					return _bottomLeftText;
				}
				else
				{
					if (IsLeftToRight)
					{
						return _bottomNearText;
					}
					else
					{
						return _bottomFarText;
					}
				}
			}
		}
		/// <summary>
		/// Center-column texts never vary with mode or direction, so the IsAbsolute setter still
		/// notifies them without changing them.
		/// </summary>
		public string TopCenterText
		{
			get { return _topCenterText; }
		}
		public string CenterText
		{
			get { return _centerText; }
		}
		public string BottomCenterText
		{
			get { return _bottomCenterText; }
		}
		public string TopRightText
		{
			get
			{
				if (IsAbsolute)
				{
					return _topRightText;
				}
				else
				{
					if (IsLeftToRight)
					{
						return _topFarText;
					}
					else
					{
						return _topNearText;
					}
				}
			}
		}
		public string CenterRightText
		{
			get
			{
				if (IsAbsolute)
				{
					return _centerRightText;
				}
				else
				{
					if (IsLeftToRight)
					{
						return _centerFarText;
					}
					else
					{
						return _centerNearText;
					}
				}
			}
		}
		public string BottomRightText
		{
			get
			{
				if (IsAbsolute)
				{
					return _bottomRightText;
				}
				else
				{
					if (IsLeftToRight)
					{
						return _bottomFarText;
					}
					else
					{
						return _bottomNearText;
					}
				}
			}
		}
		/// <summary>
		/// Sets the field directly, bypassing the IsAbsolute setter, so no conversion runs and no
		/// notifications fire; both alignments stay unassigned until set.
		/// </summary>
		public WatermarkPositioningVM()
		{
			_abs = true;
			IsLeftToRight = GetIsLeftToRight();
		}
		/// <summary>
		/// Starting with an empty handler lets OnPropertyChanged invoke the event without a null
		/// check when nobody has subscribed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = (param0, param1) => { };
		private void OnPropertyChanged(string propertyName)
		{
			PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		/// <summary>
		/// Returns true only when the text-direction constraint's value equals the left-to-right
		/// string exactly; any other value, including null, is treated as right-to-left.
		/// </summary>
		private bool GetIsLeftToRight()
		{
			IConstrainable directionConstrainable = FeatureStackFactory.GetConstrainable(FeatureStackId.Languages_TextDirection);
			string value = directionConstrainable.GetValue();
			if (value == "%lps%LeftToRight")
			{
				return true;
			}
			return false;
		}
	}
}
