namespace TrainingManager
{
    /// <summary>
    /// Values of a traffic route (RouteInfo) stored as plain ints.
    /// </summary>
    public static class TMTrafficRoute
    {
        public static class Info
        {
            /// <summary>
            /// RouteInfo.loopType, in the order of RouteLoopMode: ONCE removes the vehicle at the
            /// end, LOOP stops it there, RESET starts a new vehicle from the route start.
            /// </summary>
            public static class LoopType
            {
                public const int ONCE = 0;
                public const int LOOP = 1;
                public const int RESET = 2;
            }
        }
    }
}
