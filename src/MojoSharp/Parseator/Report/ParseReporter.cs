/*
 * Checks a script for errors without running it. The whole script is parsed once for overall
 * success and scanned line by line for declarations and uses to find undeclared variables. Each
 * line is then parsed alone, with the variable it assigns or reads via .get registered up front
 * and a lone if or endif balanced, so it can be judged out of context. Both results go into one
 * ParseReport.
 */
using MojoSharp.Syntax;
using MojoSharp.Utils;
using Sprache;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MojoSharp.Parseator.Report
{
    public class ParseReporter
    {
        /// <summary>
        /// Marks a member read on a variable; ExtractVariable takes the text before the first dot
        /// as that variable's name.
        /// </summary>
        private const string GetConst = ".get";

        public static ParseReport Report(string script)
        {
            ParseReportCode codeReport = GenerateCodeReport(script);
            List<ParseReportLine> linesReport = script.Split('\n').Select(
                (string line, int i) => GenerateLine(line, i + 1)
            ).ToList();

            return new ParseReport(codeReport, linesReport);
        }

        private static ParseReportCode GenerateCodeReport(string script)
        {
            ParseReportCode report = new ParseReportCode
            {
                Code = script
            };
            try
            {
                // An empty script counts as success; otherwise at least one element must parse. If
                // parsing throws, the undeclared-variable scan below is skipped and its list stays
                // empty.
                report.Success = string.IsNullOrEmpty(script) || new Parser().Parse(script).Count > 0;
                report.UndeclaredVariables = GetUndeclaredVariables(script);

            }
            catch
            {
                report.Success = false;
            }

            return report;
        }

        private static ParseReportLine GenerateLine(string script, int line)
        {
            ParseReportLine report = new ParseReportLine
            {
                Code = script,
                LineNumber = line,
            };
            try
            {
                Parser parser = new Parser();
                // Strips tabs, carriage returns and outer spaces first, since the helpers below
                // split on single spaces.
                script = script.Clean();

                // Registers the variable this line assigns or reads via .get, so the line can
                // parse without the line that declared it.
                parser.AddVariable(ExtractVariable(script));
                // An if without its endif gets " endif" appended, and a line starting with endif
                // gets "if(true) " before it, so either half parses alone.
                script = CompleteIfs(script);

                report.Success = string.IsNullOrEmpty(script) || parser.ParseWithExternalVariables(script).Count > 0;
                if (!report.Success)
                {
                    // Nothing parsed and no exception: the marker goes before the whole line.
                    report.CalculateErrorString(-1);
                }

                return report;
            }
            catch (Exception e)
            {
                // The exception message is searched for a column at which to place the marker.
                report.CalculateErrorString(e.Message);
                report.Success = false;
                return report;
            }
        }


        private static string ExtractVariable(string script)
        {
            // Example: "x = 5" yields "x" from the token before "="; "obj.get foo" yields "obj".
            // "x=5" passes neither check and yields an empty name.
            if (!script.Contains(" = ") && !script.Contains(GetConst))
                return string.Empty;

            string[] splits = script.Split(' ');
            for (int i = 0; i < splits.Length; i++)
            {
                if (splits[i] == "=")
                    return splits[i - 1];
                if (splits[i].Contains(GetConst))
                    return splits[i].Split('.')[0];
            }
            return string.Empty;
        }

        private static string CompleteIfs(string script)
        {
            if (script.Contains("if") && !script.Contains("endif"))
                return script + " endif";
            else if (script.StartsWith("endif"))
                return "if(true) " + script;
            return script;
        }

        private static List<UndeclaredVarReport> GetUndeclaredVariables(string script)
        {
            // Declarations are collected over the whole script first, so a use counts as declared
            // even when its declaration is on a later line.
            return FindUndeclaredVariables(script, FindDeclaredVariables(script));
        }

        private static List<string> FindDeclaredVariables(string script)
        {
            List<string> declaredVariables = new List<string>();
            IEnumerable<string> lines = script.Split('\n').Select((string l) => l.Clean());

            foreach (string line in lines)
            {
                try
                {
                    // Local and global declaration grammars are tried separately; a line matching
                    // neither throws and is skipped.
                    VariableSyntax declaration = new Parser().VariableDeclaration.Parse(line);
                    declaredVariables.Add(declaration.VariableName);
                }
                catch
                {
                }

                try
                {
                    VariableSyntax declaration = new Parser().GlobalVariableDeclaration.Parse(line);
                    declaredVariables.Add(declaration.VariableName);
                }
                catch
                {
                }
            }

            return declaredVariables;
        }


        private static List<UndeclaredVarReport> FindUndeclaredVariables(string script, List<string> declaredVariables)
        {
            List<UndeclaredVarReport> undeclaredVariables = new List<UndeclaredVarReport>();


            List<string> lines = script.Split('\n').Select((string l) => l.Clean()).ToList();

            for (int i = 0; i < lines.Count; i++)
            {
                try
                {
                    // Read and assignment grammars are tried separately, each adding its own
                    // report; lines that match neither are ignored. Line numbers are 1-based to
                    // match the per-line reports.
                    VariableSyntax use = new Parser().VariableGetUndeclaredVar.Parse(lines[i]);
                    if (!declaredVariables.Contains(use.VariableName))
                    {
                        undeclaredVariables.Add(new UndeclaredVarReport(use.VariableName, i + 1));
                    }
                }
                catch
                {
                }

                try
                {
                    VariableSyntax use = new Parser().VariableSetUndeclaredVar.Parse<VariableSetSyntax>(lines[i]);
                    if (!declaredVariables.Contains(use.VariableName))
                    {
                        undeclaredVariables.Add(new UndeclaredVarReport(use.VariableName, i + 1));
                    }
                }
                catch
                {
                }
            }

            return undeclaredVariables;
        }
    }
}
