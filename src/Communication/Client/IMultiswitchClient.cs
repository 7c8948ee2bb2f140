/*
 * Declares multiswitch operations: three integer reads, one parameterless command send, and a
 * start and stop pair for the Diseqc monitor.
 */
namespace Brilavel.EsuControl.Core.Communication.Client
{
  public interface IMultiswitchClient
  {
    int ReadAvailableUserBands();
    int ReadCurrentlyUsedUserBands();
    int ReadUserBandFrequency();

    void SendDiseqcCommand();

    void StartDiseqcMonitor();
    void StopDiseqcMonitor();
  }
}
