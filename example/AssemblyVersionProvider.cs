// Stand-in for the platform's app version: the version of this program's assembly.
using System.Reflection;

using Brilavel.EsuControl.Core.Application;

namespace Brilavel.EsuControl.Example
{
    public class AssemblyVersionProvider : IVersionProvider
    {
        public string GetVersion()
        {
            return Assembly.GetEntryAssembly().GetName().Version.ToString(3);
        }

        public int GetBuildNumber()
        {
            return Assembly.GetEntryAssembly().GetName().Version.Revision;
        }
    }
}
