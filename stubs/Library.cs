// Stand-in for the host SDK's library helpers that the library configuration dialog calls. Written
// for this project from the add-in's calls; the host is not available.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ABBInternal.StationLogic
{
    /// <summary>
    /// A logic expression: comparisons (<c>=</c>, <c>==</c>, <c>&lt;&gt;</c>, <c>!=</c>, <c>&lt;</c>,
    /// <c>&gt;</c>, <c>&lt;=</c>, <c>&gt;=</c>) of words, numbers or quoted strings, joined by
    /// <c>and</c>/<c>or</c>, negated by <c>not</c>, grouped by parentheses. Operands that both read as
    /// numbers compare as numbers, others as text. What it cannot parse throws <see cref="FormatException"/>.
    /// </summary>
    public class LogicExpression
    {
        static readonly Regex s_token = new Regex(@"\s*(<=|>=|<>|!=|==|=|<|>|\(|\)|'[^']*'|""[^""]*""|[^\s()=<>!'""]+)");
        static readonly string[] s_comparisons = { "=", "==", "<>", "!=", "<", ">", "<=", ">=" };

        readonly string m_expression;
        readonly bool m_ignoreCase;
        List<string> m_tokens;
        int m_pos;

        public LogicExpression(string expression, bool ignoreCase) { m_expression = expression; m_ignoreCase = ignoreCase; }

        public bool Evaluate()
        {
            m_tokens = new List<string>();
            int at = 0;
            for (Match m = s_token.Match(m_expression); m.Success && m.Index == at; m = m.NextMatch())
            {
                m_tokens.Add(m.Groups[1].Value);
                at = m.Index + m.Length;
            }
            if (m_expression.Substring(at).Trim().Length > 0)
                throw new FormatException("Cannot read the expression at: " + m_expression.Substring(at));
            m_pos = 0;
            bool result = Or();
            if (m_pos < m_tokens.Count)
                throw new FormatException("Unexpected " + m_tokens[m_pos] + " in " + m_expression);
            return result;
        }

        string Peek => m_pos < m_tokens.Count ? m_tokens[m_pos] : null;

        bool IsWord(string word) => string.Equals(Peek, word, StringComparison.OrdinalIgnoreCase);

        string Next()
        {
            if (m_pos >= m_tokens.Count) throw new FormatException("Unexpected end of " + m_expression);
            return m_tokens[m_pos++];
        }

        bool Or()
        {
            bool value = And();
            while (IsWord("or")) { m_pos++; value |= And(); }
            return value;
        }

        bool And()
        {
            bool value = Not();
            while (IsWord("and")) { m_pos++; value &= Not(); }
            return value;
        }

        bool Not()
        {
            if (IsWord("not")) { m_pos++; return !Not(); }
            if (Peek == "(")
            {
                m_pos++;
                bool value = Or();
                if (Next() != ")") throw new FormatException("Missing ) in " + m_expression);
                return value;
            }
            return Comparison();
        }

        bool Comparison()
        {
            string left = Operand(), op = Next(), right = Operand();
            if (!s_comparisons.Contains(op)) throw new FormatException("Expected a comparison, not " + op);
            int order = double.TryParse(left, NumberStyles.Float, CultureInfo.InvariantCulture, out double l)
                && double.TryParse(right, NumberStyles.Float, CultureInfo.InvariantCulture, out double r)
                ? l.CompareTo(r)
                : string.Compare(left, right, m_ignoreCase, CultureInfo.InvariantCulture);
            switch (op)
            {
                case "<": return order < 0;
                case ">": return order > 0;
                case "<=": return order <= 0;
                case ">=": return order >= 0;
                case "<>": case "!=": return order != 0;
                default: return order == 0;
            }
        }

        string Operand()
        {
            string token = Next();
            if (token.Length >= 2 && (token[0] == '\'' || token[0] == '"')) return token.Substring(1, token.Length - 2);
            if (s_comparisons.Contains(token) || token == "(" || token == ")")
                throw new FormatException("Expected a value, not " + token);
            return token;
        }
    }

    public static class FileServices
    {
        /// <summary>The path of the file in the folder, or null where the folder holds no such file.</summary>
        public static string FindFile(string folder, string file)
        {
            string path = Path.Combine(folder, file);
            return File.Exists(path) ? path : null;
        }
    }
}

namespace ABBInternal.GUISupport
{
    /// <summary>Scales layout values for the screen's DPI. The stand-in runs at 96 dpi: no scaling.</summary>
    public static class DpiSupport
    {
        public static Point Adjust(Point p) => p;
        public static int Adjust(int value, int unused) => value;
    }

    public static class WinFormsUtils
    {
        /// <summary>Widens the combo's drop-down list to fit its widest item.</summary>
        public static void AdjustDropDown(ComboBox combo)
        {
            int width = combo.Width;
            foreach (object item in combo.Items)
                width = Math.Max(width, TextRenderer.MeasureText(combo.GetItemText(item), combo.Font).Width
                    + SystemInformation.VerticalScrollBarWidth);
            combo.DropDownWidth = width;
        }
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
        /// <summary>
        /// The information stored in a library file. The stand-in has no library file format, so no
        /// file holds a stored preview: null.
        /// </summary>
        public static LibInfo GetLibInfo(string path) => null;
    }

    public static class LibraryCompiler
    {
        /// <summary>
        /// Builds a library's preview from its template script. There is no renderer here: a blank
        /// placeholder image.
        /// </summary>
        public static Image CreatePreview(string scriptPath, string fileName, Dictionary<string, string> replacements)
        {
            var image = new Bitmap(160, 160);
            using (var g = Graphics.FromImage(image))
                g.Clear(Color.WhiteSmoke);
            return image;
        }
    }
}
