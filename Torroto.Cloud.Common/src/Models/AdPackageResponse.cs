using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace Torroto.Cloud.Common.Models
{
    /// <summary>
    /// Model for the ad package returned to the client.
    /// </summary>
    public class AdPackageResponse
    {
        /// <summary>
        /// Gets or sets the content ID.
        /// </summary>
        /// <value>The content ID.</value>
        public string ContentID { get; set; }
        /// <summary>
        /// Gets or sets the click data.
        /// </summary>
        /// <value>The click data.</value>
        public string ClickData { get; set; }
        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        /// <value>The content.</value>
        public byte[] Content { get; set; }

        /// <summary>
        /// Indicates whether the content was sent fully or partially(as a list of package ids)
        /// </summary>
        /// <value>True if only package ids are sent; otherwise, false.</value>
        public bool PartialPackageInfo { get; set; }

        /// <summary>
        /// Gets or sets the delete package ids.
        /// </summary>
        /// <value>The delete package ids.</value>
        public List<string> DeletePackageIDs { get; set; }

        /// <summary>
        /// Gets or sets the content type.
        /// </summary>
        /// <value>The content type.</value>
        public string ContentType { get; set; }

        /// <summary>
        /// Gets the HTML content.
        /// </summary>
        /// <value>The HTML content.</value>
        public string HtmlContent
        {
            // Decodes Content as UTF-8 on every get; nothing is cached, so changing Content
            // changes the result.
            get
            {
                string content = string.Empty;

                // Null Content yields an empty string rather than null.
                if (Content != null)
                {
                    content = System.Text.Encoding.UTF8.GetString(Content);
                }

                return content;
            }
        }
    }
}
