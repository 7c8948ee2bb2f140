// Stand-in for the platform's PDF viewer: prints the full path of the PDF shipped beside the program.
using System;
using System.IO;

using Brilavel.EsuControl.Core.ViewModel;

namespace Brilavel.EsuControl.Example
{
    public class ConsolePdfViewer : IPdfViewer
    {
        public void Open(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            var fullPath = Path.Combine(AppContext.BaseDirectory, path);
            if (!File.Exists(fullPath))
            {
                throw new FileNotFoundException("The PDF is not there.", fullPath);
            }
            Console.WriteLine("PDF opens: " + fullPath);
        }
    }
}
