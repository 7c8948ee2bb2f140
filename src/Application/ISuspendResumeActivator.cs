/*
 * Declares three lifecycle callbacks an implementer receives: starting, suspending and resuming.
 */
namespace Brilavel.EsuControl.Core.Application
{
  public interface ISuspendResumeActivator
  {
    void AppStarting();
    void AppSuspending();
    void AppResuming();
  }
}
