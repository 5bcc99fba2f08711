namespace BRIBERIO.API
{
    /// <summary>
    /// Fixed preferences of the program.
    /// </summary>
    public static class ElrorenPreferences
    {
        /// <summary>
        /// The name of the object injected into pages; the scripts call __SVTINLINEDAPI by name.
        /// </summary>
        public static string GetApiObjectName()
        {
            return "__SVTINLINEDAPI";
        }

        /// <summary>
        /// Above 0 logins are recorded, above 1 runs too.
        /// </summary>
        public static int GetLogActivityLevel()
        {
            return 2;
        }

        /// <summary>
        /// The counter a JS exist check counts down, two per attempt.
        /// </summary>
        public static int GetJsExecutionMaxTry()
        {
            return 10;
        }
    }
}
