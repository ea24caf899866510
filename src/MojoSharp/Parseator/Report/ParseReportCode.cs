/*
 * Result of checking a whole script: its text, whether it parsed, and the undeclared variables
 * found.
 */
using System.Collections.Generic;

namespace MojoSharp.Parseator.Report
{
    public class ParseReportCode
    {
        public string Code { get; set; }
        public bool Success { get; set; }
        public List<UndeclaredVarReport> UndeclaredVariables
        {
            get { return undeclaredVariables; }
            // The setter stores a copy, so later changes to the caller's list are not seen here.
            set { undeclaredVariables = new List<UndeclaredVarReport>(value); }
        }

        private List<UndeclaredVarReport> undeclaredVariables = new List<UndeclaredVarReport>();

        public ParseReportCode()
        {
            Code = string.Empty;
            Success = false;
        }
    }
}
