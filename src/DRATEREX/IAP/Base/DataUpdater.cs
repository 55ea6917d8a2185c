using System;
using System.Collections.Generic;
using System.Reflection;

namespace DRATEREX.IAP.Base
{
    /// <summary>
    /// Static class that updates any cached data through <see cref="IParser"/> to the current version.
    /// </summary>
    public static class DataUpdater
    {
        /// <summary>
        /// True if <see cref="UpdateData"/> has been called once.
        /// </summary>
        public static bool Updated
        {
            get;
            private set;
        }

        /// <summary>
        /// The Cached Data Version at the time when <see cref="UpdateData"/> is called.
        /// </summary>
        public static int OriginalVersion
        {
            get;
            private set;
        }

        // #################################
        // Public
        // #################################

        public static void UpdateData()
        {
            var parsers = GetParsers();
            var foundCurrentFile = false;

            foreach (IParser parser in parsers)
            {
                if (foundCurrentFile)
                {
                    Logger.Log("Update to version : " + parser.GetVersion());
                    //We have found the current version file, we now need to do all the updates in after from this point.
                    try
                    {
                        parser.UpdatePreviousVersion();
                    }
                    catch (Exception e)
                    {
                        Logger.Log("An error occured when updating to version " + parser.GetVersion() + "\n" + e + "\n" + e.StackTrace);
                        throw;
                    }
                }
                else if (parser.CanParseCurrentFile())
                {
                    Logger.Log("Cached data is at version : " + parser.GetVersion());
                    OriginalVersion = parser.GetVersion();
                    foundCurrentFile = true;
                }
            }

            Updated = true;
        }

        // #################################
        // Private
        // #################################

        private static List<IParser> GetParsers()
        {
            var parsers = new List<IParser>();
            Assembly assembly = typeof(DataUpdater).Assembly;

            Type[] types = assembly.GetTypes();

            foreach (Type type in types)
            {
                var isParser = typeof(IParser).IsAssignableFrom(type);
                var isInterface = type.IsInterface;
                if (isParser && !isInterface)
                {
                    parsers.Add((IParser)Activator.CreateInstance(type));
                }
            }

            parsers.Sort(new ParserComparer());
            return parsers;
        }

        private class ParserComparer : IComparer<IParser>
        {
            public int Compare(IParser x, IParser y)
            {
                return x.GetVersion() >= y.GetVersion() ? 1 : -1;
            }
        }

    }
}
