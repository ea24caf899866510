/*
 * Flag set whose None is zero and NoDepthTest occupies bit one, combinable by OR.
 */
using System;

namespace ColliderView
{
    [Flags]
    public enum Options
    {
        None = 0,
        NoDepthTest = 1
    }
}
