using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Privenia
{
    // a spinning circle that shows that work goes on; put it in a Viewbox to size it
    public class CircularProgressBar : UserControl
    {
        public CircularProgressBar()
        {
            Ellipse circle = new Ellipse();
            circle.Width = 16;
            circle.Height = 16;
            circle.StrokeThickness = 3;
            // a stroke that fades out makes the turning visible
            circle.Stroke = new LinearGradientBrush(Colors.RoyalBlue, Colors.Transparent, 0);
            RotateTransform rotation = new RotateTransform(0, 8, 8);
            circle.RenderTransform = rotation;
            Content = circle;

            DoubleAnimation spin = new DoubleAnimation(0, 360, new Duration(TimeSpan.FromSeconds(1)));
            spin.RepeatBehavior = RepeatBehavior.Forever;
            rotation.BeginAnimation(RotateTransform.AngleProperty, spin);
        }
    }
}
