using System;
using HtmlToPdfService;

namespace Example
{
    /// <summary>
    /// Does a COM client's part: creates the class, makes one call through IClass and prints what it
    /// returned.
    ///   Example.exe file IN.html OUT.pdf
    ///   Example.exe string "&lt;p&gt;text&lt;/p&gt;" OUT.pdf
    ///   Example.exe add 2 3
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            IClass service = new Class();
            if (args.Length == 3 && args[0] == "file")
                Console.WriteLine(service.ConvertHtmlFileToPdf(args[1], args[2]));
            else if (args.Length == 3 && args[0] == "string")
                Console.WriteLine(service.ConvertHtmlStrToPdf(args[1], args[2]));
            else if (args.Length == 3 && args[0] == "add")
                Console.WriteLine(service.Add(int.Parse(args[1]), int.Parse(args[2])));
            else
            {
                Console.Error.WriteLine("usage: Example.exe file IN.html OUT.pdf | string HTML OUT.pdf | add A B");
                return 2;
            }
            return 0;
        }
    }
}
