namespace Brilavel.EsuControl.Core.ViewModel
{
    // PLACEHOLDER: replaced by its real implementation.
    public class SettingsViewModel : Brilavel.CrossMvvm.Core.ViewModel.ViewModelBase
    {
    }
}
