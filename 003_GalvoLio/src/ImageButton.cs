/*
 * A button with three extra dependency properties that hold alternate content for the pressed,
 * mouse-over and disabled states. The properties have no default value and nothing in the class
 * reads them. Any switching between them has to come from a style or template bound to these
 * properties.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalvoLio
{
    public class ImageButton : Button
    {
        public static readonly DependencyProperty PressedContentProperty = DependencyProperty.Register("PressedContent", typeof(object), typeof(ImageButton));

        public static readonly DependencyProperty MouseOverContentProperty = DependencyProperty.Register("MouseOverContent", typeof(object), typeof(ImageButton));

        public static readonly DependencyProperty DisableContentProperty = DependencyProperty.Register("DisableContent", typeof(object), typeof(ImageButton));

        public object PressedContent
        {
            get { return GetValue(PressedContentProperty); }
            set { SetValue(PressedContentProperty, value); }
        }
        public object MouseOverContent
        {
            get { return GetValue(MouseOverContentProperty); }
            set { SetValue(MouseOverContentProperty, value); }
        }
        public object DisableContent
        {
            get { return GetValue(DisableContentProperty); }
            set { SetValue(DisableContentProperty, value); }
        }
    }
}
