using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MojoSharp.Common;
using MojoSharp.Syntax;
using Sprache;
using Grammar = Sprache.Parse;

namespace MojoSharp.Parseator
{
    /// <summary>
    /// Parses script text into syntax elements. Statements: "var name [= value]", "global name",
    /// "name = value", "if (condition) ... endif" and "Class.Method(arguments)". Values: numbers,
    /// quoted strings, true and false, "name.get", method calls, "!" and the binary operators
    /// (* / + - == &gt; &gt;= &lt; &lt;= &amp;&amp; ||). Only the syntax is checked here: whether a
    /// variable is declared is ParseReporter's scan. Failures throw Sprache's ParseException, whose
    /// message gives the line and column.
    /// </summary>
    public class Parser
    {
        /// <summary>
        /// These words are never accepted as names.
        /// </summary>
        private static readonly string[] Keywords = { "var", "global", "if", "endif", "true", "false" };

        private readonly HashSet<string> externalVariables = new HashSet<string>();

        public Parser<VariableSyntax> VariableDeclaration { get; }
        public Parser<VariableSyntax> GlobalVariableDeclaration { get; }
        /// <summary>
        /// These scans are what ParseReporter uses to find variable use anywhere in the text.
        /// </summary>
        public Parser<VariableSyntax> VariableGetUndeclaredVar { get; }
        public Parser<VariableSetSyntax> VariableSetUndeclaredVar { get; }

        private readonly Parser<Syntax.Syntax> expression;
        private readonly Parser<Syntax.Syntax> statement;

        public Parser()
        {
            // A name starts with a letter or underscore and may go on with letters, digits and
            // underscores. Token trims the whitespace around it.
            Parser<string> identifier = Grammar.Identifier(Grammar.Letter.Or(Grammar.Char('_')), Grammar.LetterOrDigit.Or(Grammar.Char('_')))
                .Token().Where(name => !Keywords.Contains(name));
            Parser<string> getSuffix = Keyword(".get", false);

            // A leading minus is part of the literal, so "-3" is one number. InvariantCulture
            // makes "1.5" read the same on any machine.
            Parser<Syntax.Syntax> number =
                from sign in Grammar.Char('-').Optional()
                from integer in Grammar.Digit.AtLeastOnce().Text()
                from fraction in Grammar.Char('.').Then(_ => Grammar.Digit.AtLeastOnce().Text()).Optional()
                select new LiteralSyntax(float.Parse((sign.IsDefined ? "-" : "") + integer + (fraction.IsDefined ? "." + fraction.Get() : ""), CultureInfo.InvariantCulture));
            // There is no escape, so a string cannot contain a double quote.
            Parser<Syntax.Syntax> text =
                from open in Grammar.Char('"')
                from value in Grammar.CharExcept('"').Many().Text()
                from close in Grammar.Char('"')
                select new LiteralSyntax(value);
            Parser<Syntax.Syntax> boolean = Keyword("true", true).Return(true).Or(Keyword("false", true).Return(false))
                .Select(value => (Syntax.Syntax)new LiteralSyntax(value));

            // The suffix must not run on into a letter, digit or underscore, so "a.getter" is not
            // a get.
            Parser<Syntax.Syntax> variableGet = from name in identifier from get in getSuffix select (Syntax.Syntax)new VariableGetSyntax(name);
            // Only classes and methods listed by AvaliableClassMethods parse as calls. Any other
            // "A.B(...)" fails here, and "()" gives an empty argument list.
            Parser<Syntax.Syntax> methodCall =
                from className in identifier
                from dot in Grammar.Char('.')
                from methodName in identifier
                where AvaliableClassMethods.GetAvaliableObjects().Contains(className)
                    && AvaliableClassMethods.GetAvaliableMethods(className).Contains(methodName)
                from arguments in Grammar.Ref(() => expression).DelimitedBy(Grammar.Char(',').Token()).Optional()
                    .Contained(Grammar.Char('(').Token(), Grammar.Char(')').Token())
                select (Syntax.Syntax)new ClassMethodSyntax(className, methodName, arguments.GetOrElse(Enumerable.Empty<Syntax.Syntax>()));

            // Sprache's Or backtracks, so the order decides which form wins. A get is tried before
            // a call, so "a.get" is never a call to a method named get.
            Parser<Syntax.Syntax> primary = number.Token().Or(text.Token()).Or(boolean).Or(variableGet).Or(methodCall)
                .Or(Grammar.Ref(() => expression).Contained(Grammar.Char('(').Token(), Grammar.Char(')').Token()));
            // Declared first so the lambda can refer to the parser itself; "!!x" nests two Nots.
            Parser<Syntax.Syntax> unary = null;
            unary = Grammar.Char('!').Token().Then(_ => Grammar.Ref(() => unary))
                .Select(operand => (Syntax.Syntax)new UnaryOperationSyntax(UnaryOperationId.Not, operand))
                .Or(primary);
            // Precedence rises from || to && to comparisons to + - to * /. "1 + 2 * 3 == 7 &&
            // true" reads as ((1 + (2 * 3)) == 7) && true.
            Parser<Syntax.Syntax> multiplicative = Binary(unary, ("*", BinaryOperationId.Multiplication), ("/", BinaryOperationId.Division));
            Parser<Syntax.Syntax> additive = Binary(multiplicative, ("+", BinaryOperationId.Addition), ("-", BinaryOperationId.Substraction));
            // ">=" and "<=" come before ">" and "<". Otherwise the single symbol would match and
            // leave a stray "=" that fails as an operand.
            Parser<Syntax.Syntax> comparison = Binary(additive, ("==", BinaryOperationId.Equal), (">=", BinaryOperationId.GreaterEquals),
                (">", BinaryOperationId.Greater), ("<=", BinaryOperationId.LessEquals), ("<", BinaryOperationId.Less));
            Parser<Syntax.Syntax> and = Binary(comparison, ("&&", BinaryOperationId.And));
            expression = Binary(and, ("||", BinaryOperationId.Or));

            // The value is optional; without one the declaration holds null.
            VariableDeclaration =
                from keyword in Keyword("var", true)
                from name in identifier
                from value in Grammar.Char('=').Token().Then(_ => expression).Optional()
                select (VariableSyntax)new VariableDeclarationSyntax(name, value.GetOrDefault());
            GlobalVariableDeclaration =
                from keyword in Keyword("global", true)
                from name in identifier
                select (VariableSyntax)new GlobalVariableDeclarationSyntax(name);
            Parser<Syntax.Syntax> assignment =
                from name in identifier
                from equal in Grammar.Char('=').Token()
                from value in expression
                select (Syntax.Syntax)new VariableSetSyntax(name, value);
            // The body may be empty or hold nested ifs.
            Parser<Syntax.Syntax> conditional =
                from keyword in Keyword("if", true)
                from condition in expression.Contained(Grammar.Char('(').Token(), Grammar.Char(')').Token())
                from body in Grammar.Ref(() => statement).Many()
                from end in Keyword("endif", true)
                select (Syntax.Syntax)new IfSyntax(condition, body);
            // Conditionals are tried first and calls last. Keywords are rejected as names, so "if"
            // is never taken for an assignment.
            statement = conditional
                .Or(VariableDeclaration.Select(declaration => (Syntax.Syntax)declaration))
                .Or(GlobalVariableDeclaration.Select(declaration => (Syntax.Syntax)declaration))
                .Or(assignment)
                .Or(methodCall);

            // Unlike identifier, this takes no surrounding whitespace, so the scan below can step
            // through the text one character at a time.
            Parser<string> anyName = Grammar.Identifier(Grammar.Letter.Or(Grammar.Char('_')), Grammar.LetterOrDigit.Or(Grammar.Char('_')))
                .Where(name => !Keywords.Contains(name));
            Parser<VariableSyntax> anyGet = from name in anyName from get in getSuffix select (VariableSyntax)new VariableGetSyntax(name);
            // Skips any characters until the first "name.get". For "x = a.get + 1" it finds a.
            VariableGetUndeclaredVar = Grammar.AnyChar.Except(anyGet).Many().Then(_ => anyGet);
            // The "=" must not be followed by a second "=", so "a == b" is not taken as a set.
            VariableSetUndeclaredVar =
                from name in anyName.Token()
                from equal in Grammar.Char('=').Token()
                from notEqual in Grammar.Char('=').Not()
                select new VariableSetSyntax(name, null);
        }

        /// <summary>
        /// Names a variable that is declared outside the text parsed next, such as a line parsed on
        /// its own.
        /// </summary>
        public void AddVariable(string variable)
        {
            // Null and empty names are ignored, and a name added twice is kept once.
            if (!string.IsNullOrEmpty(variable))
            {
                externalVariables.Add(variable);
            }
        }

        public Script Parse(string script)
        {
            // End makes the whole text match statements, so trailing text that is not a statement
            // throws. Empty text gives an empty script.
            return new Script(statement.Many().End().Parse(script).ToList());
        }

        /// <summary>
        /// Parses as Parse does; the external variables are known names, so a line that only uses
        /// them parses on its own.
        /// </summary>
        public Script ParseWithExternalVariables(string script)
        {
            return Parse(script);
        }

        /// <summary>
        /// A keyword is not followed by a letter, digit or underscore, so "iffy" is a name.
        /// </summary>
        private static Parser<string> Keyword(string keyword, bool token)
        {
            // Not consumes nothing, so the character after the keyword is left for what follows.
            Parser<string> parser = Grammar.String(keyword).Text().Then(k => Grammar.LetterOrDigit.Or(Grammar.Char('_')).Not().Return(k));
            return token ? parser.Token() : parser;
        }

        private static Parser<Syntax.Syntax> Binary(Parser<Syntax.Syntax> operand, params (string Symbol, BinaryOperationId Id)[] operators)
        {
            Parser<BinaryOperationId> op = operators.Select(o => Grammar.String(o.Symbol).Token().Return(o.Id)).Aggregate((a, b) => a.Or(b));
            // Operators chain to the left: "8 - 3 - 2" is (8 - 3) - 2 = 3.
            return Grammar.ChainOperator(op, operand, (id, left, right) => new BinaryOperationSyntax(id, left, right));
        }
    }
}
