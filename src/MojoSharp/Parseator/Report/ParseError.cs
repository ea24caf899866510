/*
 * Turns either a whole-script undeclared-variable report or one failed line report into a
 * displayable error message.
 */
namespace MojoSharp.Parseator.Report
{
    public class ParseError
    {
        public int ErrorLine { get; private set; }
        public string ErrorText { get; private set; }

        public ParseError(ParseReportCode code)
        {
            // ErrorLine -1 marks the whole-script kind; ToString uses it to pick the
            // undeclared-variables header.
            ErrorLine = -1;
            ErrorText = string.Empty;

            foreach (UndeclaredVarReport undeclaredVariable in code.UndeclaredVariables)
            {
                // Each entry uses UndeclaredVarReport.ToString, giving one "Line n: name" row.
                ErrorText += undeclaredVariable + "\n";
            }
        }

        public ParseError(ParseReportLine line)
        {
            ErrorLine = line.LineNumber;
            ErrorText = line.ErrorString;
        }

        public override string ToString()
        {
            if (ErrorLine <= 0)
                return "Undeclared Variables: \n" + ErrorText;
            return string.Format("Error at line {0}: {1}", ErrorLine, ErrorText);
        }
    }
}
