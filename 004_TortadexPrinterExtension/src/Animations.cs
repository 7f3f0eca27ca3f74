/*
 * Builds WPF storyboards that animate a content element out and back in. The out storyboard fades
 * Opacity from 1 to 0 over 0.25 s. The in storyboard slides the element in from the right over 0.5
 * s and fades it up during the second half. Each method returns an unstarted storyboard for the
 * caller to begin, and a null element yields an empty one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Tortadex.PrinterExtension
{
    public static class Animations
    {
        public static Storyboard GetContentOut(FrameworkElement control)
        {
            if (control == null) return new Storyboard();

            var opacityAnimation = new DoubleAnimation()
            {
                From = 1,
                To = 0,
                BeginTime = TimeSpan.FromSeconds(0),
                Duration = TimeSpan.FromSeconds(0.25)
            };

            var storyboard = new Storyboard();
            // With Stop, Opacity returns to its base value when the storyboard completes, so the
            // element is not left at 0.
            storyboard.FillBehavior = FillBehavior.Stop;

            Storyboard.SetTarget(opacityAnimation, control);

            Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath("(Opacity)"));

            storyboard.Children.Add(opacityAnimation);
            return storyboard;
        }

        public static Storyboard GetContentIn(FrameworkElement control)
        {
            if (control == null) return new Storyboard();

            var opacityAnimation = new DoubleAnimation()
            {
                From = 0,
                To = 1,
                BeginTime = TimeSpan.FromSeconds(0.25),
                Duration = TimeSpan.FromSeconds(0.25),
                FillBehavior = FillBehavior.HoldEnd,
            };

            // The margins are read from the element when this is called. With ActualWidth 300 and
            // margin 10 on every side, From is (100,10,-90,10) and To is (10,10,10,10). Before
            // layout, ActualWidth is 0 and the left margin starts at 0. Stop fill lets Margin
            // revert to its base value, which equals To, so the slide ends without a jump.
            var marginAnimation = new ThicknessAnimation()
            {
                From = new Thickness(control.ActualWidth/3, control.Margin.Top, control.Margin.Right - (control.ActualWidth/3), control.Margin.Bottom),
                To = new Thickness(control.Margin.Left, control.Margin.Top, control.Margin.Right, control.Margin.Bottom),
                BeginTime = TimeSpan.FromSeconds(0),
                Duration = TimeSpan.FromSeconds(0.5),
                FillBehavior = FillBehavior.Stop,
            };

            var storyboard = new Storyboard();
            storyboard.FillBehavior = FillBehavior.HoldEnd;

            Storyboard.SetTarget(opacityAnimation, control);
            Storyboard.SetTarget(marginAnimation, control);

            Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath("(Opacity)"));
            Storyboard.SetTargetProperty(marginAnimation, new PropertyPath("(Margin)"));

            storyboard.Children.Add(opacityAnimation);
            storyboard.Children.Add(marginAnimation);

            return storyboard;
        }
    }
}
