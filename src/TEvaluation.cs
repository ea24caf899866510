using System;

/// <summary>
/// Enum de estados de evaluación
/// </summary>
public enum TEvaluation
{
    /// <summary>
    /// Explicit values: NOT_EVALUATED is 2, so the zero default means PASS, not unevaluated.
    /// </summary>
    NOT_EVALUATED = 2,
    PASS = 0,
    FAIL = 1,
    EXCELENT = 3
}
