/*
 * Reads resources embedded in an assembly, either as a stream or as text decoded as UTF-8.
 */
using System;
using System.IO;
using System.Reflection;

namespace Brilavel.EsuControl.Core.EmbeddedResource
{
    public static class EmbeddedResources
    {
        public static Stream OpenStream(string resourceName, Assembly assembly = null)
        {
            if (string.IsNullOrWhiteSpace(resourceName))
            {
                throw new ArgumentNullException("fileName");
            }
            // Without an assembly, the name is taken as relative to this class's namespace, so
            // "Terms.txt" becomes "{namespace}.Terms.txt"; a given assembly receives the name
            // exactly as passed.
            if (assembly == null)
            {
                assembly = typeof(EmbeddedResources).GetTypeInfo().Assembly;
                resourceName = $"{typeof(EmbeddedResources).Namespace}.{resourceName}";
            }
            return assembly.GetManifestResourceStream(resourceName);
        }

        public static string GetText(string resourceName, Assembly assembly = null)
        {
            using (var stream = OpenStream(resourceName, assembly))
            using (var reader = new StreamReader(stream, System.Text.Encoding.UTF8, true))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
