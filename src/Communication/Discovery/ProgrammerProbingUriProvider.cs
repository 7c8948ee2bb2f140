namespace Brilavel.EsuControl.Core.Communication.Discovery
{
    // PLACEHOLDER: replaced by its real implementation.
    public class ProgrammerProbingUriProvider
    {
    }
}
