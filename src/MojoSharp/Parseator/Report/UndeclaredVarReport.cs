/*
 * Records one use of an undeclared variable with its 1-based script line, formatted as "Line n:
 * name" for ParseError's message.
 */
namespace MojoSharp.Parseator.Report
{
    public class UndeclaredVarReport
    {
        public string VariableName { get; private set; }
        public int LineNumber { get; private set; }

        public UndeclaredVarReport(string variableName, int lineNumber)
        {
            VariableName = variableName;
            LineNumber = lineNumber;
        }

        public override string ToString()
        {
            return string.Format("Line {0}: {1}", LineNumber, VariableName);
        }

    }
}
