// Stand-in for the host SDK's library helpers that the library configuration dialog calls. Written
// for this project from the add-in's calls; the host is not available.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ABBInternal.StationLogic
{
    public class LogicExpression
    {
        readonly string m_expression;
        public LogicExpression(string expression, bool ignoreCase) { m_expression = expression; }
        public bool Evaluate() => throw new NotImplementedException();
    }

    public static class FileServices
    {
        public static string FindFile(string folder, string file) => throw new NotImplementedException();
    }
}

namespace ABBInternal.GUISupport
{
    public static class DpiSupport
    {
        public static Point Adjust(Point p) => p;
        public static int Adjust(int value, int unused) => value;
    }

    public static class WinFormsUtils
    {
        public static void AdjustDropDown(ComboBox combo) { }
    }
}

namespace RobotStudio.Services.Modeling
{
    public class LibInfo
    {
        public Image Image { get; set; }
    }

    public static class LibInfoCache
    {
        public static LibInfo GetLibInfo(string path) => null;
    }

    public static class LibraryCompiler
    {
        public static Image CreatePreview(string scriptPath, string fileName, Dictionary<string, string> replacements) => null;
    }
}
