using Wms.RemotingObjects.ShippingLayers.Abstract;

namespace ShippingLogic.TranssmartV2
{
    /// <summary>
    /// Package for this carrier, bound to the shipment it was created for; the shipment cannot be
    /// changed later.
    /// </summary>
    public class Package : PackageBase
    {
        #region Public Properties

        /// <summary>
        ///     The shipment.
        /// </summary>
        public override ShipmentBase Shipment { get; }

        #endregion

        /// <summary>
        ///     Initialize an object of type <see cref="Package" />.
        /// </summary>
        /// <param name="shipment"> The shipment. </param>
        public Package(ShipmentBase shipment)
        {
            Shipment = shipment;
        }
    }
}
