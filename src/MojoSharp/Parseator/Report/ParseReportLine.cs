/*
 * Result of checking one source line; on failure ErrorString holds the line with an [*Error*]
 * marker placed near the reported column.
 */
namespace MojoSharp.Parseator.Report
{
    public class ParseReportLine
    {
        public string Code { get; set; }
        public int LineNumber { get; set; }
        public bool Success { get; set; }
        public string ErrorString { get; private set; }

        public override string ToString()
        {
            return string.Format("{0}. {1}", LineNumber, Success ? Code : ErrorString);
        }

        public void CalculateErrorString(string message)
        {
            // Finds the word Column and parses the next token as the position; closing parentheses
            // are blanked so "Column 7)" still yields 7. Without a Column token ErrorString is
            // left unchanged.
            string[] messageArray = message.Replace(')', ' ').Split(' ');
            for (int i = 0; i < messageArray.Length; i++)
            {
                if (messageArray[i] == "Column")
                {
                    CalculateErrorString(int.Parse(messageArray[i + 1]));
                    return;
                }
            }
        }

        public void CalculateErrorString(int aproxPosition)
        {
            // Example with Code "abcd": position 3 gives "ab[*Error*]cd", -1 gives
            // "[*Error*]abcd", 0 gives just "[*Error*]".
            ErrorString = (aproxPosition > 0 ? Code.Substring(0, System.Math.Min(aproxPosition - 1, Code.Length)) : string.Empty)
                + "[*Error*]"
                + (aproxPosition < 0 ? Code : (aproxPosition > 0 && aproxPosition < Code.Length ? Code.Substring(aproxPosition - 1) : string.Empty));
        }
    }
}
