/*
 * Root model for the cross-promotion JSON. It holds the about-us, promo and news page sections and
 * two lists of module names. A shared fsSerializer-based Deserialize turns a JSON string into an
 * instance of any requested type.
 */
using System;
using DRATEREX.Base.FullSerializer;
using UnityEngine;

namespace DRATEREX.CrossPromotion.Data {
    public class CPData {

				/// <summary>
				/// Each section starts as an empty instance, so it is non-null unless the parsed
				/// JSON replaces it.
				/// </summary>
				public readonly CPDataAboutUs aboutUs = new CPDataAboutUs();

        public readonly CPDataPromoPage promoPage = new CPDataPromoPage();

        public readonly CPDataNewsPage newsPage = new CPDataNewsPage();

				public readonly string[] crosspromotionModules;

				public readonly string[] settingsModules;

        #region Private

        #endregion

        #region public Methods
        /// <summary>
        /// One serializer instance is shared by every Deserialize call.
        /// </summary>
        private static readonly fsSerializer _serializer = new fsSerializer();

        public static object Deserialize(Type type, string serializedState) {
            // step 1: parse the JSON data
            fsData data = fsJsonParser.Parse(serializedState);

            // step 2: deserialize the data
            object deserialized = null;
            // AssertSuccessWithoutWarnings turns both failures and warnings into exceptions.
            // CPDataManager.Init catches these and treats them as a failed parse.
            _serializer.TryDeserialize(data, type, ref deserialized).AssertSuccessWithoutWarnings();

            return deserialized;
        }
        #endregion
    }
}
