/*
 * Bundles the whole-script report with the per-line reports and flattens them into ParseErrors:
 * the undeclared-variables error first, then one per failed line in line order.
 */
using System.Collections.Generic;
using System.Linq;

namespace MojoSharp.Parseator.Report
{
    public class ParseReport
    {
        public ParseReportCode CodeReport { get; private set; }
        public List<ParseReportLine> LinesReport { get; private set; }

        public ParseReport(ParseReportCode codeReport, List<ParseReportLine> linesReport)
        {
            CodeReport = codeReport;
            LinesReport = new List<ParseReportLine>(linesReport);
        }

        public List<ParseError> GetAllErrors()
        {
            List<ParseError> errors = new List<ParseError>();
            // At most one error comes from the code report, however many undeclared variables it
            // holds.
            if (CodeReport.UndeclaredVariables.Any())
            {
                errors.Add(new ParseError(CodeReport));
            }

            foreach (ParseReportLine line in LinesReport)
            {
                if (!line.Success)
                    errors.Add(new ParseError(line));
            }
            return errors;
        }
    }
}
