/*
 * The toner-level dialog opened from the toner toolbar button: one row per toner the printer
 * reported, with its name, a bar in the toner's colour whose length is the level, and the level
 * in percent. Rows follow the order cyan, magenta, yellow, black.
 */
namespace Tortadex.PrinterExtension.Status
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    using Tortadex.Common.BidiAdapter;
    using Tortadex.Common.Diagnostics;
    using Tortadex.Common.Resources;

    /// <summary>
    /// Interaction logic for TonerDialog.xaml
    /// </summary>
    public partial class TonerDialog : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TonerDialog"/> class.
        /// </summary>
        /// <param name="tonerLevels">toner levels in percent, by toner</param>
        public TonerDialog(Dictionary<TonerType, int> tonerLevels)
        {
            Log.Enter();

            InitializeComponent();

            this.TonerLevels = tonerLevels
                .Select(level => new TonerLevel((TonerColor)Enum.Parse(typeof(TonerColor), level.Key.ToString()), level.Value))
                .OrderBy(level => level.Color)
                .ToList();
            this.DataContext = this;

            this.Title = ResourceSystem.GetString("TonerTitle");
            this.closeButton.Content = ResourceSystem.GetString("CloseLabel");

            Log.Exit();
        }

        /// <summary>
        /// Gets the rows of the dialog.
        /// </summary>
        public IList<TonerLevel> TonerLevels { get; private set; }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// One toner of the dialog.
        /// </summary>
        public class TonerLevel
        {
            public TonerLevel(TonerColor color, int percentage)
            {
                this.Color = color;
                this.Percentage = percentage;
                this.Label = ResourceSystem.GetString(color + "LevelLabel");
                this.PercentageText = percentage + "%";
            }

            public TonerColor Color { get; private set; }

            public int Percentage { get; private set; }

            public string Label { get; private set; }

            public string PercentageText { get; private set; }
        }
    }
}
