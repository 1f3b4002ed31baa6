using System.Windows;
using System.Windows.Controls;

namespace Ralvolio.Client.Gui.Controls;

/// <summary>
/// Helper for dealing with <see cref="PasswordBox"/>es
/// </summary>
internal class PasswordBoxHelper
{
    /// <summary>
    /// <see cref="DependencyProperty"/> holding the <see cref="PasswordBox"/>'s text
    /// </summary>
    public static readonly DependencyProperty BoundPassword = DependencyProperty.RegisterAttached("BoundPassword", typeof(string), typeof(PasswordBoxHelper), new PropertyMetadata(string.Empty, OnBoundPasswordChanged));

    /// <summary>
    /// PasswordBox.Password is not a dependency property, so BoundPassword mirrors it for binding.
    /// This private flag is set while the box itself writes BoundPassword, so the change callback
    /// does not write the value back into the box.
    /// </summary>
    private static readonly DependencyProperty UpdatingPassword = DependencyProperty.RegisterAttached("UpdatingPassword", typeof(bool), typeof(PasswordBoxHelper), new PropertyMetadata(false));

    /// <summary>
    /// Handles the <see cref="PasswordBox"/> when changing the "<see cref="BoundPassword"/>" property
    /// </summary>
    /// <param name="d">Source of the event</param>
    /// <param name="e">Event arguments</param>
    private static void OnBoundPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // On elements other than a PasswordBox, the value is stored but has no effect.
        if (d is not PasswordBox box)
        {
            return;
        }

        // only handle this event when the property is attached to a PasswordBox
        box.PasswordChanged -= HandlePasswordChanged;

        // Removing the handler before adding it again keeps at most one handler per box, however
        // often the value changes. Removing a handler that was never added does nothing.
        var newPassword = (string?)e.NewValue;

        // This is skipped while HandlePasswordChanged is writing, because the box already holds
        // this value.
        if (!GetUpdatingPassword(box))
        {
            box.Password = newPassword;
        }

        // subscribe for PasswordChanged events
        box.PasswordChanged += HandlePasswordChanged;
    }

    /// <summary>
    /// Sets the "<see cref="BoundPassword"/>" property with the <see cref="PasswordBox"/>'s <see cref="PasswordBox.Password"/>
    /// </summary>
    /// <param name="sender">Source of the event</param>
    /// <param name="e">Event arguments</param>
    private static void HandlePasswordChanged(object sender, RoutedEventArgs e)
    {
        var passwordBox = sender as PasswordBox;

        // The flag brackets the set because OnBoundPasswordChanged runs synchronously inside
        // SetBoundPassword and must see it.
        SetUpdatingPassword(passwordBox, true);
        SetBoundPassword(passwordBox, passwordBox.Password);
        SetUpdatingPassword(passwordBox, false);
    }

    /// <summary>
    /// Gets the "<see cref="BoundPassword"/>" property of the specified <see cref="DependencyObject"/>
    /// </summary>
    /// <param name="dp">Specified <see cref="DependencyObject"/></param>
    /// <returns><see cref="string"/> of the <see cref="BoundPassword"/></returns>
    public static string GetBoundPassword(DependencyObject dp)
    {
        return (string)dp.GetValue(BoundPassword);
    }

    /// <summary>
    /// Sets the "<see cref="BoundPassword"/>" with the specified value for the specified <see cref="DependencyObject"/>
    /// </summary>
    /// <param name="dp">Specified <see cref="DependencyObject"/></param>
    /// <param name="value"><see cref="string"/> of the <see cref="BoundPassword"/></param>
    public static void SetBoundPassword(DependencyObject dp, string? value)
    {
        dp.SetValue(BoundPassword, value);
    }

    /// <summary>
    /// Gets the "<see cref="UpdatingPassword"/>" property of the specified <see cref="DependencyObject"/>
    /// </summary>
    /// <param name="dp">Specified <see cref="DependencyObject"/></param>
    /// <returns><see cref="bool"/> of the <see cref="UpdatingPassword"/></returns>
    private static bool GetUpdatingPassword(DependencyObject dp)
    {
        return (bool)dp.GetValue(UpdatingPassword);
    }

    /// <summary>
    /// Sets the "<see cref="UpdatingPassword"/>" with the specified value for the specified <see cref="DependencyObject"/>
    /// </summary>
    /// <param name="dp">Specified <see cref="DependencyObject"/></param>
    /// <param name="value"><see cref="bool"/> of the <see cref="UpdatingPassword"/></param>
    private static void SetUpdatingPassword(DependencyObject dp, bool value)
    {
        dp.SetValue(UpdatingPassword, value);
    }
}
