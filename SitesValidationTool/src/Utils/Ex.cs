/*
 * Defines an attached string property, SecurityId, that any DependencyObject can carry through
 * GetSecurityId and SetSecurityId.
 */
using System.Windows;

namespace SitesValidationTool.UI.Utils
{
    public class Ex : DependencyObject
    {
        /// <summary>
        /// It is registered as an attached property owned by Ex, with a default value given in its
        /// PropertyMetadata.
        /// </summary>
        public static readonly DependencyProperty SecurityIdProperty = DependencyProperty.RegisterAttached
            ("SecurityId", typeof(string), typeof(Ex), new PropertyMetadata(""));

        public static string GetSecurityId(DependencyObject d)
        {
            return (string)d.GetValue(SecurityIdProperty);
        }

        public static void SetSecurityId(DependencyObject d, string value)
        {
            d.SetValue(SecurityIdProperty, value);
        }
    }
}
