namespace TranssmartV2.Api.Models.Rates
{
    /// <summary>
    /// Package
    /// A Package
    /// </summary>
    public class Package
    {
        /// <summary>
        /// Quantity of a Package
        /// The quantity of a package.
        /// </summary>
        public int Quantity { get; set; }
        /// <summary>
        /// LineNo of a Package
        /// Short for Line Number. This is the line number of a package in a shipment/rate request.
        /// </summary>
        public int LineNo { get; set; }
        /// <summary>
        /// Stackable Package
        /// If the package can be stacked on top of another package. If set to true, the carriers will verify the package. For non stackable packages, the carriers will return an error if the package cannot be stacked on top of another package.
        /// </summary>
        public bool Stackable { get; set; }
        /// <summary>
        /// Stackheight of a package
        /// The height of the stack of the package. This is the height of the stack that the package will be loaded on.
        /// </summary>
        public int StackHeight { get; set; }
        /// <summary>
        /// Description of a Package
        /// The description of the Package. For example, 'Furniture' or 'Electronics'.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// PackageType 
        /// This is the name of the package type. It can be a predefined package type like 'Pallet','Parcel' or a custom package type. These are made up package types which can be created via the Portal or via the API.
        /// </summary>
        public string PackageType { get; set; }
        /// <summary>
        /// Measurements of a package
        /// This the weight, height, length and width of the package along with the unit type. If the unit type is not specified, it will be taken from the country settings of the user.
        /// </summary>
        public Measurements Measurements { get; set; }
    }
}
