using System.Collections.Generic;

namespace TranssmartV2.Api.Models.Shipments
{
    /// <summary>
    /// A Package
    /// This is the model of a Package. It contains all the information about a package, including the line number, quantity, stackability, stack height, package type, description, measurements, ShipmentLineId,references, delivery note information and dangerous goods information.
    /// Please note that the ShipmentLineId is only supported by SO (sales order).
    /// LineNo of a Package
    /// Short for Line Number. This is the line number of a package in a shipment/rate request.
    /// Quantity of a Package
    /// The quantity of a package.
    /// Stackable Package
    /// If the package can be stacked on top of another package. If set to true, the carriers will verify the package. For non stackable packages, the carriers will return an error if the package cannot be stacked on top of another package.
    /// Stack Height of a Package
    /// The height of the stack of the package. This is the height of the stack that the package will be loaded on.
    /// PackageType of a Package
    /// This is the name of the package type. It can be a predefined package type like 'Pallet','Parcel' or a custom package type. These are made up package types which can be created via the Portal or via the API.
    /// Description of a Package
    /// The description of the Package. For example, 'Furniture' or 'Electronics'.
    /// Measurements of a Package
    /// This the weight, height, length and width of the package along with the unit type. If the unit type is not specified, it will be taken from the country settings of the user.
    /// ShipmentLineId
    /// The shipment line id is an id assigned by a Transport Management System to track a shipment/rate request to an order of the customer. This requires Manually entered shipments to be activated by the Transsmart account manager.
    /// References
    /// The references of a package. This can be used to provided information for certain shippers. For example, for DSV road  type 'DSV - GWO' can be used to identify the goods as being returned goods.
    /// DeliveryNoteInfo
    /// The delivery note information of a package. This is only used for the PostNL carrier. Enter the delivery note information like below to get a delivery note from PostNL.
    /// deliveryNoteInfo: {
    /// 	deliveryNoteLines: [
    /// 		{
    /// 			sku: '1',
    /// 			description: 'Winter Jacket - small - red"',
    /// 			harmonizedCode: '429971',
    /// 			quantity: 2
    /// 		},
    /// 		{
    /// 			sku: '2',
    /// 			description: 'Umbrella',
    /// 			harmonizedCode: '654654',
    /// 			quantity: 0
    /// 		},
    /// 		{
    /// 			sku: '3',
    /// 			description: 'Bicycle helmet',
    /// 			harmonizedCode: '354879',
    /// 			quantity: 4
    /// 		},
    /// 		{
    /// 			sku: '4',
    /// 			description: 'Transsmart Water Bottle',
    /// 			harmonizedCode: '87891',
    /// 			quantity: 5
    /// 		}
    /// 	],
    /// 	packingType: '',
    /// 	number: 'PB_1234567',
    /// 	copies: 2,
    /// 	print: true
    /// }
    /// DangerousGoodsInformation
    /// The dangerous goods information of a package. This is only used for the Dsv Road carrier. Enter the dangerous goods information as a package option like below to get a prenotification from Dsv.
    /// 'package': {
    /// 	options: [
    /// 	{
    /// 		code: 'unNumber',
    /// 		value: '3247',
    /// 		goodsDescription: 'Sodium peroxoborate, anhydrous (contains less than 3% water of hydration)'
    /// 	},{
    /// 		code: 'packagingGroup',
    /// 		value: '2'
    /// 	},{
    /// 		code: 'hand',
    /// 		value: '1'
    /// 	}]
    /// }
    /// </summary>
    public class Package
    {
        /// <summary>
        /// LineNo of a Package
        /// Short for Line Number. This is the line number of a package in a shipment/rate request.
        /// </summary>
        public int LineNo { get; set; }
        /// <summary>
        /// Quantity of a Package
        /// The quantity of a package.
        /// </summary>
        public int Quantity { get; set; }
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
        /// PackageType 
        /// This is the name of the package type. It can be a predefined package type like 'Pallet','Parcel' or a custom package type. These are made up package types which can be created via the Portal or via the API.
        /// </summary>
        public string PackageType { get; set; }
        /// <summary>
        /// Description of a Package
        /// The description of the Package. For example, 'Furniture' or 'Electronics'.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Measurements of a package
        /// This the weight, height, length and width of the package along with the unit type. If the unit type is not specified, it will be taken from the country settings of the user.
        /// </summary>
        public Measurements Measurements { get; set; }
        /// <summary>
        /// ShippingLineId of a package
        /// The shipment line id is an id assigned by a Transport Management System to track a shipment/rate request to an order of the customer. This requires Manually entered shipments to be activated by the Transsmart account manager.
        /// </summary>
        public string ShipmentLineId { get; set; }
        /// <summary>
        /// References of a package
        /// The references of a package. This can be used to provided information for certain shippers. For example, for DSV road  type 'DSV - GWO' can be used to identify the goods as being returned goods.
        /// </summary>
        public List<Reference> References { get; set; } = new List<Reference>();
        /// <summary>
        /// Delivery note information of a package
        /// The delivery note information of a package. This is only used for the PostNL carrier. Enter the delivery note information like below to get a delivery note from PostNL.
        /// deliveryNoteInfo: {
	    ///     deliveryNoteLines: [
	    /// 	    {
	    /// 		    sku: '1',
	    /// 		    description: 'Winter Jacket - small - red"',
	    /// 		    harmonizedCode: '429971',
	    /// 		    quantity: 2
	    /// 	    },
	    /// 	    {
	    /// 		    sku: '2',
	    /// 		    description: 'Umbrella',
	    /// 		    harmonizedCode: '654654',
	    /// 		    quantity: 0
	    /// 	    },
	    /// 	    {
	    /// 		    sku: '3',
	    /// 		    description: 'Bicycle helmet',
	    /// 		    harmonizedCode: '354879',
	    /// 		    quantity: 4
	    /// 	    },
	    /// 	    {
	    /// 		    sku: '4',
	    /// 		    description: 'Transsmart Water Bottle',
	    /// 		    harmonizedCode: '87891',
	    /// 		    quantity: 5
	    /// 	    }
	    ///     ],
	    /// packingType: '',
	    /// number: 'PB_1234567',
	    /// copies: 2,
	    /// print: true
        ///         }
        /// </summary>
        public DeliveryNote DeliveryNoteInfo { get; set; }
        /// <summary>
        /// Dangerous goods information of a package
        /// The dangerous goods information of a package. This is only used for the DSV carrier. Enter the dangerous goods information as a package option like below to get a prenotification from DSV.
        /// 'package': {
	    ///     options: [
	    ///     {
	    /// 	    code: 'unNumber',
	    /// 	    value: '3247',
	    ///         goodsDescription: 'Sodium peroxoborate, anhydrous (contains less than 3% water of hydration)'
	    ///     },{
	    /// 	    code: 'packagingGroup',
	    /// 	    value: '2'
	    ///     },{
	    /// 	    code: 'hand',
	    /// 	    value: '1'
	    ///     }]
        ///    }
        /// </summary>
        public DangerousGoodsInformation DangerousGoodsInformation { get; set; }
    }
}
