/*
 * Checks with Newtonsoft.Json round trips how the platform's API models are written and read, and
 * how the static helpers of BaseShipmentConstructor choose a package type and build measurements.
 * The JSON cases cover a boolean carried as 1 or 0, a gross weight written with two decimals, a
 * list item whose value travels as JSON text inside a string, and delivery-note ids cut to 64
 * characters. The assembly attribute turns off parallel runs for every test class in this
 * assembly. The tests share only the read-only camel-case settings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using ShippingLogic.TranssmartV2.ObjectConstructors;
using TranssmartV2.Api.Models;
using TranssmartV2.Api.Models.Account;
using TranssmartV2.Api.Models.Shipments;
using Wms.RemotingObjects.ShippingLayers;
using Xunit;
using Address = TranssmartV2.Api.Models.Address;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BackEnd.Tests
{
    /// <summary>The JSON rules the platform calls rest on, and the package rules of the constructors.</summary>
    public class WireFormatTests
    {
        /// <summary>
        /// Camel-case names make the written keys match the lowercase keys the assertions look for,
        /// so Residential is written as "residential".
        /// </summary>
        private static readonly JsonSerializerSettings CamelCase = new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() };

        [Fact]
        public void BoolToIntConverterWritesDigitsAndReadsIntegersOrBooleans()
        {
            Assert.Contains("\"residential\":1", JsonConvert.SerializeObject(new Address { Residential = true }, CamelCase));
            Assert.Contains("\"residential\":0", JsonConvert.SerializeObject(new Address(), CamelCase));
            // Reading uses the default settings, and the lowercase key still binds because
            // Newtonsoft matches property names without regard to case when reading.
            Assert.True(JsonConvert.DeserializeObject<Address>("{\"residential\":1}").Residential);
            Assert.False(JsonConvert.DeserializeObject<Address>("{\"residential\":0}").Residential);
            Assert.True(JsonConvert.DeserializeObject<Address>("{\"residential\":true}").Residential);
        }

        [Fact]
        public void GrossWeightIsWrittenWithTwoDecimals()
        {
            Assert.Contains("\"grossWeight\":12.50", JsonConvert.SerializeObject(new DangerousGood { GrossWeight = 12.5m }, CamelCase));
            // 1.239 is written as 1.24, so the value is rounded to two places rather than cut to
            // 1.23.
            Assert.Contains("\"grossWeight\":1.24", JsonConvert.SerializeObject(new DangerousGood { GrossWeight = 1.239m }, CamelCase));
            Assert.Equal(3.1m, JsonConvert.DeserializeObject<DangerousGood>("{\"grossWeight\":3.1}").GrossWeight);
        }

        [Fact]
        public void ListItemValueIsReadFromAndWrittenToAJsonString()
        {
            // The value field is itself JSON inside a string; unescaped, it reads
            // {"code":"EXP","mailType":"2"} and is parsed into a BookingProfile.
            var items = JsonConvert.DeserializeObject<List<ListItemWrapper<BookingProfile>>>(
                "[{\"nr\":3,\"value\":\"{\\\"code\\\":\\\"EXP\\\",\\\"mailType\\\":\\\"2\\\"}\"}]", CamelCase);
            Assert.Equal(3, items[0].Nr);
            Assert.Equal("EXP", items[0].Value.Code);
            Assert.Equal("2", items[0].Value.MailType);

            var written = JsonConvert.SerializeObject(items[0], CamelCase);
            Assert.Equal("EXP", JsonConvert.DeserializeObject<ListItemWrapper<BookingProfile>>(written, CamelCase).Value.Code);
            // After writing, value is still a string that starts with "{", not a nested object, so
            // the form survives a round trip.
            Assert.Contains("\"value\":\"{", written);
        }

        [Fact]
        public void DeliveryNoteIdsAreTruncatedTo64Characters()
        {
            // A 70-character id comes back as 64 characters, a short CustomerOrder is left
            // unchanged, and a null id stays null.
            var line = new DeliveryNoteLine { DeliveryNoteId = new string('D', 70), CustomerOrder = "short" };
            Assert.Equal(64, line.DeliveryNoteId.Length);
            Assert.Equal("short", line.CustomerOrder);
            Assert.Null(new DeliveryNote { DeliveryNoteId = null }.DeliveryNoteId);
        }

        /// <summary>
        /// A colli code wins over the type: "X|EUR " gives "EUR", the part after the pipe with its
        /// space trimmed. Without a code, the type decides. Pallets are then told apart by length
        /// then width: 120 by 80, 120 by 100 and 80 by 60 have their own names. Any other size,
        /// such as 80 by 120 with the sides swapped, gives "PALLET".
        /// </summary>
        [Theory]
        [InlineData("X|EUR ", PackageType.Box, 0, 0, "EUR")]
        [InlineData("CHEP", PackageType.Box, 0, 0, "CHEP")]
        [InlineData("", PackageType.Box, 0, 0, "BOX")]
        [InlineData("", PackageType.DocumentEnvelope, 0, 0, "ENVELOPE")]
        [InlineData("", PackageType.Pallet, 120, 80, "EUROPALLET")]
        [InlineData("", PackageType.Pallet, 120, 100, "BLOKPALLET")]
        [InlineData("", PackageType.Pallet, 80, 60, "PALLET80X60")]
        [InlineData("", PackageType.Pallet, 80, 120, "PALLET")]
        [InlineData("", PackageType.Other, 0, 0, "DIVERSEN")]
        public void PackageTypeFollowsColliCodeThenTypeAndPalletSize(string colli, PackageType type, int length, int width, string expected)
        {
            var package = new ShippingLogic.TranssmartV2.Package(null) { ColliSpecificationCode = colli, PackageType = type };
            var dimensions = new Dimensions { Length = length, Width = width };
            Assert.Equal(expected, BaseShipmentConstructor.CreatePackageType(package, dimensions));
        }

        [Fact]
        public void MeasurementsDefaultTheUnitsAndNeedBothPartsOfTheExplosiveMass()
        {
            // With only dimensions and no weight, the linear unit falls back to CM, the weight is
            // 0 and the mass unit stays null.
            var plain = BaseShipmentConstructor.CreateMeasurements(new Dimensions { Length = 10 }, null);
            Assert.Equal("CM", plain.LinearUom);
            Assert.Equal(0m, plain.Weight);
            Assert.Null(plain.MassUom);

            var full = BaseShipmentConstructor.CreateMeasurements(new Dimensions { UnitOfMeasurement = "MM" }, 2.5m, "KG", 1.2m, "KG");
            Assert.Equal("MM", full.LinearUom);
            Assert.Equal("KG", full.MassUom);
            Assert.Equal(1.2m, full.NettExplosiveMass);

            // An explosive mass of 1.2 passed without its unit is dropped to 0 with a null unit,
            // so the mass needs both its amount and its unit.
            var noUnit = BaseShipmentConstructor.CreateMeasurements(new Dimensions(), 1m, "KG", 1.2m, null);
            Assert.Equal(0m, noUnit.NettExplosiveMass);
            Assert.Null(noUnit.NettExplosiveMassUom);
        }
    }
}
