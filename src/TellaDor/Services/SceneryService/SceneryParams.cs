namespace TellaDor.Services
{
    public class SceneryParams
    {
        /// <summary>
        /// The scenarios an exercise's SCENARIO parameter may name (upper case); an unknown name
        /// falls back to DEFAULT.
        /// </summary>
        public enum TScenery
        {
            DEFAULT,
            TESTLAND,
            MINELAND
        }
    }
}
