using System.ComponentModel;

namespace Ralvolio.Client.Gui.Controls.ViewModel;

/// <summary>
/// Displays desired UI properties
/// </summary>
public class BaseViewModel : INotifyPropertyChanged
{
    /// <inheritdoc />
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Method to be executed after an event is sent out
    /// </summary>
    /// <param name="propertyName">Name of the property that changed</param>
    protected void OnPropertyChanged(string? propertyName = null)
    {
        // A null name tells bindings that all properties changed. The null-conditional skips
        // raising when nobody subscribed.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
