namespace NorleTia.Text
{
    using System.Text;

    public static class StringProcessing
    {
        /// <summary>
        /// Turns control characters back into escape sequences, so a message logs on one line.
        /// </summary>
        public static string UnProcess(this string s)
        {
            if (s == null)
            {
                return null;
            }

            // Capacity starts at the input length, since escaping only lengthens the output.
            var sb = new StringBuilder(s.Length);
            foreach (var c in s)
            {
                switch (c)
                {
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    // The backslash is doubled so that a literal backslash is not read back as the
                    // start of an escape.
                    case '\\': sb.Append("\\\\"); break;
                    default:
                        if (char.IsControl(c))
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }

                        break;
                }
            }

            return sb.ToString();
        }
    }
}
