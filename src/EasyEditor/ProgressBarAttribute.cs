/*
 * Marks a float or int field so that a property drawer for this attribute can draw it as a
 * progress bar; the attribute itself only carries the upper bound. max starts at 1, so the
 * parameterless form gives a 0 to 1 range, while the float constructor replaces it, for example
 * ProgressBar(1000) gives 0 to 1000. As a PropertyAttribute, it only affects serialized fields.
 */
namespace EasyEditor
{
    using UnityEngine;

    /// <summary>
    /// The progress bar attribute allows you to display a float or int variable as a progress bar.
    /// 生成 progress bar 组件
    /// </summary>
    /// <example>
    /// Add the [ProgressBar] to any <color=blue>float</color> variable to display it as a progress bar. By default, the range of the progress bar is 0 - 1.
    /// <code>
    /// [ProgressBar]
    /// public float progress;
    /// </code>
    /// You can also define the range of the progress bar by adding a parameter to the attribute.
    /// <code>
    /// [ProgressBar(3)]
    /// public float level;
    /// </code>
    /// As a bonus, use [ColorField] and [Message] to make the progress bar look great.
    /// <code>
    /// [ColorField, Message("This is the progress of the project", order = 0)]
    /// [ProgressBar(1000), Message("This is the number of hearts you have left", order = 2)]
    /// public int proress;
    /// </code>
    /// </example>
    public class ProgressBarAttribute : PropertyAttribute
    {
        /// <summary>The max of the progress bar.</summary>
        public float max = 1f;

        /// <summary>
        /// Leaves max at its field default of 1.
        /// </summary>
        public ProgressBarAttribute()
        {

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="max">The max of the progress bar.</param>
        public ProgressBarAttribute(float max)
        {
            // The bound is stored as given, with no range check.
            this.max = max;
        }
    }
}
