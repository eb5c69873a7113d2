using System.Collections.Generic;

namespace LanvaRa.Common
{
    /// <summary>
    /// Holds one analytics record. ValueToSum is nullable, so "no value" differs from 0.
    /// </summary>
    public class AnalyticsEvent
    {
        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        /// <value>The category.</value>
        public string Category { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>The label.</value>
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets the value to sum.
        /// </summary>
        /// <value>The value to sum.</value>
        public float? ValueToSum { get; set; }

        /// <summary>
        /// Gets or sets the parameters.
        /// </summary>
        /// <value>The parameters.</value>
        public Dictionary<string, object> Parameters { get; set; }
    }
}
