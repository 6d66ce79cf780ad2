/*
 * Computes the Levenshtein edit distance between two strings: the fewest single-character
 * insertions, deletions or substitutions that turn one into the other. LD fills an (n+1) by (m+1)
 * table row by row, and each cell takes the cheapest of three neighbours through Minimum.
 */
namespace ObviVex.Framework.Manager.Live
{
    /// <summary>
    /// 文字列距離算出
    /// </summary>
    public static class Distance
    {
        /// <summary>
        /// Returns the smallest of three values; on a tie the earlier argument is kept.
        /// </summary>
        private static int Minimum(int a, int b, int c)
        {
            int current = a;
            if (b < current) current = b;
            if (c < current) current = c;
            return current;
        }

        public static int LD(string s, string t)
        {
            int[,] d = null;
            int n = s.Length;
            int m = t.Length;

            // When one string is empty the distance is the length of the other, for example LD("",
            // "abc") is 3, so no table is built.
            if (n == 0)
            {
                return m;
            }

            if (m == 0)
            {
                return n;
            }

            // Step 2
            d = new int[n + 1, m + 1];

            // Step 3
            int i = 0;
            // The first column and first row hold the cost of deleting or inserting that many
            // characters.
            for (i = 0; i <= n; i++)
            {
                d[i, 0] = i;
            }

            int j = 0;
            for (j = 0; j <= m; j++)
            {
                d[0, j] = j;
            }

            // Step 4
            i = 1;
            for (i = 1; i <= n; i++)
            {
                // Step 5
                char s_i = s[i - 1];

                // Step 6
                j = 1;
                for (j = 1; j <= m; j++)
                {
                    // Step 7
                    char t_j = t[j - 1];

                    // Step 8
                    int cost;
                    // Matching characters cost nothing on the diagonal; for example LD("cat",
                    // "cut") is 1, a single substitution.
                    if (s_i == t_j)
                    {
                        cost = 0;
                    }
                    else
                    {
                        cost = 1;
                    }

                    // Step 9
                    d[i, j] = Minimum(
                        d[i - 1, j] + 1,
                        d[i, j - 1] + 1,
                        d[i - 1, j - 1] + cost);
                }
            }
            // Step 10
            return d[n, m];
        }
    }
}
