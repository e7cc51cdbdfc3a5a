namespace Common.Settings
{
    using global::System.Diagnostics;

    /// <summary>
    /// Contains info about an assembly
    /// </summary>
    public class AssemblyInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssemblyInfo" /> class.
        /// </summary>
        /// <param name="info">The info.</param>
        public AssemblyInfo(FileVersionInfo info) 
            : this(info.Comments, info.CompanyName, info.LegalCopyright, info.LegalTrademarks, info.ProductName, CreateVersion(info))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssemblyInfo" /> class.
        /// </summary>
        /// <param name="comments">The comments.</param>
        /// <param name="companyName">Name of the company.</param>
        /// <param name="legalCopyright">The legal copyright.</param>
        /// <param name="legalTrademarks">The legal trademarks.</param>
        /// <param name="productName">Name of the product.</param>
        /// <param name="productVersion">The product version.</param>
        public AssemblyInfo(string comments, string companyName, string legalCopyright, string legalTrademarks, string productName, global::System.Version productVersion)
        {
            Comments = comments;
            CompanyName = companyName;
            LegalCopyright = legalCopyright;
            LegalTrademarks = legalTrademarks;
            ProductName = productName;
            ProductVersion = productVersion;
        }

        /// <summary>
        /// Gets the comments.
        /// </summary>
        /// <value>The comments.</value>
        public string Comments { get; private set; }

        /// <summary>
        /// Gets the name of the company.
        /// </summary>
        /// <value>The name of the company.</value>
        public string CompanyName { get; private set; }

        /// <summary>
        /// Gets the legal copyright.
        /// </summary>
        /// <value>The legal copyright.</value>
        public string LegalCopyright { get;private set; }

        /// <summary>
        /// Gets the legal trademarks.
        /// </summary>
        /// <value>The legal trademarks.</value>
        public string LegalTrademarks { get; private set; }

        /// <summary>
        /// Gets the name of the product.
        /// </summary>
        /// <value>The name of the product.</value>
        public string ProductName { get; private set; }

        /// <summary>
        /// Gets the product version.
        /// </summary>
        /// <value>The product version.</value>
        public global::System.Version ProductVersion { get; private set; }

        private static global::System.Version CreateVersion(FileVersionInfo fileInfo)
        {
            return new global::System.Version(fileInfo.ProductMajorPart, fileInfo.ProductMinorPart, fileInfo.ProductBuildPart, fileInfo.ProductPrivatePart);
        }
    }
}
