namespace Brilavel.EsuControl.Core.ViewModel
{
    // PLACEHOLDER: replaced by its real implementation.
    public class HelpViewModel : Brilavel.CrossMvvm.Core.ViewModel.ViewModelBase
    {
    }
}
