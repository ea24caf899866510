/*
 * Pairs an alias with its locution text; both are set only by the constructor.
 */
namespace MojoSharp.Context
{
    public class Locution
    {
        public string Alias { get; }
        public string Loc { get; private set; }

        public Locution(string alias, string locution)
        {
            Alias = alias;
            Loc = locution;
        }


    }
}
