/*
 * Formats the cacher's log messages and hands them to DPLogger under a cyan-tagged "DPBaseCacher"
 * label. The overloads for lists and dictionaries print a header with the item count followed by
 * one indented line per item. They build that text only when DPLogger.IsEnabled is true, so
 * disabled logging skips the string work.
 */
using System.Text;

using DRATEREX.Base.Caching;

namespace DRATEREX.Base.Caching.Services
{
    using System;
    using System.Collections.Generic;

    public class DPBaseCacherLogHelper
    {
        /// <summary>
        /// The color tag is Unity rich-text markup, so the label shows in cyan in the console.
        /// </summary>
        private static readonly string cacherLogName = "<color=cyan>" + typeof(DPBaseCacher).Name + "</color>";

        public static void Log(string message)
        {
            // Unlike the other overloads this one does not check DPLogger.IsEnabled and always
            // passes the message on.
            DPLogger.Log(cacherLogName, message + "\n");
        }

        public static void Log(string message, List<string> list)
        {
            if(DPLogger.IsEnabled)
            {
                StringBuilder sequence = new StringBuilder();
                // Output looks like "Updating (2)" followed by lines "\t-> a" and "\t-> b"; a null
                // list throws here when logging is enabled.
                sequence.Append(message + " (" + list.Count + ")");
                foreach(string item in list)
                {
                    sequence.AppendLine();
                    sequence.Append("\t-> ");
                    sequence.Append(item);
                }
                sequence.AppendLine();
                DPLogger.Log(cacherLogName, sequence.ToString());
            }
        }

        public static void Log(string message, Dictionary<string, List<string>> dictionary)
        {
            if(DPLogger.IsEnabled)
            {
                StringBuilder sequence = new StringBuilder();
                // The count is of keys, not names; each key gets a ">>> key" line and then its
                // names indented, e.g. icons:[a,b] gives ">>> icons", "\t-> a", "\t-> b".
                sequence.Append(message + " (" + dictionary.Keys.Count + ")");
                foreach(KeyValuePair<string, List<string>> item in dictionary)
                {
                    sequence.AppendLine();
                    sequence.Append(">>> ");
                    sequence.Append(item.Key);
                    foreach(string value in item.Value)
                    {
                        sequence.AppendLine();
                        sequence.Append("\t-> ");
                        sequence.Append(value);
                    }
                }
                sequence.AppendLine();
                DPLogger.Log(cacherLogName, sequence.ToString());
            }
        }

        /// <summary>
        /// Prints the registry's own shape: each file line also carries its timestamp after a tab.
        /// </summary>
        public static void Log(string message, Dictionary<string, Dictionary<string, DateTime>> collection)
        {
            if(DPLogger.IsEnabled)
            {
                StringBuilder sequence = new StringBuilder();
                sequence.Append(message + " (" + collection.Keys.Count + ")");
                foreach(KeyValuePair<string, Dictionary<string, DateTime>> entry in collection)
                {
                    sequence.AppendLine();
                    sequence.Append(">>> ");
                    sequence.Append(entry.Key);
                    foreach(KeyValuePair<string, DateTime> collectionEntry in entry.Value)
                    {
                        sequence.AppendLine();
                        sequence.Append("\t-> ");
                        sequence.Append(collectionEntry.Key);
                        sequence.Append("\t ");
                        sequence.Append(collectionEntry.Value);
                    }
                }
                sequence.AppendLine();
                DPLogger.Log(cacherLogName, sequence.ToString());
            }
        }
    }
}
