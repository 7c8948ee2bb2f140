namespace Brilavel.EsuControl.Core.Application
{
    // PLACEHOLDER: replaced by its real implementation.
    public class CommunicatorFactory
    {
    }
}
