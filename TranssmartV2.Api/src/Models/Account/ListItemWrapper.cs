using Newtonsoft.Json;
using TranssmartV2.Api.Convertors;

namespace TranssmartV2.Api.Models.Account
{
  /// <summary>
  /// Default API response wrapper
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public class ListItemWrapper<T> where T : class
  {
    /// <summary>
    /// Number of items
    /// </summary>
    public int Nr { get; set; }

    /// <summary>
    ///  Item
    /// </summary>
    [JsonConverter(typeof(ListItemConvertor))]
    public T Value { get; set; }

  }
}
