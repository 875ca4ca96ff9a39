// Stand-in of the ArabicSupport plug-in: contextual shaping of Arabic letters and right-to-left visual order.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        /// <summary>
        /// How many presentation forms each letter U+0621..U+064A has, in the order of the Arabic
        /// Presentation Forms-B block from U+FE80: 1 isolated only (hamza), 2 isolated and final
        /// (letters that don't join to the left), 4 isolated, final, initial and medial; 0 none.
        /// </summary>
        const string FormCounts = "12222424244444222244444444" + "000000" + "4444444224";
        const char Tatweel = '\u0640', Lam = '\u0644';
        /// <summary>The alefs that make a ligature after lam, in the order of U+FEF5..U+FEFC.</summary>
        const string LamAlefs = "\u0622\u0623\u0625\u0627";
        static readonly int[] firstForm = new int[FormCounts.Length];

        static ArabicFixer()
        {
            for (int i = 1; i < FormCounts.Length; i++)
                firstForm[i] = firstForm[i - 1] + FormCounts[i - 1] - '0';
        }

        /// <summary>
        /// Shapes the Arabic letters and puts each line in visual (left-to-right) order. Text
        /// without Arabic comes back unchanged.
        /// </summary>
        public static string Fix(string text, bool showTashkeel, bool useHinduNumbers)
        {
            if (string.IsNullOrEmpty(text) || !text.Any(isRtl))
                return text;
            return string.Join("\n", text.Split('\n').Select(line => fixLine(line, showTashkeel, useHinduNumbers)));
        }

        static int formCount(char c)
        {
            if (c == Tatweel) return 4;
            return c >= '\u0621' && c <= '\u064A' ? FormCounts[c - '\u0621'] - '0' : 0;
        }

        static bool isTashkeel(char c) { return c >= '\u064B' && c <= '\u0652' || c == '\u0670'; }

        static bool isRtl(char c)
        {
            return !char.IsDigit(c) && (c >= '\u0600' && c <= '\u06FF' || c >= '\uFB50' && c <= '\uFDFF' || c >= '\uFE70' && c <= '\uFEFF');
        }

        /// <summary>Index of the nearest letter before (step -1) or after (step 1) i, marks skipped; -1 if none.</summary>
        static int neighbour(StringBuilder s, int i, int step)
        {
            for (i += step; i >= 0 && i < s.Length; i += step)
                if (!isTashkeel(s[i])) return i;
            return -1;
        }

        static string fixLine(string line, bool showTashkeel, bool useHinduNumbers)
        {
            var s = new StringBuilder();
            foreach (var c in line)
                if (showTashkeel || !isTashkeel(c))
                    s.Append(useHinduNumbers && c >= '0' && c <= '9' ? (char)(c - '0' + '\u0660') : c);

            // Shaping: each letter takes the form for the neighbours it joins; marks stay with their letter.
            var clusters = new List<string>();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                int count = formCount(c);
                if (count == 0 || c == Tatweel)
                {
                    if (isTashkeel(c) && clusters.Count > 0) clusters[clusters.Count - 1] += c;
                    else clusters.Add(c.ToString());
                    continue;
                }
                int prev = neighbour(s, i, -1), next = neighbour(s, i, 1);
                bool joinsPrev = count > 1 && prev >= 0 && formCount(s[prev]) == 4;
                int alef = c == Lam && next >= 0 ? LamAlefs.IndexOf(s[next]) : -1;
                if (alef >= 0)
                {
                    clusters.Add((char)(0xFEF5 + 2 * alef + (joinsPrev ? 1 : 0)) + s.ToString(i + 1, next - i - 1));
                    i = next;
                    continue;
                }
                bool joinsNext = count == 4 && next >= 0 && formCount(s[next]) > 1;
                int form = count == 1 ? 0 : !joinsPrev ? (joinsNext ? 2 : 0) : count == 2 ? 1 : (joinsNext ? 3 : 1);
                clusters.Add(((char)(0xFE80 + firstForm[c - '\u0621'] + form)).ToString());
            }

            // Visual order as the bidi rules give it in a right-to-left paragraph: Arabic and the
            // neutrals beside it reversed (brackets mirrored); Latin runs and numbers keep their order.
            // Types: R right-to-left, L Latin (and digits after it), A number after Arabic, N neutral.
            int n = clusters.Count;
            var type = new char[n];
            char strong = 'R';
            for (int i = 0; i < n; i++)
            {
                char c = clusters[i][0];
                type[i] = isRtl(c) ? 'R' : char.IsLetter(c) ? 'L' : char.IsDigit(c) ? (strong == 'L' ? 'L' : 'A') : 'N';
                if (isRtl(c) || char.IsLetter(c)) strong = type[i];
            }
            for (int i = 0; i < n; i++)
            {
                if (type[i] != 'N') continue;
                int end = i;
                while (end < n && type[end] == 'N') end++;
                char before = i > 0 ? type[i - 1] : 'R', after = end < n ? type[end] : 'R';
                bool separator = before == 'A' && after == 'A' && end == i + 1 && ".,:/".IndexOf(clusters[i][0]) >= 0;
                for (int k = i; k < end; k++) type[k] = before == 'L' && after == 'L' ? 'L' : separator ? 'A' : 'R';
                i = end - 1;
            }
            var result = new StringBuilder();
            for (int i = n - 1; i >= 0; i--)
            {
                if (type[i] == 'R')
                {
                    int m = "()[]{}<>".IndexOf(clusters[i][0]);
                    result.Append(m < 0 ? clusters[i] : ")(][}{><"[m].ToString());
                    continue;
                }
                int start = i;
                while (start > 0 && type[start - 1] != 'R') start--;
                for (int k = start; k <= i; k++) result.Append(clusters[k]);
                i = start;
            }
            return result.ToString();
        }
    }
}
