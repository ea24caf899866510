/*
 * Test helpers that parse numbers with the invariant culture so "." is the decimal separator,
 * parse booleans, and pull stack, variable and instruction logs from a VirtualMachine.
 */
using MojoSharp.Machine;
using System.Collections.Generic;
using System.Globalization;

namespace MojoSharp.Utils
{
    public static class TestUtilities
    {
        public static float Number(string value)
        {
            return float.Parse(value, CultureInfo.InvariantCulture);
        }

        public static bool Boolean(string value)
        {
            return bool.Parse(value);
        }

        public static void GenerateLog(VirtualMachine vm, out List<string> stackLog, out List<string> variablesLog, out List<string> instructionsLog)
        {
            vm.Log(out stackLog, out variablesLog, out instructionsLog);
        }
    }
}
