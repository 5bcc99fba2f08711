/*
 * Exposes a PasswordBox's password as a bindable Text dependency property and copies changes in
 * both directions. Typing in the box updates Text. A binding or the Text setter writes back into
 * the box. The isOriginal flag marks updates that started in the box, so the same value is not
 * pushed back into it.
 */
using System.Windows;
using System.Windows.Controls;

namespace SitesValidationTool.UI.Controls {
	/// <summary>
	/// Interaction logic for BindablePasswordBox.xaml
	/// </summary>
	public partial class BindablePasswordBox : UserControl {
        /// <summary>
        /// True only while PwdBoxOnPasswordChanged copies the box's password into Text.
        /// </summary>
        bool isOriginal = false;
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof (string), typeof (BindablePasswordBox), new PropertyMetadata(null, OnTextChanged));

        /// <summary>
        /// A binding or style sets Text without the CLR setter, so the new value reaches the box here.
        /// </summary>
        static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var box = (BindablePasswordBox)d;
            // Skipping an equal value avoids reassigning Password, which would raise
            // PasswordChanged again.
            if (!box.isOriginal && box.pwdBox.Password != (string)e.NewValue) {
                box.pwdBox.Password = (string)e.NewValue;
            }
        }

        public BindablePasswordBox() {
            InitializeComponent();
            pwdBox.PasswordChanged += PwdBoxOnPasswordChanged;
        }

        void PwdBoxOnPasswordChanged(object sender, RoutedEventArgs routedEventArgs) {
            isOriginal = true;
            // With the flag set, the SetValue inside the setter reaches OnTextChanged, which then
            // leaves the box alone.
            Text = pwdBox.Password;
            isOriginal = false;
        }

        public string Text {
            get { return (string)GetValue(TextProperty); }
            set {
                // The handler is detached while the box is written, so the write below does not
                // re-enter PwdBoxOnPasswordChanged.
                pwdBox.PasswordChanged -= PwdBoxOnPasswordChanged;
                SetValue(TextProperty, value);
                if (!isOriginal) {
                    pwdBox.Password = value;
                }
                pwdBox.PasswordChanged += PwdBoxOnPasswordChanged;
            }

        }
	}
}
