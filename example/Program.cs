using System;
using System.Windows.Forms;
using System.Xml;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using RobotStudio.API.Internal.Forms;
using RobotStudio.UI.Modeling;

namespace Modeling.Example
{
    /// <summary>
    /// Plays the host's part on the stand-in, and no more.
    /// Without arguments it loads the add-in as the host does: <see cref="Setup.RegisterTools"/>. The
    /// licensing runtime refuses here, so it prints the refusal and exits with 1.
    /// With the path of a library configuration XML file it opens <see cref="LibraryConfig"/> for the
    /// file's Type element, as the host's library browser does, and after OK prints the chosen file
    /// paths and replacements (after Cancel nothing more); it exits with 0.
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Project.ActiveProject = new Station();
            UIEnvironment.MainWindow = new Form { Text = "Host" };
            var host = new ToolHostControl { Dock = DockStyle.Fill };
            UIEnvironment.MainWindow.Controls.Add(host);

            if (args.Length == 0)
            {
                try
                {
                    Setup.RegisterTools(host);
                }
                catch (Microsoft.Licensing.SLMRuntimeException ex)
                {
                    Console.WriteLine("Setup.RegisterTools was refused by the licensing runtime: " + ex.Message);
                    Console.WriteLine("The add-in registered no tools.");
                    return 1;
                }
                Console.WriteLine("Setup.RegisterTools returned: the add-in's tools are registered.");
                return 0;
            }

            var doc = new XmlDocument();
            doc.Load(args[0]);
            if (!(doc.SelectSingleNode("//Type") is XmlElement type))
            {
                Console.WriteLine(args[0] + " holds no Type element.");
                return 2;
            }
            using (var dialog = new LibraryConfig(type))
            {
                if (dialog.ShowDialog(UIEnvironment.MainWindow) != DialogResult.OK)
                    return 0;
                Console.WriteLine("FilePaths:");
                foreach (string path in dialog.FilePaths)
                    Console.WriteLine("  " + path);
                Console.WriteLine("Replacements:");
                foreach (var pair in dialog.Replacements)
                    Console.WriteLine("  " + pair.Key + " = " + pair.Value);
            }
            return 0;
        }
    }
}
