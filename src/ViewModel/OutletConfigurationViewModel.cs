namespace Brilavel.EsuControl.Core.ViewModel
{
    // PLACEHOLDER: replaced by its real implementation.
    public class OutletConfigurationViewModel : Brilavel.CrossMvvm.Core.ViewModel.ViewModelBase
    {
    }
}
