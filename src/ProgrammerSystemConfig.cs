/*
 * Holds the programmer's single system setting, whether intelligent power saving is on, fixed when
 * it is built.
 */
namespace Brilavel.EsuControl.Core
{
    public class ProgrammerSystemConfig
    {
        public ProgrammerSystemConfig(bool intelligentPowerSavingEnabled)
        {
            IntelligentPowerSavingEnabled = intelligentPowerSavingEnabled;
        }

        public bool IntelligentPowerSavingEnabled { get; private set; }
    }
}
