/*
 * Helpers for cross-promotion UI. One checks that no more than one touch is active. An extension
 * method reorders a GameObject's descendants so that active ones come first and, within each
 * group, the ones with higher local z come first.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace DRATEREX.CrossPromotion {
    public static class CPHelper {
        public static bool SingleInputCheck() {
            // Zero touches also passes, so the check holds both with mouse input and with a single
            // finger.
            if (Input.touchCount > 1) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Every descendant transform counts here, inactive ones included, not only direct
        /// children. The root is filtered out, and each transform gets its rank as its sibling
        /// index. SetSiblingIndex acts within each transform's own parent, so nested transforms are
        /// numbered within one shared ranking.
        /// </summary>
        public static void SortChildren(this GameObject gameObject) {
            Transform[] children = gameObject.GetComponentsInChildren<Transform>(true);
            var sortedChildren = children
                .OrderByDescending((child => {
                    return child.gameObject.activeInHierarchy;
                }))
                .ThenByDescending((child) => {
                    return child.localPosition.z;
                })
                .Where((child) => {
                    return child != gameObject.transform;
                });


            // The sorted sequence is a deferred query, so Count() and ElementAt run the sort again
            // on every pass. The keys used are active state and z, not sibling index, so the order
            // stays the same across passes.
            for (int i = 0; i < sortedChildren.Count(); i++) {
                sortedChildren.ElementAt(i)
                    .SetSiblingIndex(i);
            }
        }

        private static Touch lastTouch;
    }
}
