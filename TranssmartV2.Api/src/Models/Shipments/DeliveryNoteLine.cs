/*
 * One line of a delivery note, with the article, quantities, weights and prices, plus customs data
 * such as HS code, country of origin and pro forma invoice figures. CustomerOrder and
 * DeliveryNoteId are stored through private fields so their setters can process each value before
 * keeping it.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using TranssmartV2.Api.Models.Shipments;
using TranssmartV2.Api.Convertors;
using TranssmartV2.Shared;

namespace TranssmartV2.Api.Models.Shipments
{
	public class DeliveryNoteLine
	{
		/// <summary>
		/// Backing fields for the two properties whose setters route input through AttributeHelper.
		/// </summary>
		private string _deliveryNoteId;
		private string _customerOrder;

		public int Quantity { get; set; }
		public string HsCode { get; set; }
		public decimal Price { get; set; }
		public string Quality { get; set; }
		public int LineNumber { get; set; }
		public string Currency { get; set; }
		public string ArticleId { get; set; }
		public string WeightUom { get; set; }
		public decimal NettPrice { get; set; }

		public int QuantityOrder { get; set; }
		public decimal NettWeight { get; set; }
		public decimal QuantityM2 { get; set; }
		public string QuantityUom { get; set; }
		public string ArticleName { get; set; }
		public string Description { get; set; }
		public string Composition { get; set; }
		public decimal GrossWeight { get; set; }
		public string SerialNumber { get; set; }
		public string CountryOrigin { get; set; }
		/// <summary>
		/// Every assignment, deserialization included, passes value to
		/// AttributeHelper.ApplyTruncateStringAttribute with this property's name; nameof keeps
		/// that name tied to the TruncateString(64) attribute if the property is renamed.
		/// </summary>
		[TruncateString(64)]
		public string CustomerOrder
		{
			get { return _customerOrder; }
			set { _customerOrder = AttributeHelper.ApplyTruncateStringAttribute(this, nameof(CustomerOrder), value); }
		} 

		public int QuantityBackorder { get; set; }
		public string ReasonOfExport { get; set; }
		public string ArticleEanCode { get; set; }
		/// <summary>
		/// Same pattern as CustomerOrder; the getter returns whatever the helper handed back, not
		/// necessarily the value assigned.
		/// </summary>
		[TruncateString(64)]
		public string DeliveryNoteId
		{
			get { return _deliveryNoteId; }
			set { _deliveryNoteId = AttributeHelper.ApplyTruncateStringAttribute(this, nameof(DeliveryNoteId), value); }
		}
		public string HsCodeDescription { get; set; }
		public string AssemblyInstructions { get; set; }
		/// <summary>
		/// Unlike the yyyy-MM-dd dates on shipments and rates, this date uses yyyyMMdd, eight
		/// digits with no separators.
		/// </summary>
		[JsonConverter(typeof(JsonDateTimeFormatConvertor), "yyyyMMdd")]
		public DateTime ProformaInvoiceDate { get; set; }

		public string ProformaInvoiceNumber { get; set; }
		public string ProformaInvoiceLineNumber { get; set; }
		public decimal ProformaInvoiceDiscounts { get; set; }
		public decimal ProformaInvoiceOtherCharges { get; set; }
		public decimal ProformaInvoiceFreightCharges { get; set; }
		public decimal ProformaInvoiceInsuranceCharges { get; set; }
	}
}
