namespace Brilavel.EsuControl.Core.ViewModel
{
    // PLACEHOLDER: replaced by its real implementation.
    public class LegalViewModel : Brilavel.CrossMvvm.Core.ViewModel.ViewModelBase
    {
    }
}
